// Replacement for the input library's action sets (InControl): named actions bound to keys and
// to the pad's controls, and two-axis actions made of four of them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public class PlayerAction : InputControl
    {
        readonly PlayerActionSet owner;
        readonly List<KeyCode> keys = new List<KeyCode>();
        readonly List<InputControlType> controls = new List<InputControlType>();

        internal PlayerAction(PlayerActionSet owner)
        {
            this.owner = owner;
            source = Read;
        }

        public void AddDefaultBinding(KeyCode key)
        {
            keys.Add(key);
        }

        public void AddDefaultBinding(InputControlType control)
        {
            controls.Add(control);
        }

        /// <summary>
        /// The strongest of the bound keys and controls; the pad is the set's Device, or the
        /// active one.
        /// </summary>
        float Read()
        {
            float strongest = 0f;
            foreach (KeyCode key in keys)
            {
                strongest = Math.Max(strongest, Input.GetKey(key) ? 1f : 0f);
            }
            InputDevice device = owner.Device ?? InputManager.ActiveDevice;
            foreach (InputControlType control in controls)
            {
                strongest = Math.Max(strongest, device.GetControl(control).Value);
            }
            return strongest;
        }
    }

    public class PlayerTwoAxisAction
    {
        readonly PlayerAction negativeX;
        readonly PlayerAction positiveX;
        readonly PlayerAction negativeY;
        readonly PlayerAction positiveY;

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
        }

        public float X
        {
            get { return positiveX.Value - negativeX.Value; }
        }

        public float Y
        {
            get { return positiveY.Value - negativeY.Value; }
        }

        public Vector2 Value
        {
            get { return new Vector2(X, Y); }
        }
    }

    public abstract class PlayerActionSet
    {
        readonly List<PlayerAction> actions = new List<PlayerAction>();

        /// <summary>
        /// The pad this set listens to; null listens to the active one.
        /// </summary>
        public InputDevice Device { get; set; }

        protected PlayerActionSet()
        {
            InputManager.Attach(this);
        }

        protected PlayerAction CreatePlayerAction(string name)
        {
            PlayerAction action = new PlayerAction(this);
            actions.Add(action);
            return action;
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            return new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);
        }

        /// <summary>
        /// The set stops taking input.
        /// </summary>
        public void Destroy()
        {
            InputManager.Detach(this);
        }

        internal void Refresh()
        {
            foreach (PlayerAction action in actions)
            {
                action.Refresh();
            }
        }
    }
}
