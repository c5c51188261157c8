// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject and the attributes that src/ uses. Plain own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }

    public enum Space
    {
        World,
        Self
    }

    public class Object
    {
        private static int nextId;
        private readonly int instanceId = ++nextId;
        internal bool destroyed;
        private string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public int GetInstanceID() => instanceId;

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => instanceId;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Instantiate(original, position, rotation, null);

        /// <summary>
        /// Clones the object with its children and its components' fields; given a component, returns
        /// the clone's matching component.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject clone = Cloner.Clone(source, parent, position, rotation);
            if (original is GameObject) return clone as T;
            int index = source.components.IndexOf(original as Component);
            return clone.components[index] as T;
        }

        /// <summary>Destroys at the end of the frame, or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!(obj is null)) Engine.pendingDestroys.Add((obj, t));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        private bool active = true;

        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            components = components ?? Type.EmptyTypes;
            Transform t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            sceneData = Engine.fillingScene ?? Engine.activeScene;
            Engine.objects.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform)) AddComponent(type);
            }
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public SceneManagement.Scene scene => new SceneManagement.Scene(sceneData);

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>In a loaded (or loading) scene, active, and not destroyed: such objects get calls.</summary>
        internal bool Live => !destroyed && sceneData != null && activeInHierarchy;

        public void SetActive(bool value)
        {
            active = value;
            // Sends Awake only. Unity also sends OnEnable here, and sends OnDisable when an object
            // is switched off.
            if (value) Engine.AwakePending(this);
        }

        internal void SetActiveSilently(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) == null) AddComponent(required.type);
            }
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            Component component = AddComponentSilently(type);
            Engine.InitSerializedFields(component);
            Engine.AwakePending(this);
            return component;
        }

        internal Component AddComponentSilently(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour behaviour) Engine.behaviours.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !(t is null); t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        /// <summary>
        /// Compares any string as is. Unity reports an error for a tag that is not defined in its
        /// tag list.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Calls the named method, private too, on every behaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Behaviour behaviour in components.OfType<Behaviour>().ToList())
            {
                // A missing method is passed over with no message. By default, Unity's SendMessage
                // logs an error when no behaviour has the method.
                Engine.Call(behaviour, methodName);
            }
        }

        /// <summary>Finds an active object by name, or by a path such as "a/b/c" ending at it.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject o in Engine.objects)
            {
                if (!o.Live || o.name != path[path.Length - 1]) continue;
                Transform t = o.transform;
                int i = path.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parent;
                    if (t is null || t.name != path[i]) break;
                }
                if (i < 0) return o;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: switching it sends no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield now; it goes on after each frame's Update.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Runs even when the owner's object is inactive, until the next frame drops it. Unity
            // refuses to start a coroutine there and logs an error. Nothing is returned, where
            // Unity gives a Coroutine handle.
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            if (coroutine.Step()) Engine.coroutines.Add(coroutine);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // No Awake or OnEnable is called on the new instance, unlike Unity.
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            Engine.InitSerializedFields(instance);
            return instance;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    internal sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal int frame = Engine.frameCount;

        /// <summary>Advances to the next yield; false when the routine has ended or thrown.</summary>
        internal bool Step()
        {
            try
            {
                if (!routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            // Every other yielded value waits one frame. Unity waits longer on some, such as an
            // AsyncOperation, which it waits on until done.
            wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            frame = Engine.frameCount;
            return true;
        }
    }

    /// <summary>Copies a GameObject tree with its components' fields, pointing references inside the tree at the copies.</summary>
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject source, Transform parent, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            SceneData scene = parent is null ? Engine.fillingScene ?? Engine.activeScene : parent.gameObject.sceneData;
            GameObject root = Copy(source, scene, map, pairs);
            root.name = source.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                // The walk stops before Behaviour, so enabled is not copied and a clone of a
                // disabled behaviour starts enabled, unlike Unity.
                for (Type type = from.GetType(); type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                {
                    // Copies every instance field, private and non-serialized ones too, and shares
                    // lists and plain objects with the source. Unity's Instantiate copies
                    // serialized fields only, giving each serialized list or class its own copy.
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(from);
                        if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                        field.SetValue(to, value);
                    }
                }
            }
            if (!(parent is null)) root.transform.SetParent(parent, false);
            root.transform.SetPositionAndRotation(position, rotation);
            Engine.AwakePending(root);
            return root;
        }

        private static GameObject Copy(GameObject source, SceneData scene, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            SceneData saved = Engine.fillingScene;
            Engine.fillingScene = scene;
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            Engine.fillingScene = saved;
            copy.sceneData = scene;
            copy.tag = source.tag;
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect) ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
            foreach (Component component in source.components.Skip(1))
            {
                Component c = copy.AddComponentSilently(component.GetType());
                map[component] = c;
                pairs.Add((component, c));
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                GameObject childCopy = Copy(child.gameObject, scene, map, pairs);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }
}
