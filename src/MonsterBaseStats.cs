using System;

/// <summary>
/// A monster's base stat ratings. A struct, so a calculated copy can be changed without touching the prefab's values.
/// </summary>
[Serializable]
public struct MonsterBaseStats
{
    public int health;
    public int mana;
    public int attack;
    public int defense;
    public int magic;
}
