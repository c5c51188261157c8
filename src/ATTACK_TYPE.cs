/// <summary>
/// Which attack trigger the animation controllers set.
/// </summary>
public enum ATTACK_TYPE
{
    NORMAL,
    MEDIUM,
    SPECIAL
}
