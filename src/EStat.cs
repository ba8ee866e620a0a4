/// <summary>
/// Stats a monster has and items such as food can raise.
/// </summary>
public enum EStat
{
    Attack,
    Magic,
    Defense,
    Health,
    Mana,
    ManaRegen,
    CritChance,
    CritDamage
}
