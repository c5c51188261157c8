// Stand-in for the Unity engine's assets and the state its components keep: Resources, Sprite,
// Texture2D, AudioClip, AudioSource, Animator, Mesh, SkinnedMeshRenderer, Terrain, TerrainData and
// JsonUtility. Nothing is drawn or played; each keeps the values set on it. Plain own code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// A file under the game's Resources folder, path without extension: .png gives a Sprite (a
        /// Texture2D when asked for one), .wav an AudioClip; null when there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        private static Object Load(string path, Type type)
        {
            string key = path + "|" + type.Name;
            if (loaded.TryGetValue(key, out Object asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".png")) asset = type == typeof(Sprite) ? new Sprite() : new Texture2D();
            else if (File.Exists(file + ".wav")) asset = new AudioClip();
            else return null;
            asset.name = Path.GetFileName(path);
            return loaded[key] = asset;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public int priority = 128;
        public float volume = 1;
        public float pitch = 1;
        public float panStereo;
        public float spatialBlend;
        public float reverbZoneMix = 1;

        /// <summary>Every clip given to PlayOneShot, in order.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Nothing is played, and isPlaying then stays true for good, unlike Unity, where it
            // turns false when the clip ends.
            isPlaying = true;
        }

        public void PlayOneShot(AudioClip clip)
        {
            // No sound is made; the clip is only added to oneShots, a list that Unity's
            // AudioSource does not have.
            oneShots.Add(clip);
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> integers = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

        /// <summary>FNV-1a of the name: the same id in every run.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        public void SetFloat(int id, float value) => floats[id] = value;
        public void SetInteger(int id, int value) => integers[id] = value;
        public void SetBool(int id, bool value) => bools[id] = value;
        /// <summary>
        /// The trigger stays set until ResetTrigger, because this stub has no state machine; in
        /// Unity, a transition that uses the trigger clears it.
        /// </summary>
        public void SetTrigger(int id) => bools[id] = true;
        public void ResetTrigger(int id) => bools[id] = false;
        public float GetFloat(int id) => floats.GetValueOrDefault(id);
        public int GetInteger(int id) => integers.GetValueOrDefault(id);

        /// <summary>A bool, or whether a trigger is set.</summary>
        public bool GetBool(int id) => bools.GetValueOrDefault(id);
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public class SkinnedMeshRenderer : Component
    {
        public Mesh sharedMesh;

        public void BakeMesh(Mesh mesh)
        {
            // Copies the shared mesh's vertices as they are, with no skinning, unlike Unity, which
            // bakes the current pose.
            mesh.vertices = (Vector3[])sharedMesh.vertices.Clone();
        }
    }

    public class Terrain : Component
    {
        public TerrainData terrainData;
    }

    public class TerrainData : Object
    {
        private float[,] heights = new float[0, 0];
        private int resolution;

        public Vector3 size;

        public int heightmapResolution
        {
            get => resolution;
            set
            {
                // Any value is taken as it is, unlike Unity, which rounds the resolution to a
                // power of two plus one.
                resolution = value;
                heights = new float[value, value];
            }
        }

        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int i = 0; i < values.GetLength(0); i++)
                for (int j = 0; j < values.GetLength(1); j++)
                    heights[yBase + i, xBase + j] = values[i, j];
        }

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            float[,] values = new float[height, width];
            for (int i = 0; i < height; i++)
                for (int j = 0; j < width; j++)
                    values[i, j] = heights[yBase + i, xBase + j];
            return values;
        }
    }

    /// <summary>
    /// Public and [SerializeField] fields to and from JSON; objects are made without running a
    /// constructor. System.Text.Json does the writing and reading.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UseFields } }
        };

        private static void UseFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(info.Type);
            info.Properties.Clear();
            foreach (FieldInfo field in info.Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                property.Get = field.GetValue;
                property.Set = field.SetValue;
                info.Properties.Add(property);
            }
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
