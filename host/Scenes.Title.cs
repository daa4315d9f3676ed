using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The title screen: a press starts the intro story, the carrot strikes a pose a line, and the
	/// story's end loads the nipples tutorial.
	/// </summary>
	static void Title()
	{
		Bootstrap();
		GameObject screen = new GameObject("TitleScreen");
		screen.AddComponent<AudioSource>();
		screen.AddComponent<Storyteller>();
		UITitleScreen title = screen.AddComponent<UITitleScreen>();
		title.whitePanel = Child("WhitePanel", screen.transform).AddComponent<Image>();
		title.whitePanel.color = new Color(1f, 1f, 1f, 0f);
		title.blackPanel = Child("BlackPanel", screen.transform).AddComponent<Image>();

		GameObject splash = Child("Splash", screen.transform);
		splash.transform.localPosition = new Vector3(0f, 1.5f, 0f);
		splash.transform.localScale = new Vector3(2f, 2f, 1f);
		title.splashSprite = splash.AddComponent<SpriteRenderer>();
		title.splashSprite.sprite = Art.Sprite("splash");
		splash.AddComponent<SquishScale>();

		title.dialogueCanvasGroup = Dialogue(screen.transform);
		title.dialogueCanvasGroup.alpha = 0f;
		title.carrot = Art.Animator(Child("Carrot", screen.transform), "idle", "flexUp", "flexLeft", "flexDown", "flexRight", "celebrate");
		title.carrot.transform.localPosition = new Vector3(0f, -1.5f, 0f);
		title.carrot.gameObject.AddComponent<PerlinShake>();
		title.introStory = Art.Story("Intro.twee", "Intro");

		title.pressedStartClip = Art.Clip("start", 1f);
		title.menuClickClip = Art.Clip("click", 0.1f);
		// One pose clip for each line of the intro after the first.
		title.poseClips = new AudioClip[4];
		for (int i = 0; i < title.poseClips.Length; i++)
		{
			title.poseClips[i] = Art.Clip("pose " + (i + 1), 0.5f);
		}
	}

	static void NipplesTutorial()
	{
		Tutorial("Warm-up time! Glide the mouse from nipple to nipple and keep them happy. Happy nipples mean more health for the battle.", "_Nipples");
	}

	/// <summary>
	/// The battle's intro: SHOWTIME, the carrot, VS., Master Carrot, then the scene for the level.
	/// </summary>
	static void PreBodyBattle()
	{
		Bootstrap();
		GameObject scene = new GameObject("BodyBattleIntro");
		Fade(scene);
		scene.AddComponent<AudioSource>().clip = Art.Clip("showtime", 1f);
		UIBodyBattleIntro intro = scene.AddComponent<UIBodyBattleIntro>();
		intro.carrot = Child("Carrot", scene.transform).transform;
		intro.carrot.position = new Vector3(-20f, 0f, 0f);
		intro.boss = Child("MasterCarrot", scene.transform).transform;
		intro.boss.position = new Vector3(20f, 0f, 0f);
		intro.vsLabel = Label("VsLabel", scene.transform, string.Empty);
		intro.showtimeLabel = Label("ShowtimeLabel", scene.transform, string.Empty);
	}

	static void BodyBattleTutorial1()
	{
		Tutorial("Master Carrot strikes his poses on the beat. Watch him, then copy each pose with the arrow keys, right on the beat!", "_Main");
	}

	static void BodyBattleTutorial2()
	{
		Tutorial("He is getting faster! Land each pose dead on the beat for a Marvelous. Miss too many and your health runs out.", "_Main");
	}

	/// <summary>
	/// The outro story, a line a Submit; its end loads the nipples minigame. No script loads this
	/// scene: it is started by name.
	/// </summary>
	static void BodyBattleOutro()
	{
		Bootstrap();
		GameObject scene = new GameObject("BodyBattleOutro");
		scene.AddComponent<Storyteller>();
		Fade(scene);
		UIBodyBattleOutro outro = scene.AddComponent<UIBodyBattleOutro>();
		outro.dialogueCanvasGroup = Dialogue(scene.transform);
		outro.carrot = Art.Animator(Child("Carrot", scene.transform), "idle", "celebrate");
		outro.outroStory = Art.Story("Outro.twee", "Outro");
	}

	/// <summary>
	/// A tutorial whose label types out text; a press shows it all, the next loads nextScene.
	/// </summary>
	static void Tutorial(string text, string nextScene)
	{
		Bootstrap();
		GameObject scene = new GameObject("Tutorial");
		scene.AddComponent<AudioSource>();
		Fade(scene);
		UITutorialScene tutorial = scene.AddComponent<UITutorialScene>();
		tutorial.label = Label("Label", scene.transform, text);
		tutorial.nextScene = nextScene;
		tutorial.endTutorialClip = Art.Clip("end tutorial", 1f);
		tutorial.menuClickClip = Art.Clip("click", 0.1f);
	}

	/// <summary>
	/// The dialogue box: a CanvasGroup with its Text as a child.
	/// </summary>
	static CanvasGroup Dialogue(Transform parent)
	{
		GameObject dialogue = Child("Dialogue", parent);
		Label("DialogueText", dialogue.transform, string.Empty);
		return dialogue.AddComponent<CanvasGroup>();
	}
}
