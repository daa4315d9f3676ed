using UnityEngine;

public static partial class Scenes
{
	static void Title()
	{
		Bootstrap();
	}

	static void NipplesTutorial()
	{
		Bootstrap();
	}

	static void PreBodyBattle()
	{
		Bootstrap();
	}

	static void BodyBattleTutorial1()
	{
		Bootstrap();
	}

	static void BodyBattleTutorial2()
	{
		Bootstrap();
	}

	static void BodyBattleOutro()
	{
		Bootstrap();
	}
}
