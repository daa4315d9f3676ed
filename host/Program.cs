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
	/// Runs one command: wait S, press KEY, hold KEY S, mouse X Y, click or look. Returns an error,
	/// or null.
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
					LetUp(key);
					Host.Press(key);
					Host.Frame();
					Host.Frame();
					return null;
				}
				break;
			case "hold":
				if (words.Length == 3 && hasKey && TryNumber(words[2], out x))
				{
					LetUp(key);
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
			case "look":
				if (words.Length == 1)
				{
					Console.Write(Look());
					return null;
				}
				break;
		}
		return "Unknown command: " + line.Trim() + " (wait S, press KEY, hold KEY S, mouse X Y, click, look)";
	}

	/// <summary>
	/// A key that was down in the last frame is let up for one frame, so that it goes down anew.
	/// </summary>
	static void LetUp(KeyCode key)
	{
		if (Input.GetKey(key))
		{
			Host.Frame();
		}
	}

	static bool TryNumber(string word, out float value)
	{
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	/// <summary>
	/// A line for each active object with an enabled Renderer or Camera, an Image or a CanvasGroup,
	/// in the order they were made: its name, position, rotation, scale and what those show.
	/// </summary>
	public static string Look()
	{
		string lines = string.Empty;
		foreach (Transform transform in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			Renderer renderer = transform.GetComponent<Renderer>();
			SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
			SpriteAnimator animator = transform.GetComponent<SpriteAnimator>();
			Image image = transform.GetComponent<Image>();
			CanvasGroup group = transform.GetComponent<CanvasGroup>();
			Camera camera = transform.GetComponent<Camera>();
			if ((renderer == null || !renderer.enabled) && image == null && group == null && (camera == null || !camera.enabled))
			{
				continue;
			}

			Vector3 angles = transform.rotation.eulerAngles;
			List<string> parts = new List<string>();
			parts.Add(transform.name);
			parts.Add("at " + Numbers(transform.position.x, transform.position.y, transform.position.z));
			parts.Add("rotation " + Numbers(Mathf.RoundToInt(angles.x) % 360, Mathf.RoundToInt(angles.y) % 360, Mathf.RoundToInt(angles.z) % 360));
			parts.Add("scale " + Numbers(transform.localScale.x, transform.localScale.y, transform.localScale.z));
			if (renderer != null && renderer.enabled)
			{
				Color color = (spriteRenderer != null) ? spriteRenderer.color : renderer.material.color;
				bool hasSprite = spriteRenderer != null && spriteRenderer.sprite != null;
				parts.Add("colour " + Numbers(color.r, color.g, color.b, color.a) + (hasSprite ? " sprite " + spriteRenderer.sprite.name : string.Empty));
			}
			if (animator != null && animator.CurrentAnimation != null)
			{
				parts.Add("clip " + animator.CurrentAnimation.Name + " frame " + animator.CurrentFrame);
			}
			if (image != null)
			{
				parts.Add("image " + Numbers(image.color.r, image.color.g, image.color.b, image.color.a) + " fill " + Numbers(image.fillAmount));
			}
			if (group != null)
			{
				parts.Add("alpha " + Numbers(group.alpha));
			}
			lines += string.Join(" | ", parts) + Environment.NewLine;
		}
		return lines;
	}

	/// <summary>
	/// One number alone, more in brackets, each with at most two decimals.
	/// </summary>
	static string Numbers(params float[] values)
	{
		string[] words = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			words[i] = values[i].ToString("0.##", CultureInfo.InvariantCulture);
		}
		return (values.Length == 1) ? words[0] : "(" + string.Join(", ", words) + ")";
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
