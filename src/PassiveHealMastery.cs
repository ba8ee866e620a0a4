/// <summary>
/// Multiplies healMultiplicator by 1 + IncreaseAmount during stat calculation, a factor of 1.25 at
/// 0.25.
/// </summary>
public class PassiveHealMastery : PassiveSkill
{
    public float IncreaseAmount = 0.25f;

    public override void OnCalculateStats(Monster monster)
    {
        MonsterStats stats = monster.CurrentStats;
        stats.healMultiplicator *= 1f + IncreaseAmount;
        monster.CurrentStats = stats;
    }
}
