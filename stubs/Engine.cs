// Stand-in for the Unity engine's player loop and its host side: build scenes, the start call,
// frames (Start, physics, Update, coroutines, LateUpdate, destroys, scene loads), input and the save
// folder. The example and the tests drive the game through the public members of Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal string name;
        internal int buildIndex;
        internal bool loaded;
    }

    public static class Engine
    {
        private static readonly Dictionary<string, (int index, Action fill)> buildScenes = new Dictionary<string, (int, Action)>();
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(Object obj, float delay)> pendingDestroys = new List<(Object, float)>();
        internal static List<SceneData> scenes = new List<SceneData>();
        internal static List<(SceneData scene, LoadSceneMode mode)> loading = new List<(SceneData, LoadSceneMode)>();
        internal static SceneData activeScene, fillingScene;
        internal static int frameCount;
        private static readonly HashSet<KeyCode> releaseAtFrameEnd = new HashSet<KeyCode>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Every line that Debug.Log wrote since the last Reset.</summary>
        public static readonly List<string> log = new List<string>();

        /// <summary>True once Application.Quit was called.</summary>
        public static bool quit { get; internal set; }

        static Engine()
        {
            Reset();
        }

        /// <summary>Forgets every object, scene and input, and starts over with one empty scene.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects) o.destroyed = true;
            objects = new List<GameObject>();
            behaviours = new List<Behaviour>();
            coroutines = new List<Coroutine>();
            pendingDestroys = new List<(Object, float)>();
            loading = new List<(SceneData, LoadSceneMode)>();
            activeScene = new SceneData { name = "", buildIndex = -1, loaded = true };
            scenes = new List<SceneData> { activeScene };
            fillingScene = null;
            SceneManager.ClearSceneLoaded();
            Physics.touching.Clear();
            Input.Clear();
            releaseAtFrameEnd.Clear();
            log.Clear();
            Time.timeScale = 1;
            Application.targetFrameRate = -1;
            QualitySettings.vSyncCount = 1;
            Time.deltaTime = 0;
            quit = false;
            frameCount = 0;
        }

        /// <summary>Registers a build scene: its name, build index and the code that fills it.</summary>
        public static void RegisterScene(string name, int buildIndex, Action fill)
        {
            buildScenes[name] = (buildIndex, fill);
        }

        /// <summary>A GameObject kept out of every scene, to be cloned with Instantiate; it gets no calls.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.sceneData = null;
            return prefab;
        }

        /// <summary>Sets the folder that Application.persistentDataPath names.</summary>
        public static void SetPersistentDataPath(string folder)
        {
            Application.dataFolder = folder;
        }

        /// <summary>Calls every [RuntimeInitializeOnLoadMethod] static method of the game's assembly.</summary>
        public static void Start(Assembly game)
        {
            foreach (Type type in game.GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))) method.Invoke(null, null);
                }
            }
        }

        /// <summary>Presses a key or mouse button for the coming frame; held until Release when hold is true.</summary>
        public static void Press(KeyCode key, bool hold = false)
        {
            Input.down.Add(key);
            Input.held.Add(key);
            if (!hold) releaseAtFrameEnd.Add(key);
        }

        public static void Release(KeyCode key)
        {
            Input.held.Remove(key);
        }

        public static void SetMousePosition(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
        }

        public static void SetAxis(string axis, float value)
        {
            Input.axes[axis] = value;
        }

        /// <summary>Runs frames of the given length until the given game seconds have passed.</summary>
        public static void Run(float seconds, float frame = 1f / 60)
        {
            for (float t = 0; t < seconds - 1e-4f; t += frame) Frame(frame);
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame(float seconds = 1f / 60)
        {
            // Any frame length is used as given. Unity caps deltaTime at Time.maximumDeltaTime.
            Time.deltaTime = seconds * Time.timeScale;
            foreach (Behaviour b in behaviours.ToList())
            {
                if (!b.started && b.enabled && b.gameObject.Live)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // Physics advances exactly once per frame, whatever the frame's length. Unity runs
            // FixedUpdate and physics on a fixed timestep, zero or more times a frame.
            Physics.Step();
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.Live)
                {
                    coroutines.Remove(c);
                    continue;
                }
                if (c.frame == frameCount) continue;
                c.wait -= Time.deltaTime;
                if (c.wait > 1e-5f) continue;
                if (!c.Step()) coroutines.Remove(c);
            }
            Broadcast("LateUpdate");
            foreach ((Object obj, float delay) in pendingDestroys.ToList())
            {
                pendingDestroys.Remove((obj, delay));
                if (delay > 1e-5f) pendingDestroys.Add((obj, delay - Time.deltaTime));
                else DestroyNow(obj);
            }
            LoadQueuedScenes();
            Input.down.Clear();
            foreach (KeyCode key in releaseAtFrameEnd) Input.held.Remove(key);
            releaseAtFrameEnd.Clear();
            frameCount++;
        }

        private static void Broadcast(string message)
        {
            foreach (Behaviour b in behaviours.ToList())
            {
                if (b.started && b.enabled && !b.destroyed && b.gameObject.Live) Call(b, message);
            }
        }

        /// <summary>Calls a message method, private too; an exception is logged and play goes on.</summary>
        internal static void Call(Behaviour target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void AwakePending(GameObject root)
        {
            if (!root.Live) return;
            foreach (Component c in root.components.ToList())
            {
                if (c is Behaviour b && !b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in root.transform.children.ToList()) AwakePending(child.gameObject);
        }

        /// <summary>
        /// As the engine does: null serialized fields (public or [SerializeField]) of type string,
        /// List, array or [Serializable] plain class start as "", empty or a new instance.
        /// </summary>
        internal static void InitSerializedFields(Object target)
        {
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                         && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(target, Activator.CreateInstance(t));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (Component c in go.components)
                {
                    if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                    c.destroyed = true;
                }
                objects.Remove(go);
                behaviours.RemoveAll(b => b.gameObject == go);
            }
            else if (obj is Component c)
            {
                // A Transform is left in place with no message. Unity also refuses to destroy one,
                // but it logs an error.
                if (c is Transform) return;
                c.gameObject.components.Remove(c);
                if (c is Behaviour b)
                {
                    if (b.awoken) Call(b, "OnDestroy");
                    behaviours.Remove(b);
                }
            }
            obj.destroyed = true;
        }

        internal static SceneData QueueLoad(string name, LoadSceneMode mode)
        {
            if (!buildScenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' is not in the build settings.");
                return null;
            }
            SceneData scene = new SceneData { name = name, buildIndex = buildScenes[name].index };
            loading.Add((scene, mode));
            return scene;
        }

        internal static string SceneName(int buildIndex) =>
            buildScenes.FirstOrDefault(s => s.Value.index == buildIndex).Key ?? "#" + buildIndex;

        internal static void Unload(SceneData scene)
        {
            foreach (GameObject o in objects.Where(o => o.sceneData == scene && o.transform.parent is null).ToList()) DestroyNow(o);
            scene.loaded = false;
            scenes.Remove(scene);
            if (activeScene == scene) activeScene = scenes.FirstOrDefault() ?? new SceneData { name = "", buildIndex = -1, loaded = true };
        }

        private static void LoadQueuedScenes()
        {
            while (loading.Count > 0)
            {
                (SceneData scene, LoadSceneMode mode) = loading[0];
                loading.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    // Every scene is unloaded with all its objects. Unity keeps objects marked
                    // with DontDestroyOnLoad.
                    foreach (SceneData other in scenes.ToList()) Unload(other);
                    activeScene = scene;
                }
                scenes.Add(scene);
                fillingScene = scene;
                try
                {
                    buildScenes[scene.name].fill();
                }
                finally
                {
                    fillingScene = null;
                }
                scene.loaded = true;
                SceneManager.RaiseSceneLoaded(new Scene(scene), mode);
            }
        }

        internal static GameObject[] Roots(SceneData scene) =>
            objects.Where(o => o.sceneData == scene && scene != null && o.transform.parent is null).ToArray();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Application
    {
        internal static string dataFolder = Path.Combine(Path.GetTempPath(), "unity-stand-in");

        public static int targetFrameRate = -1;

        /// <summary>
        /// Names a folder under the system temp path unless SetPersistentDataPath changes it.
        /// Unity's is a per-application folder chosen by the platform.
        /// </summary>
        public static string persistentDataPath => dataFolder;

        public static void Quit()
        {
            // Only raises the flag, and frames still run afterwards. A Unity player closes
            // instead, and the Editor ignores the call.
            Engine.quit = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string line = message?.ToString() ?? "Null";
            Engine.log.Add(line);
            Console.WriteLine(line);
        }

        public static void LogError(object message)
        {
            // Goes through Log as a plain line starting with "Error: ", so Engine.log holds errors
            // and messages alike. Unity logs an error as its own log type.
            Log("Error: " + message);
        }
    }
}
