using UnityEngine;

/// <summary>
/// Small numeric helpers for the timing, animation and collision code.
/// </summary>
public static class Calculator
{
	/// <summary>
	/// Below this a value counts as zero.
	/// </summary>
	public const float Epsilon = 1e-6f;

	public static bool WithinRange(float value, float target, float range)
	{
		return Mathf.Abs(value - target) <= range;
	}

	/// <summary>
	/// Wraps value into min to max, both included: with max 9 and min 0, 10 gives 0 and -1 gives 9.
	/// </summary>
	public static int Wrap(int value, int max, int min)
	{
		int range = max - min + 1;
		int wrapped = (value - min) % range;
		if (wrapped < 0)
		{
			wrapped += range;
		}
		return min + wrapped;
	}

	public static int Sign(int value)
	{
		return value > 0 ? 1 : (value < 0 ? -1 : 0);
	}

	public static bool IsLayerInLayerMask(int layer, int layerMask)
	{
		return (layerMask & (1 << layer)) != 0;
	}

	/// <summary>
	/// A zero vector stays zero.
	/// </summary>
	public static Vector2 Normalize(Vector2 vector)
	{
		float magnitude = vector.magnitude;
		return IsZero(magnitude) ? Vector2.zero : vector / magnitude;
	}

	public static bool IsZero(float value)
	{
		return Mathf.Abs(value) < Epsilon;
	}
}
