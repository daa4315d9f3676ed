using InControl;
using UnityEngine;

/// <summary>
/// The game's input: the four directions, Submit and Move, from the arrows and WASD, Space and
/// Return, and the pad's DPad, left stick and Action1.
/// </summary>
public class PlayerActions : PlayerActionSet
{
	public PlayerAction Up;
	public PlayerAction Down;
	public PlayerAction Left;
	public PlayerAction Right;
	public PlayerAction Submit;
	public PlayerTwoAxisAction Move;

	static PlayerActions instance;

	/// <summary>
	/// Made with the default bindings on first use.
	/// </summary>
	public static PlayerActions Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PlayerActions();
				Bind(instance.Up, KeyCode.UpArrow, KeyCode.W, InputControlType.DPadUp, InputControlType.LeftStickUp);
				Bind(instance.Down, KeyCode.DownArrow, KeyCode.S, InputControlType.DPadDown, InputControlType.LeftStickDown);
				Bind(instance.Left, KeyCode.LeftArrow, KeyCode.A, InputControlType.DPadLeft, InputControlType.LeftStickLeft);
				Bind(instance.Right, KeyCode.RightArrow, KeyCode.D, InputControlType.DPadRight, InputControlType.LeftStickRight);
				instance.Submit.AddDefaultBinding(KeyCode.Space);
				instance.Submit.AddDefaultBinding(KeyCode.Return);
				instance.Submit.AddDefaultBinding(InputControlType.Action1);
			}
			return instance;
		}
	}

	PlayerActions()
	{
		Up = CreatePlayerAction("Up");
		Down = CreatePlayerAction("Down");
		Left = CreatePlayerAction("Left");
		Right = CreatePlayerAction("Right");
		Submit = CreatePlayerAction("Submit");
		Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);
	}

	static void Bind(PlayerAction action, KeyCode arrow, KeyCode letter, InputControlType dPad, InputControlType leftStick)
	{
		action.AddDefaultBinding(arrow);
		action.AddDefaultBinding(letter);
		action.AddDefaultBinding(dPad);
		action.AddDefaultBinding(leftStick);
	}
}
