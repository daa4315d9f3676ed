// Stand-in for what the game engine's player does around the scripts: the host and the tests
// register scenes and resources, load a scene, give input and run frames through this class.
// Nothing in the game's scripts calls it.
using System;

namespace UnityEngine
{
    public static class Host
    {
        public const int FramesPerSecond = 60;

        /// <summary>
        /// Scenes take build indices in the order they are registered.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            Runtime.SceneEntry entry = new Runtime.SceneEntry();
            entry.name = name;
            entry.build = build;
            Runtime.scenes.Add(entry);
        }

        /// <summary>
        /// What make creates is an asset: it is not in any scene and gets no messages until it is
        /// instantiated.
        /// </summary>
        public static void RegisterResource(string name, Func<Object> make)
        {
            Runtime.BuildingAsset = true;
            try
            {
                Runtime.resources[name] = make();
            }
            finally
            {
                Runtime.BuildingAsset = false;
            }
        }

        public static void LoadScene(string name)
        {
            Runtime.LoadScene(name);
        }

        /// <summary>
        /// The key is down for the next frame only.
        /// </summary>
        public static void Press(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        public static void Hold(KeyCode key)
        {
            Input.held.Add(key);
        }

        public static void Release(KeyCode key)
        {
            Input.held.Remove(key);
        }

        /// <summary>
        /// Screen pixels, from the bottom left.
        /// </summary>
        public static void MoveMouse(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0f);
        }

        /// <summary>
        /// The left button is down for the next frame only.
        /// </summary>
        public static void Click()
        {
            Input.clicked = true;
        }

        public static void Frame()
        {
            Runtime.Frame();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds * FramesPerSecond);
            for (int i = 0; i < frames; i++)
            {
                Runtime.Frame();
            }
        }

        /// <summary>
        /// Destroys every object and forgets scenes, resources, time and input.
        /// </summary>
        public static void Clear()
        {
            Runtime.Clear();
        }
    }
}
