/*
 * Builds the _Nipples scene: a shaking camera over a parallax gym background and an arrow-key
 * cursor. Two activity objects follow: NipplePlay with its two hit circles, and PumpingIron, whose
 * pump animation shakes the camera. A canvas holds the timer that switches between those
 * activities, the satisfaction meter and the fade.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The round between battles: a timer runs nipple play, then pumping iron, and then loads
	/// _PreBodyBattle. The hit circles sit at screen pixels (460, 360) and (820, 360).
	/// </summary>
	static void Nipples()
	{
		Bootstrap();
		Camera camera = MainCamera("Main Camera");
		UnitCircleShake shake = camera.gameObject.AddComponent<UnitCircleShake>();

		GameObject background = new GameObject("Background");
		background.AddComponent<SpriteRenderer>().sprite = Art.Sprite("gym");
		ParallaxLayer parallax = background.AddComponent<ParallaxLayer>();
		parallax.xFactor = -0.5f;
		parallax.yFactor = -0.5f;

		// The cursor moves 0.1 units a frame with the arrows, 6 units a second.
		GameObject cursorObject = new GameObject("Cursor");
		cursorObject.AddComponent<SpriteRenderer>();
		UICursor cursor = cursorObject.AddComponent<UICursor>();
		cursor.cursorSpeed = 0.1f;
		cursor.cursorUp = Art.Sprite("cursorUp");
		cursor.cursorDown = Art.Sprite("cursorDown");

		GameObject nipples = new GameObject("NipplePlay");
		NipplePlay nipplePlay = nipples.AddComponent<NipplePlay>();
		nipplePlay.cursor = cursorObject.transform;
		nipplePlay.label = Label("Label", nipples.transform, "Touch the circles!");
		nipplePlay.pfx = Child("Particles", nipples.transform).AddComponent<ParticleSystem>();
		// At 72 pixels a unit, x values of -2.5 and 2.5 sit 180 pixels either side of pixel column
		// 640, which gives 460 and 820.
		NippleCircle(nipples.transform, "LeftNipple", -2.5f);
		NippleCircle(nipples.transform, "RightNipple", 2.5f);

		GameObject pumping = new GameObject("PumpingIron");
		// pumpIdle comes first, so it loops and plays on awake. The pump clip, at index 1, plays
		// once and carries the trigger.
		SpriteAnimator animator = Art.Animator(pumping, "pumpIdle", "pump");
		// The pump clip shakes the camera on its first frame.
		SpriteAnimationClip.AnimationTrigger trigger = new SpriteAnimationClip.AnimationTrigger();
		trigger.name = "shake";
		trigger.OnTrigger = new UnityEvent();
		// Calls the camera's UnitCircleShake, which is made before this object so the listener can
		// be added here.
		trigger.OnTrigger.AddListener(shake.Shake);
		animator.animations[1].triggers = new SpriteAnimationClip.AnimationTrigger[] { trigger };
		pumping.AddComponent<AudioSource>().clip = Art.Clip("pump", 0.3f);
		PumpingIron pumpingIron = pumping.AddComponent<PumpingIron>();
		pumpingIron.label = Label("Label", pumping.transform, "Press to pump!");
		pumpingIron.pfx = Child("Particles", pumping.transform).AddComponent<ParticleSystem>();

		GameObject canvas = new GameObject("Canvas");
		GameObject timer = Child("Timer", canvas.transform);
		timer.AddComponent<AudioSource>().clip = Art.Clip("whistle", 0.5f);
		UIFluffTimer fluffTimer = timer.AddComponent<UIFluffTimer>();
		fluffTimer.radialImage = Child("Radial", timer.transform).AddComponent<Image>();
		// Both activities are root objects, not children of the canvas.
		fluffTimer.activities = new GameObject[] { nipples, pumping };

		GameObject meter = Child("Meter", canvas.transform);
		meter.AddComponent<AudioSource>();
		UINippleSatisfactionMeter satisfactionMeter = meter.AddComponent<UINippleSatisfactionMeter>();
		satisfactionMeter.pleasureClips = new AudioClip[] { Art.Clip("pleasure 0", 0.5f), Art.Clip("pleasure 1", 0.5f), Art.Clip("pleasure 2", 0.5f) };
		// Here the fade sits on a child of the canvas, and the returned UIFade is not stored by
		// any component in this scene.
		Fade(Child("Fade", canvas.transform));
	}

	/// <summary>
	/// A hit circle of radius 1 (72 pixels) at world x, y 0.
	/// </summary>
	static void NippleCircle(Transform parent, string name, float x)
	{
		GameObject circle = Child(name, parent);
		circle.transform.position = new Vector3(x, 0f, 0f);
		// The radius is 1 world unit, and the circle centres are 5 units apart, so the two areas
		// never overlap.
		circle.AddComponent<CircleCollider2D>().radius = 1f;
		circle.AddComponent<HitCircle>();
	}
}
