/*
 * Tests for the input example scenes: a cube turned and tinted by held keys, the Look text after
 * Program.Execute holds, a deprecation error logged once, players joining by pad or keyboard, and
 * focus moving between interface buttons. Each test loads its scene through Game.Load and drives
 * it with Host key holds, presses and frames. ColorOf reads the material colour of a component's
 * renderer.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class InputSampleTests
{
	static Color ColorOf(Component component)
	{
		return component.GetComponent<Renderer>().material.color;
	}

	[Fact]
	public void BasicExampleCubeTurnsWithStickAndTakesActionColours()
	{
		Game.Load("BasicExample");
		BasicExample.BasicExample cube = Game.Find<BasicExample.BasicExample>();
		Host.Hold(KeyCode.RightArrow);
		Host.Hold(KeyCode.JoystickButton0);
		Host.Frame();
		// The cube turns at 500° a second, so one 1/60 s frame turns it 500/60°.
		Assert.True(cube.transform.rotation == Quaternion.AngleAxis(500f / 60f, Vector3.down));
		Assert.Equal(new Color(1f, 0.5f, 0.5f, 1f), ColorOf(cube));

		Host.Release(KeyCode.JoystickButton0);
		Host.Hold(KeyCode.JoystickButton1);
		Host.Frame();
		Assert.Equal(new Color(0.5f, 1f, 0.5f, 1f), ColorOf(cube));
	}

	[Fact]
	public void LookShowsTheCubeTurnedAndTintedAfterHolds()
	{
		Game.Load("BasicExample");
		Program.Execute("hold RightArrow 0.5");
		Program.Execute("hold JoystickButton0 0.1");
		// Half a second at 500° a second turns the cube 250° about down, which reads as 110° about
		// y.
		Assert.Equal("Cube | at (0, 0, 0) | rotation (0, 110, 0) | scale (1, 1, 1) | colour (1, 0.5, 0.5, 1)" + Environment.NewLine, Program.Look());
	}

	[Fact]
	public void KeyboardAndMouseExampleLogsItsErrorOnce()
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Game.Load("KeyboardAndMouseExample");
			// Half a second runs about 30 frames, yet the error line must appear only once.
			Host.Run(0.5f);
		}
		finally
		{
			Console.SetOut(console);
		}
		// The log is split into lines so exactly one of them starts with the error text.
		Assert.Single(log.ToString().Split('\n'), line => line.StartsWith("Error: Custom profiles are now deprecated."));
	}

	[Fact]
	public void PadJoinsMultiplayerBasicExampleOnceAndItsPlayerFollowsIt()
	{
		Game.Load("MultiplayerBasicExample");
		MultiplayerBasicExample.Player[] players = Game.Find<MultiplayerBasicExample.PlayerManager>().players;
		Host.Hold(KeyCode.JoystickButton0);
		Host.Frame();
		Assert.Same(InControl.InputManager.ActiveDevice, players[0].Device);

		Host.Hold(KeyCode.UpArrow);
		Host.Frame();
		Assert.True(players[0].transform.rotation == Quaternion.AngleAxis(500f / 60f, Vector3.right));
		Assert.Equal(Color.green, ColorOf(players[0]));

		Host.Release(KeyCode.JoystickButton0);
		Host.Frame();
		// A second press of the same pad must not join it again, so player two stays without a
		// device and shows the faded white.
		Host.Press(KeyCode.JoystickButton0);
		Host.Frame();
		Assert.Null(players[1].Device);
		Assert.Equal(new Color(1f, 1f, 1f, 0.2f), ColorOf(players[1]));
	}

	[Fact]
	public void KeyboardJoinsMultiplayerWithBindingsExampleOnceAndItsPlayerFollowsItsKeys()
	{
		Game.Load("MultiplayerWithBindingsExample");
		MultiplayerWithBindingsExample.Player[] players = Game.Find<MultiplayerWithBindingsExample.PlayerManager>().players;
		Host.Press(KeyCode.Alpha1);
		Host.Frame();
		Assert.NotNull(players[0].Actions);

		Host.Hold(KeyCode.Alpha2);
		Host.Hold(KeyCode.LeftArrow);
		Host.Frame();
		// Left turns the cube the other way, hence the negative angle about down.
		Assert.True(players[0].transform.rotation == Quaternion.AngleAxis(-500f / 60f, Vector3.down));
		Assert.Equal(Color.red, ColorOf(players[0]));

		// The keyboard has its player; the pad has none yet and takes the next.
		Host.Press(KeyCode.Alpha1);
		Host.Frame();
		Assert.Null(players[1].Actions);
		Host.Press(KeyCode.JoystickButton0);
		Host.Frame();
		Assert.Same(InControl.InputManager.ActiveDevice, players[1].Actions.Device);
	}

	[Fact]
	public void InterfaceMovementFocusMovesStaysAtEdgeAndButtonFocusFollows()
	{
		Game.Load("InterfaceMovement");
		InterfaceMovement.ButtonManager manager = Game.Find<InterfaceMovement.ButtonManager>();
		InterfaceMovement.Button first = manager.focusedButton;
		foreach (KeyCode key in new KeyCode[] { KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow })
		{
			Host.Press(key);
			Host.Frame();
			Host.Frame();
		}
		// From the first button, right then up then down ends one below its right neighbour, so
		// the up press leaves focus where it was.
		Assert.Same(first.right.down, manager.focusedButton);

		Host.Run(1f);
		Assert.Equal(manager.focusedButton.transform.position, Game.Find<InterfaceMovement.ButtonFocus>().transform.position);
	}
}
