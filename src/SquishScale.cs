/*
 * Pulses the local scale around its starting size, stretching X while shrinking Y and back again.
 */
using UnityEngine;

public class SquishScale : MonoBehaviour {

	Vector3 originalScale;
	public float amount = 0.1f;
	public float speed = 10f;
	public float timeOffset = 0;
	
	void Awake ()
	{
		originalScale = transform.localScale;
	}
	
	void Update ()
	{
		Vector3 tempScale = originalScale;
		tempScale.x += Mathf.Sin(Time.time * speed + timeOffset) * amount;
		// Adding PI puts Y half a cycle behind X, so the object squashes instead of growing
		// evenly.
		tempScale.y += Mathf.Sin(Time.time * speed + timeOffset + Mathf.PI) * amount;
		transform.localScale = tempScale;
	}
}
