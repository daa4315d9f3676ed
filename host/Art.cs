// The game's assets as the host makes them: blank placeholder sprites, silent clips of a set
// length, frame animations of placeholder frames, and stories imported from src/Stories.
using System;
using System.IO;
using UnityEngine;

public static class Art
{
	public const int SampleRate = 44100;

	public static Sprite Sprite(string name)
	{
		Sprite sprite = new Sprite();
		sprite.name = name;
		return sprite;
	}

	public static AudioClip Clip(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(seconds * SampleRate), 1, SampleRate, false);
	}

	/// <summary>
	/// A clip of blank frames named name 0, name 1, ...
	/// </summary>
	public static SpriteAnimationClip Animation(string name, int frames, float frameRate, LoopMode loopMode)
	{
		SpriteAnimationClip clip = ScriptableObject.CreateInstance<SpriteAnimationClip>();
		clip.name = name;
		clip.Name = name;
		clip.FrameRate = frameRate;
		clip.LoopMode = loopMode;
		clip.frames = new Sprite[frames];
		for (int i = 0; i < frames; i++)
		{
			clip.frames[i] = Sprite(name + " " + i);
		}
		return clip;
	}

	/// <summary>
	/// A SpriteRenderer and a SpriteAnimator with a clip of four frames at 12 fps for each name;
	/// the first loops and plays on awake, the others play once.
	/// </summary>
	public static SpriteAnimator Animator(GameObject gameObject, params string[] names)
	{
		gameObject.AddComponent<SpriteRenderer>();
		SpriteAnimator animator = gameObject.AddComponent<SpriteAnimator>();
		animator.animations = new SpriteAnimationClip[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			animator.animations[i] = Animation(names[i], 4, 12f, i == 0 ? LoopMode.Loop : LoopMode.Once);
		}
		animator.playOnAwake = animator.animations[0];
		return animator;
	}

	/// <summary>
	/// A Story filled from a Twee file shipped beside the scripts, as the editor's import does.
	/// </summary>
	public static Story Story(string fileName, string startingPassage)
	{
		Story story = ScriptableObject.CreateInstance<Story>();
		story.name = Path.GetFileNameWithoutExtension(fileName);
		story.tweeFile = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Stories", fileName)));
		story.startingPassage = startingPassage;
		TweeImporter.Import(story);
		return story;
	}
}
