/*
 * After multiplication, adds health × IncreaseValue, rounded, to defense: 300 health at 0.2 adds
 * 60.
 */
using UnityEngine;

public class PassiveHarden : PassiveSkill
{
    public float IncreaseValue = 0.2f;

    public override void OnCalculateStatsPostMultiplication(Monster monster)
    {
        MonsterStats stats = monster.CurrentStats;
        stats.defense += Mathf.RoundToInt(stats.health * IncreaseValue);
        monster.CurrentStats = stats;
    }
}
