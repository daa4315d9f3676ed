/*
 * Tests for SpriteAnimator: playing and queueing clips, each loop mode, playing backwards, frame
 * triggers, missing clips and per-animator clip copies. Each test clears the host, builds an
 * animator through Animator, and advances time with Host.Run or Host.Frame. Shown reads the sprite
 * name, which the assertions expect as "clip index". Raising TimeScale before one Host.Frame makes
 * a single tick cover several clip frames.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class AnimationTests
{
	/// <summary>
	/// A SpriteAnimator with its SpriteRenderer on a new object, awoken with these fields set.
	/// </summary>
	static SpriteAnimator Animator(SpriteAnimationClip playOnAwake, params SpriteAnimationClip[] clips)
	{
		GameObject gameObject = new GameObject("puppet");
		// The object stays inactive while components are added and fields set, so the animator's
		// Awake runs on SetActive(true) and already sees animations and playOnAwake.
		gameObject.SetActive(false);
		gameObject.AddComponent<SpriteRenderer>();
		SpriteAnimator animator = gameObject.AddComponent<SpriteAnimator>();
		animator.animations = clips;
		animator.playOnAwake = playOnAwake;
		gameObject.SetActive(true);
		return animator;
	}

	static string Shown(SpriteAnimator animator)
	{
		return animator.spriteRenderer.sprite.name;
	}

	[Fact]
	public void QueuedClipFollowsTheCurrentOneWithTheLeftoverTime()
	{
		Host.Clear();
		// Two frames at 10 fps make the wave last 0.2 s, so 0.15 s into it shows frame 1.
		SpriteAnimator animator = Animator(null, Art.Animation("wave", 2, 10f, LoopMode.Once), Art.Animation("idle", 4, 10f, LoopMode.Loop));
		animator.Play("wave");
		animator.Queue("idle");
		Assert.Equal("wave 0", Shown(animator));
		Assert.True(animator.IsQueued("idle"));

		Host.Run(0.15f);
		Assert.Equal("wave 1", Shown(animator));
		// One more frame of 0.2 s ends the wave at 0.2 s and is 0.15 s into the idle clip.
		animator.TimeScale = 12f;
		Host.Frame();
		Assert.Equal("idle 1", Shown(animator));
		Assert.False(animator.IsQueued("idle"));
	}

	[Theory]
	[InlineData(LoopMode.Once, 0, false, 0, 0)]
	[InlineData(LoopMode.Clamp, 3, false, 3, 3)]
	[InlineData(LoopMode.Loop, 0, true, 1, 0)]
	[InlineData(LoopMode.Default, 0, true, 1, 0)]
	[InlineData(LoopMode.PingPong, 2, true, 1, 0)]
	public void EachLoopModeAtTheEndOfItsClipAndOnStop(LoopMode mode, int afterEnd, bool playing, int later, int stopped)
	{
		Host.Clear();
		SpriteAnimator animator = Animator(null, Art.Animation("spin", 4, 10f, mode));
		animator.Play("spin");

		// Four frames at 10 fps last 0.4 s; 0.45 s is 0.05 s past the end, where Once is back on
		// frame 0 and stopped, Clamp holds frame 3, Loop restarts at 0 and PingPong is on 2
		// heading back.
		Host.Run(0.45f);
		Assert.Equal("spin " + afterEnd, Shown(animator));
		Assert.Equal(playing, animator.IsPlaying);
		// At 0.55 s Loop and Default are on frame 1 of the second pass; Stop then resets every
		// mode except Clamp to frame 0.
		Host.Run(0.1f);
		Assert.Equal("spin " + later, Shown(animator));
		animator.Stop();
		Assert.Equal("spin " + stopped, Shown(animator));
		Assert.False(animator.IsPlaying);
	}

	[Fact]
	public void BackwardsPlayStartsOnTheLastFrameOrTheOneGiven()
	{
		Host.Clear();
		SpriteAnimator animator = Animator(null, Art.Animation("spin", 4, 10f, LoopMode.Loop));
		animator.Direction = -1;
		animator.Play("spin");
		Assert.Equal("spin 3", Shown(animator));
		// 0.05 s is half of one 0.1 s frame, so the backwards clip has not yet stepped down.
		Host.Run(0.05f);
		Assert.Equal("spin 3", Shown(animator));

		animator.PlayFromFrame("spin", 1);
		Assert.Equal("spin 1", Shown(animator));
		Host.Run(0.05f);
		Assert.Equal("spin 1", Shown(animator));
	}

	[Fact]
	public void TriggerFiresOnItsFrameEvenWhenATickSkipsIt()
	{
		Host.Clear();
		SpriteAnimationClip flex = Art.Animation("flex", 4, 10f, LoopMode.Once);
		SpriteAnimationClip.AnimationTrigger trigger = new SpriteAnimationClip.AnimationTrigger();
		trigger.frame = 2;
		trigger.OnTrigger = new UnityEvent();
		flex.triggers = new[] { trigger };
		SpriteAnimator animator = Animator(null, flex);
		int fired = 0;
		((SpriteAnimationClip)animator.GetAnimation("flex")).triggers[0].OnTrigger.AddListener(delegate { fired++; });

		animator.Play("flex");
		Host.Run(0.15f);
		Assert.Equal(0, fired);
		// Frame 2 starts at 0.2 s, so the trigger fires only in the second run, which ends at 0.25
		// s.
		Host.Run(0.1f);
		Assert.Equal(1, fired);

		animator.Play("flex");
		// At scale 20 one 1/60 s frame advances 0.333 s, jumping from frame 0 to frame 3 past the
		// trigger's frame, which must still fire once.
		animator.TimeScale = 20f;
		Host.Frame();
		Assert.Equal("flex 3", Shown(animator));
		Assert.Equal(2, fired);
	}

	[Fact]
	public void MissingClipWarnsAndPlaysNothing()
	{
		Host.Clear();
		SpriteAnimator animator = Animator(null, Art.Animation("idle", 4, 10f, LoopMode.Loop));
		TextWriter standard = Console.Out;
		StringWriter console = new StringWriter();
		// Warnings go to the console, so it is captured here and restored in finally even if Play
		// or Queue throws.
		Console.SetOut(console);
		try
		{
			animator.Play("nope");
			animator.Queue("nope");
		}
		finally
		{
			Console.SetOut(standard);
		}

		Assert.Contains("Warning: Can't find animation: nope", console.ToString());
		Assert.Contains("Warning: Can't queue empty clip.", console.ToString());
		Assert.Null(animator.CurrentAnimation);
		Assert.False(animator.IsPlaying);
	}

	[Fact]
	public void EachAnimatorPlaysItsOwnCopiesOfTheClips()
	{
		Host.Clear();
		SpriteAnimationClip idle = Art.Animation("idle", 4, 10f, LoopMode.Loop);
		SpriteAnimator first = Animator(idle, idle);
		SpriteAnimator second = Animator(idle, idle);

		// Changing one animator's clip leaves the other animator's clip and the shared source clip
		// at 10 fps.
		first.GetAnimation("idle").FrameRate = 20f;
		Assert.Equal(10f, second.GetAnimation("idle").FrameRate);
		Assert.Equal(10f, idle.FrameRate);
		Assert.True(first.IsPlaying);
		Assert.Equal("idle", first.CurrentAnimation.Name);
		Assert.NotSame(idle, first.CurrentAnimation);
	}
}
