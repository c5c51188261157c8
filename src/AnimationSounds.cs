/*
 * Plays one-shot sounds for a character and picks each clip from the object's tag. Clips are
 * loaded from Resources by the paths in AssetPaths.SoundPaths. Each playing method first resets
 * the shared AudioSource to the step profile or the default profile from SoundSettings, and only
 * then plays. Because of that, volume or spatial settings from one sound never leak into the next.
 * Awake caches the tag and AudioSource, and it runs before Start and before any of the playing
 * methods can use them.
 */
using UnityEngine;
using static AssetPaths;
using static SoundSettings;

public class AnimationSounds : MonoBehaviour
{
    private AudioSource audioSource;
    private readonly string STEP = "step";
    private string characterName;

    void Start()
    {    

    }

    private void Awake()
    {
        // The tag is used as the character name matched against "Volta", "Terbis", "Igneos" and
        // "Kadal" in the switches below.
        characterName = this.gameObject.tag;
        audioSource = gameObject.GetComponent<AudioSource>();
    }
    private void Attack()
    {
        // Any argument other than STEP, including this empty one, selects the Default profile.
        SetupAudioSource("");
        AudioClip clip = GetAttackClip(this.characterName);
        this.audioSource.PlayOneShot(clip);
    }

    private void Step()
    {
        AudioClip clip = GetClip(SoundPaths.STEP);

        SetupAudioSource(STEP);
        this.audioSource.PlayOneShot(clip);
    }

    private void Dying()
    {
        // Every branch loads a clip, applies the default profile and plays it; only the path
        // differs, and an unrecognised tag falls back to the Terbis clip.
        AudioClip clip;
        switch (this.characterName)
        {
            case "Volta":
                clip = GetClip(SoundPaths.VOLTA_DYING);
                SetupAudioSource("");
                this.audioSource.PlayOneShot(clip);
                break;
            case "Terbis":
                clip = GetClip(SoundPaths.TERBIS_DYING);
                SetupAudioSource("");
                this.audioSource.PlayOneShot(clip);
                break;
            case "Igneos":
                clip = GetClip(SoundPaths.IGNEOS_DYING);
                SetupAudioSource("");
                this.audioSource.PlayOneShot(clip);
                break;
            case "Kadal":
                clip = GetClip(SoundPaths.KADAL_DYING);
                SetupAudioSource("");
                this.audioSource.PlayOneShot(clip);
                break;
            default:
                clip = GetClip(SoundPaths.TERBIS_DYING);
                SetupAudioSource("");
                this.audioSource.PlayOneShot(clip);
                break;
        }
    }

    private void SetupAudioSource(string soundSettings)
    {
        // Only an exact match with STEP picks the quieter, partly spatial step profile.
        if (soundSettings.Equals(STEP))
            _setupAudioSource(audioSource, SoundSettings.Step.priority, SoundSettings.Step.volume, SoundSettings.Step.pitch, SoundSettings.Step.stereoPan, SoundSettings.Step.spatialBlend, SoundSettings.Step.reverbZoneMix);
        else
            _setupAudioSource(audioSource, Default.priority, Default.volume, Default.pitch, Default.stereoPan, Default.spatialBlend, Default.reverbZoneMix);
    }

    private void _setupAudioSource(AudioSource audioSource, int priority, float volume, float pitch, float stereoPan, float spatialBlend, float reverbZoneMix)
    {
        audioSource.priority = priority;
        audioSource.volume = volume;
        audioSource.pitch = pitch;
        audioSource.panStereo = stereoPan;
        audioSource.spatialBlend = spatialBlend;
        audioSource.reverbZoneMix = reverbZoneMix;
    }

    private AudioClip GetAttackClip(string characterName)
    {
        // An unrecognised tag gets the same electric ball clip as Volta.
        switch (characterName)
        {
            case "Volta":
                return GetClip(SoundPaths.ELECTRIC_BALL_SHOOTING);
            case "Terbis":
                return GetClip(SoundPaths.ROCK_BALL);
            case "Igneos":
                return GetClip(SoundPaths.FIRE_BALL);
            case "Kadal":
                return GetClip(SoundPaths.WATER_BALL);
            default:
                return GetClip(SoundPaths.ELECTRIC_BALL_SHOOTING);
        }
    }

    private AudioClip GetClip(string path)
    {
        // Resources.Load returns null when nothing exists at the path, and the as cast also yields
        // null when the asset is not an AudioClip.
        return Resources.Load(path) as AudioClip;
    }

}
