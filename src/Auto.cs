/*
 * Each public helper reads the starting value when it is called and hands Tween a closure that
 * lerps from that value to the target. Wait runs the same frame loop with nothing to apply. Time
 * advances by Time.deltaTime after each yielded frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coroutines that move a value from where it is now to a target over a duration, ending exactly
/// on the target.
/// </summary>
public static class Auto
{
	public static IEnumerator Wait(float duration)
	{
		// With a duration of zero or less, the loop never runs and Wait ends without yielding a
		// frame.
		float elapsed = 0f;
		while (elapsed < duration)
		{
			yield return null;
			elapsed += Time.deltaTime;
		}
	}

	public static IEnumerator VolumeTo(AudioSource source, float volume, float duration)
	{
		// This is read at call time, not when the coroutine starts, because this method has no
		// yield of its own. A delayed start therefore lerps from this older value.
		float from = source.volume;
		return Tween(duration, delegate (float t) { source.volume = Mathf.Lerp(from, volume, t); });
	}

	public static IEnumerator PitchTo(AudioSource source, float pitch, float duration)
	{
		float from = source.pitch;
		return Tween(duration, delegate (float t) { source.pitch = Mathf.Lerp(from, pitch, t); });
	}

	public static IEnumerator AlphaTo(Image image, float alpha, float duration)
	{
		float from = image.color.a;
		// The colour is re-read each frame, so only alpha is driven and changes to the other
		// channels made meanwhile are kept.
		return Tween(duration, delegate (float t) { image.color = WithAlpha(image.color, Mathf.Lerp(from, alpha, t)); });
	}

	public static IEnumerator AlphaTo(SpriteRenderer spriteRenderer, float alpha, float duration)
	{
		float from = spriteRenderer.color.a;
		return Tween(duration, delegate (float t) { spriteRenderer.color = WithAlpha(spriteRenderer.color, Mathf.Lerp(from, alpha, t)); });
	}

	public static IEnumerator AlphaTo(CanvasGroup canvasGroup, float alpha, float duration)
	{
		float from = canvasGroup.alpha;
		return Tween(duration, delegate (float t) { canvasGroup.alpha = Mathf.Lerp(from, alpha, t); });
	}

	public static IEnumerator ScaleTo(Transform transform, Vector3 scale, float duration)
	{
		Vector3 from = transform.localScale;
		return Tween(duration, delegate (float t) { transform.localScale = Vector3.Lerp(from, scale, t); });
	}

	public static IEnumerator MoveTo(Transform transform, Vector3 position, float duration, Ease ease)
	{
		Vector3 from = transform.position;
		// QuadIn uses t squared and any other ease uses t(2 - t). At t = 0.5 that is 0.25 and 0.75
		// of the way.
		return Tween(duration, delegate (float t) { transform.position = Vector3.Lerp(from, position, ease == Ease.QuadIn ? t * t : t * (2f - t)); });
	}

	static Color WithAlpha(Color color, float alpha)
	{
		color.a = alpha;
		return color;
	}

	/// <summary>
	/// Calls apply each frame with the fraction of the duration gone, 0 to 1, and once more with 1.
	/// </summary>
	static IEnumerator Tween(float duration, System.Action<float> apply)
	{
		float elapsed = 0f;
		while (elapsed < duration)
		{
			yield return null;
			elapsed += Time.deltaTime;
			apply(Mathf.Clamp01(elapsed / duration));
		}
		// This also covers a duration of zero or less by setting the target at once. With a
		// duration of 0.5 and frames of 0.2 s, apply gets 0.4, 0.8, then 1 (1.2 clamped), then 1
		// again.
		apply(1f);
	}
}
