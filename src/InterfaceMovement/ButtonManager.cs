/*
 * Keeps which Button has focus and moves it along that button's directional links when the active
 * device's filtered direction is pressed.
 */
using UnityEngine;


namespace InterfaceMovement
{
	public class ButtonManager : MonoBehaviour
	{
		public Button focusedButton;
		InControl.TwoAxisInputControl filteredDirection;

		void Awake()
		{
			filteredDirection = new InControl.TwoAxisInputControl();
			// With a 0.5 threshold, a direction counts as pressed only past half deflection.
			filteredDirection.StateThreshold = 0.5f;
		}


		void Update()
		{
			var device = InControl.InputManager.ActiveDevice;
			filteredDirection.Filter( device.Direction, Time.deltaTime );

			if (filteredDirection.Left.WasRepeated)
			{
				Debug.Log( "!!!" );
			}

			// The four checks run in order on the updated focus. So if Up and Right are both
			// pressed in one frame, focus moves up first and then right from the new button.
			if (filteredDirection.Up.WasPressed)
			{
				MoveFocusTo( focusedButton.up );
			}

			if (filteredDirection.Down.WasPressed)
			{
				MoveFocusTo( focusedButton.down );
			}

			if (filteredDirection.Left.WasPressed)
			{
				MoveFocusTo( focusedButton.left );
			}

			if (filteredDirection.Right.WasPressed)
			{
				MoveFocusTo( focusedButton.right );
			}
		}


		/// <summary>
		/// A null link leaves focus unchanged, so pressing toward an edge with no neighbour does
		/// nothing.
		/// </summary>
		void MoveFocusTo( Button newFocusedButton )
		{
			if (newFocusedButton != null)
			{
				focusedButton = newFocusedButton;
			}
		}
	}
}
