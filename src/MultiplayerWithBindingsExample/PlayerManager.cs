using InControl;
using UnityEngine;


namespace MultiplayerWithBindingsExample
{
	public class PlayerManager : MonoBehaviour
	{
		// The scene's player cubes, up to four, taken in order.
		public Player[] players;

		PlayerActions keyboardListener;
		PlayerActions joystickListener;


		void OnEnable()
		{
			keyboardListener = PlayerActions.CreateWithKeyboardBindings();
			joystickListener = PlayerActions.CreateWithJoystickBindings();
		}


		void OnDisable()
		{
			keyboardListener.Destroy();
			joystickListener.Destroy();
		}


		void Update()
		{
			if (keyboardListener.Green.WasPressed)
			{
				Join( null, PlayerActions.CreateWithKeyboardBindings );
			}

			if (joystickListener.Green.WasPressed)
			{
				Join( InputManager.ActiveDevice, PlayerActions.CreateWithJoystickBindings );
			}
		}


		/// <summary>
		/// Gives the next free player a new action set bound to the device, null for the keyboard.
		/// Players join in order, so a device that already has a player is found first.
		/// </summary>
		void Join( InputDevice device, System.Func<PlayerActions> create )
		{
			foreach (var player in players)
			{
				if (player.Actions == null)
				{
					player.Actions = create();
					player.Actions.Device = device;
					return;
				}
				if (player.Actions.Device == device)
				{
					return;
				}
			}
		}
	}
}
