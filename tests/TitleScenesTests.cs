/*
 * Loads game scenes through the test host and drives them with simulated key presses and elapsed
 * time. The tests check the dialogue text shown, the sounds played and which scene loads next.
 * Press holds a key down for one frame and releases it on the next, while Host.Run advances the
 * clock by seconds. Each test loads its own scene with Game.Load and reaches its components
 * through Game.Find.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleScenesTests
{
	/// <summary>
	/// A key down for one frame and up for one, as the host's press command gives it.
	/// </summary>
	static void Press(KeyCode key)
	{
		Host.Press(key);
		Host.Frame();
		Host.Frame();
	}

	[Fact]
	public void TitlePressStartsIntroEachPressShowsNextLineAndTheEndLoadsTutorial()
	{
		Game.Load("_Title");
		UITitleScreen title = Game.Find<UITitleScreen>();
		Text text = title.dialogueCanvasGroup.GetComponentInChildren<Text>();
		AudioSource audio = title.GetComponent<AudioSource>();
		// Each newline-separated piece of the intro passage is one line the screen is expected to
		// show, in order.
		string[] lines = title.introStory.GetPassage("Intro").body.Split('\n');
		Host.Run(1f);
		// After a second with no input the text is still empty, so the intro waits for the first
		// press before showing anything.
		Assert.Equal(string.Empty, text.text);

		List<string> shown = new List<string>();
		// Each press is followed by a second before the text is read, so press i shows line i; one
		// more press after the last line leaves the intro.
		for (int i = 0; i < lines.Length; i++)
		{
			Press(KeyCode.Space);
			Host.Run(1f);
			shown.Add(text.text);
		}
		Press(KeyCode.Space);
		Host.Run(1f);

		Assert.Equal(lines, shown);
		// A pose for each line after the first.
		Assert.Equal(lines.Length - 1, audio.oneShots.FindAll(delegate (AudioClip clip) { return System.Array.IndexOf(title.poseClips, clip) >= 0; }).Count);
		Assert.Equal("_NipplesTutorial", Game.Scene);
	}

	[Fact]
	public void TutorialFirstPressShowsWholeTextAndTheNextLoadsNextScene()
	{
		Game.Load("_NipplesTutorial");
		UITutorialScene tutorial = Game.Find<UITutorialScene>();
		// Read right after loading, before any reveal frame runs, the label holds the whole text,
		// which the test keeps as the target.
		string text = tutorial.label.text;
		Host.Run(0.5f);
		Assert.InRange(tutorial.label.text.Length, 1, text.Length - 1);
		// After half a second the label shows a part of the text, at least one character and not
		// all of it, and the full text starts with that part.
		Assert.StartsWith(tutorial.label.text, text);

		// The first press completes the reveal at once without changing scene; only the second
		// press loads _Nipples.
		Press(KeyCode.Space);
		Assert.Equal(text, tutorial.label.text);
		Press(KeyCode.Space);
		Assert.Equal("_Nipples", Game.Scene);

		// A press during the fade-in, before the reveal starts, shows the whole text too.
		Game.Load("_NipplesTutorial");
		tutorial = Game.Find<UITutorialScene>();
		Press(KeyCode.Space);
		Host.Run(1f);
		Assert.Equal(text, tutorial.label.text);
		// Even after a further second, that press neither advanced the scene nor cut the text
		// short.
		Assert.Equal("_NipplesTutorial", Game.Scene);
	}

	[Theory]
	[InlineData(0, "_BodyBattleTutorial1")]
	[InlineData(1, "_BodyBattleTutorial2")]
	[InlineData(2, "_Main")]
	public void BattleIntroLoadsTheSceneOfTheLevel(int level, string scene)
	{
		Game.Load("_PreBodyBattle");
		// Set after the load, yet it still picks the target, so the level is read when the intro
		// ends; the scene is unchanged at 5.5 seconds and changed by 6.5.
		GameState.Instance.level = level;

		Host.Run(5.5f);
		Assert.Equal("_PreBodyBattle", Game.Scene);
		Host.Run(1f);
		Assert.Equal(scene, Game.Scene);
	}

	[Fact]
	public void OutroShowsALineASubmitThenLoadsNipples()
	{
		Game.Load("_BodyBattleOutro");
		UIBodyBattleOutro outro = Game.Find<UIBodyBattleOutro>();
		Text text = outro.dialogueCanvasGroup.GetComponentInChildren<Text>();
		string[] lines = outro.outroStory.GetPassage("Outro").body.Split('\n');

		List<string> shown = new List<string>();
		// Unlike the title, each line appears after a second with no press, and a press moves on;
		// a second after the last press loads _Nipples.
		for (int i = 0; i < lines.Length; i++)
		{
			Host.Run(1f);
			shown.Add(text.text);
			Press(KeyCode.Space);
		}
		Host.Run(1f);

		Assert.Equal(lines, shown);
		Assert.Equal("_Nipples", Game.Scene);
	}

	[Fact]
	public void EscapeReturnsToTitle()
	{
		Game.Load("_BodyBattleTutorial2");
		Host.Run(0.5f);
		UIFade fade = Game.Find<UIFade>();
		// Both fade panels are transparent, so the escape press comes with no fade showing.
		Assert.Equal(0f, fade.whitePanel.color.a);
		Assert.Equal(0f, fade.blackPanel.color.a);

		Press(KeyCode.Escape);

		// Checked right after the press, with no further time run.
		Assert.Equal("_Title", Game.Scene);
	}

	[Fact]
	public void LevelAndHealthSurviveASceneLoadWithOneGameState()
	{
		Game.Load("_BodyBattleTutorial1");
		GameState state = GameState.Instance;
		state.level = 2;
		state.health = 150f;

		Press(KeyCode.Space);
		Press(KeyCode.Space);

		// Two presses at level 2 reach _Main, and the assertions below show the same GameState
		// carried over with its values and no second copy.
		Assert.Equal("_Main", Game.Scene);
		Assert.Same(state, GameState.Instance);
		Assert.Equal(2, GameState.Instance.level);
		Assert.Equal(150f, GameState.Instance.health);
		Assert.Single(Object.FindObjectsOfType(typeof(GameState)));
	}

	[Fact]
	public void SquishAndShakeMoveTheirObjectsAroundWhereTheyStarted()
	{
		Game.Load("_Title");
		Transform splash = Game.Find<SquishScale>().transform;
		Transform carrot = Game.Find<PerlinShake>().transform;
		Vector3 scale = splash.localScale;
		Vector3 position = carrot.localPosition;
		float squished = 0f;
		float shaken = 0f;

		// Over 60 frames each frame must stay within 0.1 of the start scale and 0.5 of the start
		// position, while the summed distances above 0.5 show that both objects moved.
		for (int i = 0; i < 60; i++)
		{
			Host.Frame();
			Assert.InRange(splash.localScale.x - scale.x, -0.1f, 0.1f);
			Assert.InRange(splash.localScale.y - scale.y, -0.1f, 0.1f);
			Assert.InRange(carrot.localPosition.x - position.x, -0.5f, 0.5f);
			Assert.InRange(carrot.localPosition.y - position.y, -0.5f, 0.5f);
			squished += Mathf.Abs(splash.localScale.x - scale.x);
			shaken += (carrot.localPosition - position).magnitude;
		}

		Assert.True(squished > 0.5f);
		Assert.True(shaken > 0.5f);
	}
}
