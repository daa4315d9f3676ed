using InControl;
using UnityEngine;


namespace MultiplayerWithBindingsExample
{
	/// <summary>
	/// One player's actions: four colour buttons and four directions that make up Rotate, bound
	/// either to the keyboard or to a pad.
	/// </summary>
	public class PlayerActions : PlayerActionSet
	{
		public PlayerAction Green;
		public PlayerAction Red;
		public PlayerAction Blue;
		public PlayerAction Yellow;
		public PlayerAction Left;
		public PlayerAction Right;
		public PlayerAction Up;
		public PlayerAction Down;
		public PlayerTwoAxisAction Rotate;


		public PlayerActions()
		{
			Green = CreatePlayerAction( "Green" );
			Red = CreatePlayerAction( "Red" );
			Blue = CreatePlayerAction( "Blue" );
			Yellow = CreatePlayerAction( "Yellow" );
			Left = CreatePlayerAction( "Left" );
			Right = CreatePlayerAction( "Right" );
			Up = CreatePlayerAction( "Up" );
			Down = CreatePlayerAction( "Down" );
			Rotate = CreateTwoAxisPlayerAction( Left, Right, Down, Up );
		}


		/// <summary>
		/// Colours on the keys 1 to 4, directions on the arrows.
		/// </summary>
		public static PlayerActions CreateWithKeyboardBindings()
		{
			var actions = new PlayerActions();

			actions.Green.AddDefaultBinding( KeyCode.Alpha1 );
			actions.Red.AddDefaultBinding( KeyCode.Alpha2 );
			actions.Blue.AddDefaultBinding( KeyCode.Alpha3 );
			actions.Yellow.AddDefaultBinding( KeyCode.Alpha4 );

			actions.Up.AddDefaultBinding( KeyCode.UpArrow );
			actions.Down.AddDefaultBinding( KeyCode.DownArrow );
			actions.Left.AddDefaultBinding( KeyCode.LeftArrow );
			actions.Right.AddDefaultBinding( KeyCode.RightArrow );

			return actions;
		}


		/// <summary>
		/// Colours on the pad's four action buttons, directions on its left stick.
		/// </summary>
		public static PlayerActions CreateWithJoystickBindings()
		{
			var actions = new PlayerActions();

			actions.Green.AddDefaultBinding( InputControlType.Action1 );
			actions.Red.AddDefaultBinding( InputControlType.Action2 );
			actions.Blue.AddDefaultBinding( InputControlType.Action3 );
			actions.Yellow.AddDefaultBinding( InputControlType.Action4 );

			actions.Up.AddDefaultBinding( InputControlType.LeftStickUp );
			actions.Down.AddDefaultBinding( InputControlType.LeftStickDown );
			actions.Left.AddDefaultBinding( InputControlType.LeftStickLeft );
			actions.Right.AddDefaultBinding( InputControlType.LeftStickRight );

			return actions;
		}
	}
}
