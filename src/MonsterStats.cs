/// <summary>
/// Holds a monster's flat stats, per-stat multipliers and other combat modifiers. It gives generic
/// access by EStat to the eight stats that have both a value and a multiplier. For any other EStat,
/// reads return 0 and writes are ignored. A default-constructed struct has every multiplier at 0,
/// not 1.
/// </summary>
public struct MonsterStats
{
    public int attack;
    public int magic;
    public int defense;
    public int health;
    public int mana;
    /// <summary>
    /// Crit chance and crit damage are kept as floats, unlike the other base stats.
    /// </summary>
    public float critChance;
    public float critDamage;
    public int manaRegeneration;
    public float attackMulti;
    public float magicMulti;
    public float defenseMulti;
    public float healthMulti;
    public float manaMulti;
    public float critChanceMulti;
    public float critDamageMulti;
    public float manaRegenerationMulti;
    /// <summary>
    /// These modifiers have no EStat accessor and can only be reached through their fields.
    /// </summary>
    public float damageMultiplicator;
    public float damageReduction;
    public float healMultiplicator;
    /// <summary>
    /// MonsterAIManager.StartTurn makes this many action picks for the monster each turn.
    /// </summary>
    public int actionCount;
    public float poisonMultiplicator;
    public float ExpMultiplicator;
    public float GoldMultiplicator;
    public float DifficultyRatingBonus;

    /// <summary>
    /// Integer stats are widened to float on return.
    /// </summary>
    public float GetStat(EStat stat)
    {
        switch (stat)
        {
            case EStat.Attack:
                return attack;
            case EStat.Magic:
                return magic;
            case EStat.Defense:
                return defense;
            case EStat.Health:
                return health;
            case EStat.Mana:
                return mana;
            case EStat.CritChance:
                return critChance;
            case EStat.CritDamage:
                return critDamage;
            case EStat.ManaRegen:
                return manaRegeneration;
            default:
                // A caller that multiplies by GetMultiplicator for an unlisted stat gets 0, not an
                // unchanged value.
                return 0f;
        }
    }

    public float GetMultiplicator(EStat stat)
    {
        switch (stat)
        {
            case EStat.Attack:
                return attackMulti;
            case EStat.Magic:
                return magicMulti;
            case EStat.Defense:
                return defenseMulti;
            case EStat.Health:
                return healthMulti;
            case EStat.Mana:
                return manaMulti;
            case EStat.CritChance:
                return critChanceMulti;
            case EStat.CritDamage:
                return critDamageMulti;
            case EStat.ManaRegen:
                return manaRegenerationMulti;
            default:
                return 0f;
        }
    }

    public void SetStat(EStat stat, float value)
    {
        switch (stat)
        {
            case EStat.Attack:
                // The int cast truncates toward zero, so 12.9 is stored as 12 and -1.5 as -1.
                attack = (int)value;
                break;
            case EStat.Magic:
                magic = (int)value;
                break;
            case EStat.Defense:
                defense = (int)value;
                break;
            case EStat.Health:
                health = (int)value;
                break;
            case EStat.Mana:
                mana = (int)value;
                break;
            case EStat.CritChance:
                // Crit values are stored without rounding.
                critChance = value;
                break;
            case EStat.CritDamage:
                critDamage = value;
                break;
            case EStat.ManaRegen:
                manaRegeneration = (int)value;
                break;
        }
    }

    /// <summary>
    /// Multipliers are stored as given, with no rounding or clamping.
    /// </summary>
    public void SetMultiplicator(EStat stat, float value)
    {
        switch (stat)
        {
            case EStat.Attack:
                attackMulti = value;
                break;
            case EStat.Magic:
                magicMulti = value;
                break;
            case EStat.Defense:
                defenseMulti = value;
                break;
            case EStat.Health:
                healthMulti = value;
                break;
            case EStat.Mana:
                manaMulti = value;
                break;
            case EStat.CritChance:
                critChanceMulti = value;
                break;
            case EStat.CritDamage:
                critDamageMulti = value;
                break;
            case EStat.ManaRegen:
                manaRegenerationMulti = value;
                break;
        }
    }
}
