/// <summary>
/// Scales damageMultiplicator by 1 + BuffCount × DamageBonus, so three active buffs at 0.05 give
/// ×1.15.
/// </summary>
public class PassiveHeroism : PassiveSkill
{
    public float DamageBonus = 0.05f;

    public override void OnCalculateStats(Monster monster)
    {
        MonsterStats stats = monster.CurrentStats;
        stats.damageMultiplicator *= 1f + monster.BuffManager.BuffCount*DamageBonus;
        monster.CurrentStats = stats;
    }
}
