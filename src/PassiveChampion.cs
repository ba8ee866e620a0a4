/// <summary>
/// Turns a monster into a stronger variant. It multiplies damage, health, mana and mana
/// regeneration, halves the poison multiplier, raises experience ×5 and gold ×15, and adds
/// DifficultyBonus to the difficulty rating. GetTooltip returns fixed text.
/// </summary>
public class PassiveChampion : PassiveSkill
{
    public float HealthMultiplier = 3;
    public int ActionCount = 2;
    public float DamageMultiplier = 1.5f;
    public float ManaMultiplier = 2;
    public float DifficultyBonus = 4000;
    public int EncounterLevel = 1;

    public override void OnCalculateStats(Monster monster)
    {
        MonsterStats stats = monster.CurrentStats;
        stats.damageMultiplicator *= DamageMultiplier;
        stats.healthMulti *= this.HealthMultiplier;
        // Assigned rather than multiplied, so this replaces any earlier action count.
        stats.actionCount = this.ActionCount;
        stats.manaRegenerationMulti *= this.ManaMultiplier;
        stats.manaMulti *= this.ManaMultiplier;
        stats.poisonMultiplicator *= 0.5f;
        stats.ExpMultiplicator *= 5;
        stats.GoldMultiplicator *= 15;
        stats.DifficultyRatingBonus += this.DifficultyBonus;
        monster.CurrentStats = stats;
    }

    public override string GetTooltip(Monster monster)
    {
        return "Increased Health, Attack & Mana Regeneration. \n Can act multiple times per turn. Poison damage halfed.";
    }
}
