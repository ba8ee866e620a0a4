/// <summary>
/// The elements a skill or monster can have, Neutral first.
/// </summary>
public enum EElement
{
    Neutral,
    Fire,
    Water,
    Earth,
    Wind
}
