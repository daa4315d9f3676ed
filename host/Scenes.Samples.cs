using UnityEngine;

public static partial class Scenes
{
	static void BasicExampleScene()
	{
		Cube("Cube", null).AddComponent<BasicExample.BasicExample>();
	}

	static void KeyboardAndMouseExampleScene()
	{
		Cube("Cube", null).AddComponent<KeyboardAndMouseExample.CubeController>();
	}

	static void MultiplayerBasicExampleScene()
	{
		GameObject manager = new GameObject("PlayerManager");
		manager.AddComponent<MultiplayerBasicExample.PlayerManager>().players = Cubes<MultiplayerBasicExample.Player>("Player", manager.transform, 4, 4);
	}

	static void MultiplayerWithBindingsExampleScene()
	{
		GameObject manager = new GameObject("PlayerManager");
		manager.AddComponent<MultiplayerWithBindingsExample.PlayerManager>().players = Cubes<MultiplayerWithBindingsExample.Player>("Player", manager.transform, 4, 4);
	}

	/// <summary>
	/// A three by three grid of Buttons, each linked to its neighbours, the first one focused, and
	/// the ButtonFocus on it.
	/// </summary>
	static void InterfaceMovementScene()
	{
		const int columns = 3;
		InterfaceMovement.ButtonManager manager = new GameObject("ButtonManager").AddComponent<InterfaceMovement.ButtonManager>();
		InterfaceMovement.Button[] buttons = Cubes<InterfaceMovement.Button>("Button", manager.transform, columns * columns, columns);
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].up = i >= columns ? buttons[i - columns] : null;
			buttons[i].down = i + columns < buttons.Length ? buttons[i + columns] : null;
			buttons[i].left = i % columns > 0 ? buttons[i - 1] : null;
			buttons[i].right = i % columns < columns - 1 ? buttons[i + 1] : null;
		}
		manager.focusedButton = buttons[0];
		Cube("ButtonFocus", manager.transform).AddComponent<InterfaceMovement.ButtonFocus>().transform.position = buttons[0].transform.position;
	}

	static GameObject Cube(string name, Transform parent)
	{
		GameObject cube = Child(name, parent);
		cube.AddComponent<Renderer>();
		return cube;
	}

	/// <summary>
	/// Count cubes with a T each, named name1, name2, ..., in rows of columns two units apart,
	/// from the top left.
	/// </summary>
	static T[] Cubes<T>(string name, Transform parent, int count, int columns) where T : Component
	{
		T[] cubes = new T[count];
		for (int i = 0; i < count; i++)
		{
			GameObject cube = Cube(name + (i + 1), parent);
			cube.transform.position = new Vector3(2f * (i % columns) - columns + 1, -2f * (i / columns), 0f);
			cubes[i] = cube.AddComponent<T>();
		}
		return cubes;
	}
}
