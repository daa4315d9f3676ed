// The game's scenes, built in code as the engine would load them from scene files, and the
// Persistent resource that Bootstrap loads. The scenes are registered in build order.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void Register()
	{
		Host.RegisterResource("Persistent", Persistent);
		Host.RegisterScene("_Title", Title);
		Host.RegisterScene("_Main", Battle);
		Host.RegisterScene("_NipplesTutorial", NipplesTutorial);
		Host.RegisterScene("_Nipples", Nipples);
		Host.RegisterScene("_PreBodyBattle", PreBodyBattle);
		Host.RegisterScene("_BodyBattleTutorial1", BodyBattleTutorial1);
		Host.RegisterScene("_BodyBattleTutorial2", BodyBattleTutorial2);
		Host.RegisterScene("_BodyBattleOutro", BodyBattleOutro);
		Host.RegisterScene("BasicExample", BasicExampleScene);
		Host.RegisterScene("KeyboardAndMouseExample", KeyboardAndMouseExampleScene);
		Host.RegisterScene("MultiplayerBasicExample", MultiplayerBasicExampleScene);
		Host.RegisterScene("MultiplayerWithBindingsExample", MultiplayerWithBindingsExampleScene);
		Host.RegisterScene("InterfaceMovement", InterfaceMovementScene);
	}

	/// <summary>
	/// GameState and the menu music, a looping clip that plays from the start.
	/// </summary>
	static Object Persistent()
	{
		GameObject persistent = new GameObject("Persistent");
		AudioSource music = persistent.AddComponent<AudioSource>();
		music.clip = Art.Clip("menu", 30f);
		music.loop = true;
		music.Play();
		persistent.AddComponent<GameState>();
		return persistent;
	}

	/// <summary>
	/// Every game scene starts with this.
	/// </summary>
	static void Bootstrap()
	{
		new GameObject("Bootstrap").AddComponent<Bootstrap>();
	}

	static GameObject Child(string name, Transform parent)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = parent;
		return gameObject;
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text label = Child(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Camera MainCamera(string name)
	{
		Camera camera = new GameObject(name).AddComponent<Camera>();
		camera.transform.position = new Vector3(0f, 0f, -10f);
		return camera;
	}

	/// <summary>
	/// A UIFade on the given object, with its white and black panels as children.
	/// </summary>
	static UIFade Fade(GameObject gameObject)
	{
		UIFade fade = gameObject.AddComponent<UIFade>();
		fade.whitePanel = Child("WhitePanel", gameObject.transform).AddComponent<Image>();
		fade.whitePanel.color = new Color(1f, 1f, 1f, 0f);
		fade.blackPanel = Child("BlackPanel", gameObject.transform).AddComponent<Image>();
		return fade;
	}
}
