/*
 * After stat multiplication, adds MaxHealth × IncreaseValue, rounded, to both attack and magic:
 * 500 health at 0.03 adds 15 to each.
 */
using UnityEngine;

public class PassiveAthletic : PassiveSkill
{
    public float IncreaseValue = 0.03f;

    public override void OnCalculateStatsPostMultiplication(Monster monster)
    {
        MonsterStats stats = monster.CurrentStats;
        stats.attack += Mathf.RoundToInt(monster.MaxHealth * IncreaseValue);
        stats.magic += Mathf.RoundToInt(monster.MaxHealth * IncreaseValue);
        monster.CurrentStats = stats;
    }
}
