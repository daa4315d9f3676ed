// Stand-in for the game engine's small services: time, input, logging, resources, scenes, the
// cursor, layer masks and the attributes the scripts carry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static int ticks;

        public static float deltaTime
        {
            // Fixed at one sixtieth of a second, unlike Unity, where deltaTime is the measured
            // length of the last frame.
            get { return 1f / Host.FramesPerSecond; }
        }

        public static float time
        {
            get { return (float)ticks / Host.FramesPerSecond; }
        }

        /// <summary>
        /// Counts every frame since the program started; Host.Clear does not reset it.
        /// </summary>
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            ticks++;
            frameCount++;
        }

        internal static void Reset()
        {
            ticks = 0;
        }
    }

    public enum KeyCode
    {
        None,
        Return,
        Escape,
        Space,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        A,
        D,
        S,
        W,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        JoystickButton0,
        JoystickButton1,
        JoystickButton2,
        JoystickButton3
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static bool clicked;
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> wasDown = new HashSet<KeyCode>();
        static bool mouseDown;
        static bool mouseWasDown;

        /// <summary>
        /// Raised once a frame after the input is taken, so input libraries can take theirs.
        /// </summary>
        internal static event Action Taken;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key) && !wasDown.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is simulated, so buttons 1 and 2 always read false, unlike Unity,
            // where they follow the right and middle mouse buttons.
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown && !mouseWasDown;
        }

        /// <summary>
        /// "Horizontal" and "Vertical" from the arrow keys and WASD: -1, 0 or 1.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal")
            {
                return Axis(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D);
            }
            if (axisName == "Vertical")
            {
                return Axis(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W);
            }
            throw new ArgumentException("Input axis " + axisName + " is not set up.");
        }

        static float Axis(KeyCode negative, KeyCode negativeLetter, KeyCode positive, KeyCode positiveLetter)
        {
            float value = 0f;
            if (GetKey(negative) || GetKey(negativeLetter))
            {
                value -= 1f;
            }
            if (GetKey(positive) || GetKey(positiveLetter))
            {
                value += 1f;
            }
            return value;
        }

        internal static void Take()
        {
            wasDown = down;
            down = new HashSet<KeyCode>(held);
            down.UnionWith(pressed);
            pressed.Clear();
            mouseWasDown = mouseDown;
            mouseDown = clicked;
            clicked = false;
            if (Taken != null)
            {
                Taken();
            }
        }

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            down.Clear();
            wasDown.Clear();
            clicked = mouseDown = mouseWasDown = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object asset;
            Runtime.resources.TryGetValue(path, out asset);
            return asset;
        }
    }

    public static class Cursor
    {
        /// <summary>
        /// The value is ignored and there is no getter, unlike Unity, where setting it shows or
        /// hides the cursor and it can be read back.
        /// </summary>
        public static bool visible { set { } }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            LayerMask mask = new LayerMask();
            mask.value = value;
            return mask;
        }
    }

    public enum Space
    {
        World
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header is dropped, unlike Unity, whose attribute keeps it in a header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped, unlike Unity, whose attribute keeps them in min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; private set; }

        internal Scene(string name) : this()
        {
            this.name = name;
        }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scene loads at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Runtime.pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return Runtime.activeScene;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
