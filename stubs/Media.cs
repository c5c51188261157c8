// Stand-in for the Unity engine's audio mixer (UnityEngine.Audio), video player (UnityEngine.Video)
// and visual effect (UnityEngine.VFX): each keeps what is set on it; the video "plays" for the length
// that its scene gives, in game time, then raises loopPointReached. Plain own code.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        /// <summary>Seconds of play, given by the scene.</summary>
        public double length;

        private double time;
        private bool ended;

        private void Update()
        {
            time += Time.deltaTime;
            if (ended || time < length) return;
            ended = true;
            loopPointReached?.Invoke(this);
        }
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        private readonly Dictionary<string, Mesh> meshes = new Dictionary<string, Mesh>();

        public void SetMesh(string name, Mesh mesh) => meshes[name] = mesh;

        public Mesh GetMesh(string name) => meshes.GetValueOrDefault(name);
    }
}
