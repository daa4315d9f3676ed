// Replacement for the input library's controls (InControl): a control's value and its pressed,
// released and repeated states, taken once a frame, and a two-axis control split into its four
// directions.
using System;
using UnityEngine;

namespace InControl
{
    public class InputControl
    {
        const float FirstRepeatDelay = 0.8f;
        const float RepeatDelay = 0.1f;

        internal Func<float> source;
        internal float stateThreshold;
        float value;
        bool state;
        bool lastState;
        bool repeated;
        float heldTime;
        float nextRepeat;
        int frame = -1;

        public float Value
        {
            get { Refresh(); return value; }
        }

        public bool IsPressed
        {
            get { Refresh(); return state; }
        }

        public bool WasPressed
        {
            get { Refresh(); return state && !lastState; }
        }

        /// <summary>
        /// True on the frames a held control repeats: first after 0.8 s, then every 0.1 s.
        /// </summary>
        public bool WasRepeated
        {
            get { Refresh(); return repeated; }
        }

        /// <summary>
        /// A control with a source takes its value at most once a frame, on first use.
        /// </summary>
        internal void Refresh()
        {
            if (source != null && frame != Time.frameCount)
            {
                Commit(source(), Time.deltaTime);
            }
        }

        internal void Commit(float newValue, float deltaTime)
        {
            frame = Time.frameCount;
            lastState = state;
            value = newValue;
            state = Math.Abs(newValue) > stateThreshold;
            repeated = false;
            if (!state)
            {
                return;
            }
            if (!lastState)
            {
                heldTime = 0f;
                nextRepeat = FirstRepeatDelay;
                return;
            }
            heldTime += deltaTime;
            if (heldTime >= nextRepeat)
            {
                repeated = true;
                nextRepeat += RepeatDelay;
            }
        }

        public static implicit operator bool(InputControl control)
        {
            return control.IsPressed;
        }

        public static implicit operator float(InputControl control)
        {
            return control.Value;
        }
    }

    public class TwoAxisInputControl
    {
        public float X { get; private set; }
        public float Y { get; private set; }
        public InputControl Up { get; private set; }
        public InputControl Down { get; private set; }
        public InputControl Left { get; private set; }
        public InputControl Right { get; private set; }

        public TwoAxisInputControl()
        {
            Up = new InputControl();
            Down = new InputControl();
            Left = new InputControl();
            Right = new InputControl();
        }

        /// <summary>
        /// How far a direction must go to count as pressed.
        /// </summary>
        public float StateThreshold
        {
            set { Up.stateThreshold = Down.stateThreshold = Left.stateThreshold = Right.stateThreshold = value; }
        }

        /// <summary>
        /// Takes this frame's state from another control.
        /// </summary>
        public void Filter(TwoAxisInputControl input, float deltaTime)
        {
            Commit(input.X, input.Y, deltaTime);
        }

        internal void Commit(float x, float y, float deltaTime)
        {
            X = x;
            Y = y;
            Up.Commit(Math.Max(0f, y), deltaTime);
            Down.Commit(Math.Max(0f, -y), deltaTime);
            Left.Commit(Math.Max(0f, -x), deltaTime);
            Right.Commit(Math.Max(0f, x), deltaTime);
        }
    }
}
