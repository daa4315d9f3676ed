/*
 * Each frame, rotates the object by the active device's left stick, 500 degrees per second at full
 * tilt, and tints it from two action buttons.
 */
using UnityEngine;

namespace BasicExample
{
	public class BasicExample : MonoBehaviour
	{
		void Update()
		{
			var inputDevice = InControl.InputManager.ActiveDevice;

			transform.Rotate(Vector3.down, 500.0f * Time.deltaTime * inputDevice.LeftStickX, Space.World);
			transform.Rotate(Vector3.right, 500.0f * Time.deltaTime * inputDevice.LeftStickY, Space.World);

			var colorA = inputDevice.Action1.IsPressed ? Color.red : Color.white;
			var colorB = inputDevice.Action2.IsPressed ? Color.green : Color.white;
			// The colours are blended half-way. Both buttons held gives (0.5, 0.5, 0). Only
			// Action1 gives pink, and neither gives plain white.
			GetComponent<Renderer>().material.color = Color.Lerp( colorA, colorB, 0.5f );
		}
	}
}
