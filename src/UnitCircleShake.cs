/*
 * Jitters the object in X and Y around its starting local position for a short timed burst, then
 * snaps it back.
 */
using System;
using UnityEngine;

public class UnitCircleShake : MonoBehaviour {
	public float intensity = 5f;
	Vector2 shakeBy;
	float remainingShakeTime;
	Vector3 initialPosition;
	Vector3 shakePosition;

	void Awake()
	{
		initialPosition = transform.localPosition;
	}
	
	void Update () 
	{
		if (remainingShakeTime > 0)
		{
			remainingShakeTime -= Time.deltaTime;

			// insideUnitCircle has a radius of at most 1, so an intensity of 5 gives offsets of up
			// to 0.05 units.
			shakeBy = UnityEngine.Random.insideUnitCircle * intensity / 100;
			shakePosition.x = shakeBy.x + initialPosition.x;
			shakePosition.y = shakeBy.y + initialPosition.y;
			shakePosition.z = initialPosition.z;

			transform.localPosition = shakePosition;
		}
		else
		{
			transform.localPosition = initialPosition;
		}
	}

	public void Shake()
	{
		remainingShakeTime = 0.25f;
	}

	public void ShortShake()
	{
		remainingShakeTime = 0.1f;
	}

	public void Stop()
	{
		remainingShakeTime = 0;
	}
}
