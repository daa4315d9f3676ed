using UnityEngine;
using Xunit;

/// <summary>
/// The round between battles, played through the _Nipples scene as the host builds it. Its hit
/// circles are at world (-2.5, 0) and (2.5, 0), radius 1: screen pixels (460, 360) and (820, 360).
/// </summary>
public class FluffRoundTests
{
	static float Health
	{
		get { return GameState.Instance.health; }
	}

	[Theory]
	[InlineData(0, 20f)]
	[InlineData(1, 10f)]
	public void TheRoundSwapsActivitiesAtHalfTimeAndEndsInPreBodyBattle(int level, float seconds)
	{
		Game.Load("_Nipples");
		GameState.Instance.level = level;
		Host.LoadScene("_Nipples");

		Host.Run(seconds / 2f - 0.1f);
		Assert.NotNull(Game.Find<NipplePlay>());
		Assert.Null(Game.Find<PumpingIron>());
		Host.Run(0.2f);
		Assert.Null(Game.Find<NipplePlay>());
		Assert.NotNull(Game.Find<PumpingIron>());
		Assert.Equal(0.5f, Game.Find<UIFluffTimer>().radialImage.fillAmount, 1);

		Host.Run(seconds / 2f - 0.2f);
		Assert.Equal("_Nipples", Game.Scene);
		Host.Run(0.2f);
		Assert.Equal("_PreBodyBattle", Game.Scene);
	}

	[Fact]
	public void NipplePlayPaysForEnteringACircleAndDrainsOnlyWhatItPaid()
	{
		Game.Load("_Nipples");
		GameState.Instance.health = 100f;

		// The arrows carry the cursor from the middle into the right circle in about 15 frames:
		// paid once, 10/60, then drained at 1/60 a frame while it rests there.
		Host.Hold(KeyCode.RightArrow);
		Host.Run(0.4f);
		Host.Release(KeyCode.RightArrow);
		Assert.InRange(Health, 100.01f, 100.05f);
		Host.Run(1f);
		Assert.Equal(100f, Health, 3);

		// The mouse onto the other circle pays again.
		Host.MoveMouse(460f, 360f);
		Host.Frame();
		Assert.Equal(100f + 10f / 60f, Health, 3);

		GameState.Instance.health = 200f;
		Host.MoveMouse(820f, 360f);
		Host.Frame();
		Assert.Equal(200f, Health);
	}

	[Fact]
	public void PumpingIronPaysForAPressWhileIdleOnly()
	{
		Game.Load("_Nipples");
		Host.Run(10.1f);
		PumpingIron pumpingIron = Game.Find<PumpingIron>();
		SpriteAnimator animator = pumpingIron.GetComponent<SpriteAnimator>();
		AudioSource source = pumpingIron.GetComponent<AudioSource>();
		GameState.Instance.health = 100f;

		Host.Press(KeyCode.Space);
		Host.Frame();
		Assert.Equal("pump", animator.CurrentAnimation.Name);
		Assert.Equal(102.5f, Health, 3);

		// A press during the pump does nothing, and no drain happens then.
		Host.Frame();
		Host.Press(KeyCode.Space);
		Host.Frame();
		Assert.Equal(102.5f, Health, 3);
		Assert.Single(source.oneShots);

		// The pump lasts 20 frames; the idle frames after it drain 2/60 each.
		Host.Run(0.5f);
		Assert.Equal("pumpIdle", animator.CurrentAnimation.Name);
		Assert.InRange(Health, 102f, 102.49f);
	}

	[Fact]
	public void TheCursorKeepsToTheMiddleOfTheViewAndShowsCursorDownWhileHeld()
	{
		Game.Load("_Nipples");
		UICursor cursor = Game.Find<UICursor>();
		SpriteRenderer spriteRenderer = cursor.GetComponent<SpriteRenderer>();
		Host.Frame();

		Host.MoveMouse(1280f, 720f);
		Host.Frame();
		Assert.Equal(0.8f * 8.8889f, cursor.transform.position.x, 3);
		Assert.Equal(4f, cursor.transform.position.y, 3);
		Host.Hold(KeyCode.LeftArrow);
		Host.Hold(KeyCode.DownArrow);
		Host.Run(3f);
		Assert.Equal(-0.8f * 8.8889f, cursor.transform.position.x, 3);
		Assert.Equal(-4f, cursor.transform.position.y, 3);
		Host.Release(KeyCode.LeftArrow);
		Host.Release(KeyCode.DownArrow);

		Assert.Same(cursor.cursorUp, spriteRenderer.sprite);
		Host.Hold(KeyCode.Space);
		Host.Run(0.1f);
		Assert.Same(cursor.cursorDown, spriteRenderer.sprite);
		Host.Release(KeyCode.Space);
		Host.Frame();
		Assert.Same(cursor.cursorUp, spriteRenderer.sprite);
		Host.Click();
		Host.Frame();
		Assert.Same(cursor.cursorDown, spriteRenderer.sprite);
	}

	[Fact]
	public void TheMeterPlaysAClipWhenHealthRisesAndNotWhileOneIsPlaying()
	{
		Game.Load("_Nipples");
		UINippleSatisfactionMeter meter = Game.Find<UINippleSatisfactionMeter>();
		AudioSource source = meter.GetComponent<AudioSource>();

		// Health is lifted from 0 to 1 in the first frame, which is a rise.
		Host.Frame();
		Assert.True(source.isPlaying);
		AudioClip playing = source.clip;
		AudioClip other = Art.Clip("other", 0.5f);
		meter.pleasureClips = new AudioClip[] { other };
		GameState.Instance.health = 50f;
		Host.Frame();
		Assert.Same(playing, source.clip);

		Host.Run(0.6f);
		Assert.False(source.isPlaying);
		GameState.Instance.health = 60f;
		Host.Frame();
		Assert.True(source.isPlaying);
		Assert.Same(other, source.clip);
	}

	[Fact]
	public void ThePumpShakesTheCameraAndTheBackgroundFollowsByItsFactor()
	{
		Game.Load("_Nipples");
		Host.Run(10.1f);
		Transform camera = Camera.main.transform;
		Transform background = GameObject.Find("Background").transform;

		Host.Press(KeyCode.Space);
		Host.Run(0.1f);
		Assert.NotEqual(new Vector3(0f, 0f, -10f), camera.position);
		Assert.Equal(0.5f * camera.position.x, background.position.x, 4);
		Assert.Equal(0.5f * camera.position.y, background.position.y, 4);

		Host.Run(0.3f);
		Assert.Equal(new Vector3(0f, 0f, -10f), camera.position);
		Assert.Equal(Vector3.zero, background.position);
	}
}
