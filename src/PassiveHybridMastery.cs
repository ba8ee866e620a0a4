/*
 * After multiplication, adds rounded fractions of magic to attack and of attack to magic: with 60
 * magic at 0.15, attack gains 9.
 */
using UnityEngine;

internal class PassiveHybridMastery : PassiveSkill
{
    public float increaseValue = 0.15f;

    public override void OnCalculateStatsPostMultiplication(Monster monster)
    {
        MonsterStats stats = monster.CurrentStats;
        stats.attack += Mathf.RoundToInt(stats.magic * increaseValue);
        stats.magic += Mathf.RoundToInt(monster.CurrentStats.attack * increaseValue);
        monster.CurrentStats = stats;
    }
}
