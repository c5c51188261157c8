/*
 * Two fixed AudioSource profiles used by the sound player: Default for most clips and Step for
 * footsteps. Step differs only in a much lower volume and a spatial blend leaning toward 3D, where
 * 0 is fully 2D and 1 fully 3D.
 */
using UnityEngine;
public class SoundSettings: MonoBehaviour
{
    public struct Default
    {
        /// <summary>
        /// AudioSource priority runs from 0, the most important, to 256; 128 is Unity's default.
        /// </summary>
        public static readonly int priority = 128;
        public static readonly float volume = 1.0f;
        public static readonly float pitch = 1.0f;
        public static readonly float stereoPan = 0f;
        public static readonly float spatialBlend = 0f;
        public static readonly float reverbZoneMix = 1.0f;

    }

    public struct Step
    {
        public static readonly int priority = 128;
        public static readonly float volume = 0.15f;
        public static readonly float pitch = 1.0f;
        public static readonly float stereoPan = 0f;
        public static readonly float spatialBlend = 0.719f;
        public static readonly float reverbZoneMix = 1.0f;
    }
}
