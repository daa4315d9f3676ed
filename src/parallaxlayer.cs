/*
 * Moves the object against the camera's movement since start, scaled per axis, in LateUpdate.
 */
using System;
using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
	[Range(-1, 1)]
	public float xFactor;
	
	[Range(-1, 1)]
	public float yFactor;

	Vector3 initialPosition;
	Vector3 currentPosition;
	Vector3 initialCameraPosition;

	Transform cameraTransform;
	new Transform transform;

	void Awake()
	{
		transform = GetComponent<Transform>();
		initialPosition = transform.position;
		currentPosition = transform.position;

		cameraTransform = Camera.main.transform;
		initialCameraPosition = cameraTransform.position;
	}

	void LateUpdate()
	{
		// This reduces to the initial camera position minus the current one. Example: the camera
		// moves +10 in X with an xFactor of 0.5, so the layer moves -5. A factor of -1 makes it
		// follow the camera exactly.
		float diffX = initialPosition.x - cameraTransform.position.x - (initialPosition.x - initialCameraPosition.x);
		float diffY = initialPosition.y - cameraTransform.position.y - (initialPosition.y - initialCameraPosition.y);
		currentPosition.x = initialPosition.x + diffX * xFactor;
		currentPosition.y = initialPosition.y + diffY * yFactor;
		transform.position = currentPosition;
	}
}
