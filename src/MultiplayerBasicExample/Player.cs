/*
 * A player cube driven by whatever InputDevice is assigned to Device. With none, it is drawn
 * faint, translucent white. With one, it rotates by the device's direction and takes a colour from
 * its action buttons.
 */
using UnityEngine;


namespace MultiplayerBasicExample
{
	public class Player : MonoBehaviour
	{
		public InControl.InputDevice Device { get; set; }

		private Renderer cachedRenderer;

		void Start()
		{
			cachedRenderer = GetComponent<Renderer>();
		}


		void Update()
		{
			if (Device == null)
			{
				cachedRenderer.material.color = new Color( 1.0f, 1.0f, 1.0f, 0.2f );
			}
			else
			{
				cachedRenderer.material.color = GetColorFromInput();
				transform.Rotate( Vector3.down, 500.0f * Time.deltaTime * Device.Direction.X, Space.World );
				transform.Rotate( Vector3.right, 500.0f * Time.deltaTime * Device.Direction.Y, Space.World );
			}
		}


		/// <summary>
		/// Buttons are checked in fixed order and the first held one wins. Action1 and Action3
		/// together give green.
		/// </summary>
		Color GetColorFromInput()
		{
			if (Device.Action1)
			{
				return Color.green;
			}
			if (Device.Action2)
			{
				return Color.red;
			}
			if (Device.Action3)
			{
				return Color.blue;
			}
			if (Device.Action4)
			{
				return Color.yellow;
			}
			return Color.white;
		}
	}
}
