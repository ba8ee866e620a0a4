using System;

/// <summary>
/// A learned passive in save data: its ID and which occurrence of that ID in the skill trees it is.
/// </summary>
[Serializable]
public struct PassiveSkillEntry
{
    public int SkillId;
    public int OccurenceNr;
}
