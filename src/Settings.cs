using UnityEngine;

/// <summary>
/// Stored options of the settings menu: volumes, three toggles and the language index.
/// </summary>
[System.Serializable]
public class Settings
{
    public float music;
    public float sfx;
    public bool a;
    public bool b;
    public bool c;
    public int language;
}
