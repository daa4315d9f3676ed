// The start: does the engine's part for the game's scripts. It registers the scenes and the
// Persistent resource, loads the first scene and plays frames from commands typed one a line,
// printing a status line after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Register();
		Host.LoadScene(args.Length > 0 ? args[0] : "_Title");
		Console.WriteLine(Status());

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
			{
				continue;
			}
			string error = Execute(line);
			Console.WriteLine(error ?? Status());
		}
		return 0;
	}

	/// <summary>
	/// Runs one command: wait S, press KEY, hold KEY S, mouse X Y or click. Returns an error, or
	/// null.
	/// </summary>
	public static string Execute(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		KeyCode key = KeyCode.None;
		float x = 0f;
		float y = 0f;
		bool hasKey = words.Length > 1 && Enum.TryParse(words[1], true, out key);
		switch (words[0])
		{
			case "wait":
				if (words.Length == 2 && TryNumber(words[1], out x))
				{
					Host.Run(x);
					return null;
				}
				break;
			case "press":
				if (words.Length == 2 && hasKey)
				{
					// Down for one frame, then up for one, so that the next press is a new one.
					Host.Press(key);
					Host.Frame();
					Host.Frame();
					return null;
				}
				break;
			case "hold":
				if (words.Length == 3 && hasKey && TryNumber(words[2], out x))
				{
					Host.Hold(key);
					Host.Run(x);
					Host.Release(key);
					return null;
				}
				break;
			case "mouse":
				if (words.Length == 3 && TryNumber(words[1], out x) && TryNumber(words[2], out y))
				{
					Host.MoveMouse(x, y);
					Host.Frame();
					return null;
				}
				break;
			case "click":
				if (words.Length == 1)
				{
					Host.Click();
					Host.Frame();
					Host.Frame();
					return null;
				}
				break;
		}
		return "Unknown command: " + line.Trim() + " (wait S, press KEY, hold KEY S, mouse X Y, click)";
	}

	static bool TryNumber(string word, out float value)
	{
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	/// <summary>
	/// Game time, the active scene, GameState's level and health, and every visible non-empty
	/// label.
	/// </summary>
	public static string Status()
	{
		List<string> parts = new List<string>();
		parts.Add(Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s");
		parts.Add(SceneManager.GetActiveScene().name);
		if (GameState.Instance != null)
		{
			parts.Add("level " + GameState.Instance.level);
			parts.Add("health " + GameState.Instance.health.ToString("0.0", CultureInfo.InvariantCulture));
		}
		foreach (Text label in UnityEngine.Object.FindObjectsOfType(typeof(Text)))
		{
			if (label.text.Length > 0)
			{
				parts.Add("\"" + label.text.Replace("\n", " / ") + "\"");
			}
		}
		return string.Join(" | ", parts);
	}
}
