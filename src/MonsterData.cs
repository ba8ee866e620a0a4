using System;
using System.Collections.Generic;

/// <summary>
/// What the player has learned about a monster kind: whether one was hatched and which items it dropped.
/// </summary>
[Serializable]
public struct MonsterData
{
    public int MonsterId;
    public bool Hatched;
    public List<BaseItem> ReceivedItems;
}
