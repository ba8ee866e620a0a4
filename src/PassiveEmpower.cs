/// <summary>
/// Multiplies damageMultiplicator by EmpowerValue for each monster passed to
/// OnCalculateTeamMonsterStats, giving 10% more with 1.1.
/// </summary>
public class PassiveEmpower : PassiveSkill
{
    public float EmpowerValue = 1.1f;

    public override void OnCalculateTeamMonsterStats(Monster monster)
    {
        MonsterStats stats = monster.CurrentStats;
        stats.damageMultiplicator *= this.EmpowerValue;
        monster.CurrentStats = stats;
    }
}
