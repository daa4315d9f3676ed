using UnityEngine;


namespace MultiplayerBasicExample
{
	public class PlayerManager : MonoBehaviour
	{
		// The scene's player cubes, up to four, taken in order.
		public Player[] players;


		void Update()
		{
			var inputDevice = InControl.InputManager.ActiveDevice;

			if (inputDevice.Action1.WasPressed)
			{
				// Players join in order, so a device with no player reaches a free one first.
				foreach (var player in players)
				{
					if (player.Device == inputDevice)
					{
						return;
					}
					if (player.Device == null)
					{
						player.Device = inputDevice;
						return;
					}
				}
			}
		}
	}
}
