// Stand-in for the game engine's player loop: the scene's objects, the life cycle messages in the
// engine's order, coroutines, destroys and scene loading. No rendering, physics or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal struct SceneEntry
        {
            public string name;
            public Action build;
        }

        internal static readonly List<SceneEntry> scenes = new List<SceneEntry>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static bool BuildingAsset;
        internal static SceneManagement.Scene activeScene;
        internal static string pendingScene;

        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        // While a scene is built, Awake and OnEnable wait here until the builder has set every field.
        static List<MonoBehaviour> deferred;

        internal static GameObject[] GameObjects()
        {
            return gameObjects.ToArray();
        }

        internal static Component[] Components()
        {
            return components.ToArray();
        }

        internal static void Register(GameObject gameObject)
        {
            if (!gameObject.isAsset)
            {
                gameObjects.Add(gameObject);
                components.Add(gameObject.transform);
            }
        }

        internal static void Added(Component component)
        {
            if (component.gameObject.isAsset)
            {
                return;
            }
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null)
            {
                return;
            }
            if (deferred != null)
            {
                deferred.Add(behaviour);
            }
            else
            {
                Sync(behaviour);
            }
        }

        /// <summary>
        /// Brings a behaviour's messages up to date with its state: Awake once its object is
        /// active, then OnEnable or OnDisable as it becomes live or stops being so.
        /// </summary>
        internal static void Sync(Behaviour component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null || behaviour.destroyed || behaviour.gameObject.isAsset || (deferred != null && deferred.Contains(behaviour)))
            {
                return;
            }
            bool active = behaviour.gameObject.activeInHierarchy;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            bool live = active && behaviour.enabled;
            if (live && !behaviour.live)
            {
                behaviour.live = true;
                Send(behaviour, "OnEnable");
            }
            else if (!live && behaviour.live)
            {
                behaviour.live = false;
                Send(behaviour, "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(behaviour, null);
            }
        }

        internal static void SyncTree(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>())
            {
                Sync(behaviour);
            }
        }

        /// <summary>
        /// Calls a message method by name, private ones and those of base classes included.
        /// </summary>
        internal static object Send(object target, string message, params object[] args)
        {
            Type type = target.GetType();
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, message);
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == args.Length)
                        {
                            method = m;
                        }
                    }
                }
                messages[key] = method;
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void FillSerializedDefaults(Object target)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || field.IsInitOnly || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) || field.GetValue(target) != null)
                    {
                        continue;
                    }
                    Type type = field.FieldType;
                    if (type == typeof(string))
                    {
                        field.SetValue(target, string.Empty);
                    }
                    else if (type.IsArray)
                    {
                        field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                    }
                    else if (type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null
                        && ((type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) || typeof(Events.UnityEventBase).IsAssignableFrom(type)
                            || (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)))
                    {
                        field.SetValue(target, Activator.CreateInstance(type));
                    }
                }
            }
        }

        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                for (Type t = pair.Value.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = field.GetValue(pair.Value) as Object;
                        if (!ReferenceEquals(value, null) && map.ContainsKey(value))
                        {
                            field.SetValue(pair.Value, map[value]);
                        }
                    }
                }
            }
            foreach (MonoBehaviour behaviour in copy.GetComponentsInChildren<MonoBehaviour>())
            {
                Added(behaviour);
            }
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.layer = original.layer;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            if (!original.activeSelf)
            {
                copy.SetActive(false);
            }
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                // Every instance field is copied, private unserialized ones included, and
                // reference-type values such as lists are shared with the original. Unity's
                // Instantiate copies only serialized data.
                for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(clone, field.GetValue(component));
                    }
                }
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.enabled)
                {
                    ((Behaviour)clone).enabled = false;
                }
                copy.components.Add(clone);
                if (!(clone is MonoBehaviour))
                {
                    components.Add(clone);
                }
                map[component] = clone;
            }
            foreach (Transform child in original.transform.children.ToArray())
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !pendingDestroys.Contains(obj))
            {
                pendingDestroys.Add(obj);
            }
        }

        /// <summary>
        /// OnDisable, then gone: the object compares equal to null from then on.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component component in gameObject.components.ToArray())
                {
                    DestroyNow(component);
                }
                gameObject.destroyed = true;
                gameObject.transform.parent = null;
                gameObjects.Remove(gameObject);
                return;
            }
            MonoBehaviour behaviour = obj as MonoBehaviour;
            // Destroyed behaviours get OnDisable but no OnDestroy message in this stub, unlike
            // Unity, which sends OnDestroy to each destroyed behaviour that had been active.
            if (behaviour != null)
            {
                if (behaviour.live)
                {
                    behaviour.live = false;
                    Send(behaviour, "OnDisable");
                }
                StopCoroutines(behaviour, null);
            }
            obj.destroyed = true;
            Component destroyedComponent = obj as Component;
            if (!ReferenceEquals(destroyedComponent, null))
            {
                components.Remove(destroyedComponent);
                // A Transform destroyed directly is still marked destroyed and so compares equal
                // to null, while its GameObject lives on. Unity refuses to destroy a Transform and
                // logs an error.
                if (!(destroyedComponent is Transform))
                {
                    destroyedComponent.gameObject.components.Remove(destroyedComponent);
                }
            }
        }

        static void ProcessDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.owner = owner;
            coroutine.routine = routine;
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Runs the routine up to its next yield: null waits a frame, a Coroutine waits until that
        /// one ends.
        /// </summary>
        static void Step(Coroutine coroutine)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = coroutine.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (coroutine.done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(coroutine);
                    foreach (Coroutine waiter in coroutine.waiters.ToArray())
                    {
                        if (!waiter.done)
                        {
                            waiter.waitingOn = null;
                            Step(waiter);
                        }
                    }
                    return;
                }
                // Every yielded value other than a Coroutine, yield instructions such as
                // WaitForSeconds included, resumes on the next frame here. In Unity WaitForSeconds
                // waits for that much game time.
                Coroutine inner = coroutine.routine.Current as Coroutine;
                if (inner == null)
                {
                    coroutine.waitFrame = Time.frameCount;
                    return;
                }
                if (!inner.done)
                {
                    coroutine.waitingOn = inner;
                    inner.waiters.Add(coroutine);
                    return;
                }
            }
        }

        static void Finish(Coroutine coroutine)
        {
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == (object)owner && (routine == null || coroutine.routine == routine))
                {
                    Finish(coroutine);
                }
            }
        }

        static MonoBehaviour[] LiveBehaviours()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (Component component in components)
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && behaviour.live)
                {
                    live.Add(behaviour);
                }
            }
            return live.ToArray();
        }

        /// <summary>
        /// One fixed step: time, sound, input, pending Starts, Update, coroutines, LateUpdate,
        /// destroys, then a pending scene load.
        /// </summary>
        internal static void Frame()
        {
            // No FixedUpdate message is sent in this stub, whereas Unity sends FixedUpdate ahead
            // of Update.
            Time.Advance();
            foreach (Component component in Components())
            {
                AudioSource source = component as AudioSource;
                if (source != null && source.isActiveAndEnabled)
                {
                    source.Advance(Time.deltaTime);
                }
            }
            Input.Take();
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour.live && !behaviour.started)
                {
                    behaviour.started = true;
                    IEnumerator routine = Send(behaviour, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour.live && behaviour.started)
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.waitingOn == null && coroutine.waitFrame < Time.frameCount)
                {
                    Step(coroutine);
                }
            }
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour.live && behaviour.started)
                {
                    Send(behaviour, "LateUpdate");
                }
            }
            ProcessDestroys();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, builds the scene, then sends
        /// OnLevelWasLoaded to every live behaviour.
        /// </summary>
        internal static void LoadScene(string name)
        {
            int index = scenes.FindIndex(delegate (SceneEntry entry) { return entry.name == name; });
            if (index < 0)
            {
                // An unregistered scene throws here, whereas Unity logs an error and does not load
                // the scene.
                throw new ArgumentException("Scene '" + name + "' is not registered.");
            }
            foreach (GameObject gameObject in GameObjects())
            {
                if (gameObject.transform.parent == null && !gameObject.keptOnLoad)
                {
                    DestroyNow(gameObject);
                }
            }
            activeScene = new SceneManagement.Scene(name);
            deferred = new List<MonoBehaviour>();
            try
            {
                scenes[index].build();
            }
            finally
            {
                List<MonoBehaviour> built = deferred;
                deferred = null;
                foreach (MonoBehaviour behaviour in built)
                {
                    Sync(behaviour);
                }
            }
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                Send(behaviour, "OnLevelWasLoaded", index);
            }
            ProcessDestroys();
        }

        internal static void Clear()
        {
            pendingDestroys.Clear();
            foreach (GameObject gameObject in GameObjects())
            {
                if (gameObject.transform.parent == null)
                {
                    DestroyNow(gameObject);
                }
            }
            coroutines.Clear();
            scenes.Clear();
            resources.Clear();
            pendingScene = null;
            activeScene = new SceneManagement.Scene();
            Time.Reset();
            Input.Reset();
        }
    }
}
