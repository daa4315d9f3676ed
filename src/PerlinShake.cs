using System;
using UnityEngine;

public class PerlinShake : MonoBehaviour {

	// Initial local position of the object
	Vector3 originalPosition;
	
	// Multipliers to the speed at which the movements are driven along the X, Y, and Z axes
	public Vector3 timeScale = Vector3.one;

	// Multipliers to the amount of displacement applied to the X, Y, and Z axes
	public Vector3 motionScale = Vector3.one;

	//The current position - calculated on Update
	Vector3 position = Vector3.zero;

	//Offset Values used to help differentiate the values driving each of the axes
	Vector3 offset = Vector3.zero;

	void Awake ()
	{
		// The initial local position of the object
		originalPosition = transform.localPosition;

		// Randomizes the offset values to help differentiate the movement drivers for each axis
		offset.x = UnityEngine.Random.Range(0, 10000);
		offset.y = UnityEngine.Random.Range(0, 10000);
		offset.z = UnityEngine.Random.Range(0, 10000);
	}

	void Update ()
	{
		// Start with the initial position
		position = originalPosition;

		// Add a pseudorandom distance to each axis:
		// Factor multipliers help to control the drive speed for each axis
		// Perlin is always between 0 and 1 - subtract .5 to get a -.5/+.5 offset for the random motion
		// Motion scale controls the actual quantity of the motion along the axis
		position.x += (Mathf.PerlinNoise(Time.time * timeScale.x + offset.x, 0)-.5f) * motionScale.x;
		position.y += (Mathf.PerlinNoise(0, Time.time * timeScale.y + offset.y)-.5f) * motionScale.y;
		// The z axis samples along a diagonal, and its time term is not given the random offset.
		position.z += (Mathf.PerlinNoise(Time.time * timeScale.z, Time.time * timeScale.z + offset.z)-.5f) * motionScale.z;

		// Assign the position
		transform.localPosition = position;
	}
}
