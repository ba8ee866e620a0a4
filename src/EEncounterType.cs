/// <summary>
/// The kinds of encounter a battle can start from.
/// </summary>
public enum EEncounterType
{
    Normal,
    Champion,
    ChampionChallenge,
    InfinityArena,
    GuaranteedEggDrop
}
