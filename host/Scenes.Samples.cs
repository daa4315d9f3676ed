using UnityEngine;

public static partial class Scenes
{
	static void BasicExampleScene()
	{
	}

	static void KeyboardAndMouseExampleScene()
	{
	}

	static void MultiplayerBasicExampleScene()
	{
	}

	static void MultiplayerWithBindingsExampleScene()
	{
	}

	static void InterfaceMovementScene()
	{
	}
}
