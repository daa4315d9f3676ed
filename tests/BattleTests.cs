using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rhythm battle in _Main as the host builds it. The music starts on frame 1 and its clock
/// advances 735 samples a frame, so at pitch 1 an eighth (11025 samples) is 15 frames.
/// </summary>
public class BattleTests
{
	static int At(int measure, int eighth)
	{
		return (measure * 8 + eighth) * 15 + 1;
	}

	static int Now
	{
		get { return Mathf.RoundToInt(Time.time * Host.FramesPerSecond); }
	}

	static void RunTo(int frame)
	{
		while (Now < frame)
		{
			Host.Frame();
		}
	}

	/// <summary>
	/// The key is down on the given frame.
	/// </summary>
	static void PressAt(int frame, KeyCode key)
	{
		RunTo(frame - 1);
		Host.Press(key);
		Host.Frame();
	}

	static MusicState Load(int level)
	{
		Game.Load("_Main");
		GameState.Instance.level = level;
		GameState.Instance.health = 100f;
		return Game.Find<MusicState>();
	}

	static string Animation(string puppet)
	{
		return GameObject.Find(puppet).GetComponent<SpriteAnimator>().CurrentAnimation.Name;
	}

	static string Label()
	{
		return GameObject.Find("Label").GetComponent<UnityEngine.UI.Text>().text;
	}

	[Fact]
	public void LeadPlaysEachPoseOnItsEighthThenTheTurnGoesToThePlayer()
	{
		MusicState musicState = Load(0);
		List<string> cues = new List<string>();
		while (Now < At(5, 2))
		{
			Host.Frame();
			for (int i = cues.Count; i < musicState.AudioSource.oneShots.Count; i++)
			{
				cues.Add(Now + " " + musicState.AudioSource.oneShots[i].name + " " + Animation("Lead"));
			}
			Assert.Equal(Now >= At(3, 0) && Now < At(5, 2), musicState.puppetMasterCamera.enabled);
			Assert.NotEqual(musicState.puppetMasterCamera.enabled, musicState.puppetCamera.enabled);
		}
		Assert.Equal(new[] { "1 applause idle", At(4, 0) + " LeadUp flexUp", At(4, 2) + " LeadDown flexDown",
			At(4, 4) + " LeadLeft flexLeft", At(4, 7) + " LeadRight flexRight", At(5, 2) + " playersTurn idle" }, cues);

		// Unpressed, each of the player's four poses costs a Miss, the last one included.
		RunTo(At(6, 4));
		Assert.Equal(80f, GameState.Instance.health);
	}

	[Theory]
	[InlineData(0, KeyCode.UpArrow, 0, Score.Marvelous)]
	[InlineData(0, KeyCode.UpArrow, 2, Score.Perfect)]
	[InlineData(0, KeyCode.UpArrow, -4, Score.Great)]
	[InlineData(0, KeyCode.UpArrow, 6, Score.Good)]
	[InlineData(0, KeyCode.UpArrow, -8, Score.Boo)]
	[InlineData(0, KeyCode.DownArrow, 0, Score.Miss)]
	[InlineData(0, KeyCode.None, 9, Score.Miss)]
	[InlineData(2, KeyCode.Space, 1, Score.Marvelous)]
	public void PressIsGradedByItsDistanceFromThePoseAndShowsItsScore(int level, KeyCode key, int frames, Score score)
	{
		Load(level);
		// The first pose of the player's first pattern is the first slot, 4 eighths into measure 5.
		PressAt(At(5, 4) + frames, key);
		Assert.Equal(100f + (int)score - (5 - (int)score), GameState.Instance.health);
		Assert.Equal(score.ToString(), Game.Find<UIScoreText>().scoreRenderer.sprite.name);
	}

	[Fact]
	public void PatternOpeningOnARestTargetsItsFirstPose()
	{
		Load(0);
		// Level 0's second pattern is ".R.L.U.D"; the player repeats it from measure 8, eighth 4.
		RunTo(At(8, 2));
		GameState.Instance.health = 100f;
		PressAt(At(8, 5), KeyCode.RightArrow);
		Assert.Equal(105f, GameState.Instance.health);
	}

	[Fact]
	public void MirroringSwapsTheArrowsWhileItsIconShows()
	{
		Load(1);
		SpriteRenderer icon = GameObject.Find("MirrorIcon").GetComponent<SpriteRenderer>();
		RunTo(At(7, 0) - 1);
		Assert.False(icon.enabled);
		RunTo(At(7, 0));
		Assert.True(icon.enabled);
		Assert.Equal("Mirror!", Label());

		// The second pattern, "L.U.R.D.", is the player's from measure 9, eighth 6: Left is Right.
		GameState.Instance.health = 100f;
		PressAt(At(9, 6), KeyCode.RightArrow);
		Assert.Equal(105f, GameState.Instance.health);

		// The third, "UU..DD..", is the player's from measure 12, eighth 6: Up is Down.
		RunTo(At(12, 0));
		GameState.Instance.health = 100f;
		PressAt(At(12, 6), KeyCode.UpArrow);
		Assert.Equal(95f, GameState.Instance.health);
		PressAt(At(12, 7), KeyCode.DownArrow);
		Assert.Equal(100f, GameState.Instance.health);

		RunTo(At(14, 2));
		Assert.False(icon.enabled);
		Assert.Equal("Unmirror!", Label());
	}

	[Fact]
	public void SpeedEventSpeedsTheMusicAndSaysSo()
	{
		MusicState musicState = Load(1);
		// Level 1's speed-up to 1.25 starts at measure 15, eighth 4, and takes two quarters.
		RunTo(At(15, 4));
		Assert.Equal("Speed Up!", Label());
		RunTo(At(15, 4) + 62);
		Assert.Equal(1.25f, musicState.AudioSource.pitch);
	}

	[Fact]
	public void SongCompleteCelebratesAndMovesOnToTheNextLevel()
	{
		Load(0);
		RunTo(At(13, 0));
		Assert.Equal("celebrate", Animation("Player"));
		Assert.Equal("Song Complete!", Label());
		Host.Run(5.2f);
		Assert.Equal("_Nipples", Game.Scene);
		Assert.Equal(1, GameState.Instance.level);
	}

	[Fact]
	public void NoHealthLeftAtTheEndOfTheTurnIsGameOver()
	{
		MusicState musicState = Load(0);
		Host.Frame();
		GameState.Instance.level = 2;
		GameState.Instance.health = 5f;
		CanvasGroup panel = Game.Find<UIGameOver>().GetComponent<CanvasGroup>();
		RunTo(At(6, 4));
		Assert.Equal("lose", Animation("Player"));
		Assert.Equal(0f, panel.alpha);
		Host.Run(3.1f);
		Assert.Equal(0, GameState.Instance.level);
		Assert.Equal(0.5f, musicState.AudioSource.pitch);
		Assert.Equal(1f, panel.alpha);
		Assert.Equal("_Main", Game.Scene);
	}

	[Fact]
	public void BeatTimeAndLightsFollowTheQuarters()
	{
		Load(0);
		// Beat 0.77, then 1.77: the even light, then the odd one; the rotating one swings up, then down.
		RunTo(24);
		AssertBeat("Measure: 0\nQuarter: 0\nEighth: 1", true, 12f);
		RunTo(54);
		AssertBeat("Measure: 0\nQuarter: 1\nEighth: 3", false, -12f);
	}

	static void AssertBeat(string beatTime, bool even, float angle)
	{
		Assert.Equal(beatTime, Game.Find<UIBeatTime>().GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(even, GameObject.Find("EvensLight").GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(!even, GameObject.Find("OddsLight").GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(0.233f, GameObject.Find("FadingLight").GetComponent<SpriteRenderer>().color.a, 3);
		float z = GameObject.Find("RotatingLight").transform.localEulerAngles.z;
		Assert.Equal(angle, z > 180f ? z - 360f : z, 2);
	}
}
