/// <summary>
/// Stat kinds shown by the HUD bars.
/// </summary>
public class EnumScript
{
    public enum StatType
    {
        health,
        xp
    }
}
