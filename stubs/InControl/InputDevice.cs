// Replacement for the input library's device and manager (InControl): one stand-in pad read from
// the engine's Input, its stick, DPad and Direction from the Horizontal and Vertical axes and its
// four action buttons from JoystickButton0 to 3, taken once a frame.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public enum InputControlType
    {
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        Action1,
        Action2,
        Action3,
        Action4
    }

    public class InputDevice
    {
        readonly TwoAxisInputControl leftStick = new TwoAxisInputControl();
        readonly TwoAxisInputControl dPad = new TwoAxisInputControl();
        readonly TwoAxisInputControl direction = new TwoAxisInputControl();
        readonly InputControl leftStickX = new InputControl();
        readonly InputControl leftStickY = new InputControl();
        readonly InputControl[] actions = { new InputControl(), new InputControl(), new InputControl(), new InputControl() };
        int frame = -1;

        public TwoAxisInputControl Direction { get { Refresh(); return direction; } }
        public InputControl LeftStickX { get { Refresh(); return leftStickX; } }
        public InputControl LeftStickY { get { Refresh(); return leftStickY; } }
        public InputControl Action1 { get { Refresh(); return actions[0]; } }
        public InputControl Action2 { get { Refresh(); return actions[1]; } }
        public InputControl Action3 { get { Refresh(); return actions[2]; } }
        public InputControl Action4 { get { Refresh(); return actions[3]; } }

        /// <summary>
        /// Internal in this stub, whereas InControl's InputDevice.GetControl is public.
        /// </summary>
        internal InputControl GetControl(InputControlType type)
        {
            Refresh();
            switch (type)
            {
                case InputControlType.LeftStickUp: return leftStick.Up;
                case InputControlType.LeftStickDown: return leftStick.Down;
                case InputControlType.LeftStickLeft: return leftStick.Left;
                case InputControlType.LeftStickRight: return leftStick.Right;
                case InputControlType.DPadUp: return dPad.Up;
                case InputControlType.DPadDown: return dPad.Down;
                case InputControlType.DPadLeft: return dPad.Left;
                case InputControlType.DPadRight: return dPad.Right;
                default: return actions[type - InputControlType.Action1];
            }
        }

        internal void Refresh()
        {
            if (frame == Time.frameCount)
            {
                return;
            }
            frame = Time.frameCount;
            float x = Input.GetAxisRaw("Horizontal");
            float y = Input.GetAxisRaw("Vertical");
            leftStick.Commit(x, y, Time.deltaTime);
            dPad.Commit(x, y, Time.deltaTime);
            direction.Commit(x, y, Time.deltaTime);
            leftStickX.Commit(x, Time.deltaTime);
            leftStickY.Commit(y, Time.deltaTime);
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].Commit(Input.GetKey(KeyCode.JoystickButton0 + i) ? 1f : 0f, Time.deltaTime);
            }
        }
    }

    public static class InputManager
    {
        static readonly InputDevice device = new InputDevice();
        static readonly List<PlayerActionSet> actionSets = new List<PlayerActionSet>();

        static InputManager()
        {
            Input.Taken += Update;
        }

        /// <summary>
        /// Always the one pad of this stub. In InControl, ActiveDevice is whichever attached device
        /// was used most recently, or InputDevice.Null when there is none.
        /// </summary>
        public static InputDevice ActiveDevice
        {
            get { return device; }
        }

        internal static void Attach(PlayerActionSet actionSet)
        {
            actionSets.Add(actionSet);
        }

        internal static void Detach(PlayerActionSet actionSet)
        {
            actionSets.Remove(actionSet);
        }

        /// <summary>
        /// Takes every frame's state, so a control's last state is always the frame before.
        /// </summary>
        static void Update()
        {
            device.Refresh();
            foreach (PlayerActionSet actionSet in actionSets.ToArray())
            {
                actionSet.Refresh();
            }
        }
    }
}
