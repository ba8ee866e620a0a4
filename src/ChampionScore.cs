using System;

/// <summary>
/// The best score reached against a defeated champion, by the champion's referenceable ID.
/// </summary>
[Serializable]
public struct ChampionScore
{
    public int ChampionId;
    public int Score;
}
