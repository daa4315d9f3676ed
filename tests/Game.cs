using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene as the host does, from a cleared engine, and finds what it built.
/// </summary>
static class Game
{
	public static void Load(string scene)
	{
		Host.Clear();
		Scenes.Register();
		Host.LoadScene(scene);
	}

	public static T Find<T>() where T : Object
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	public static string Scene
	{
		get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }
	}
}
