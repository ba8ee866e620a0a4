/*
 * After multipliers, adds a rounded share of final mana to both attack and magic: 52 mana × 0.2 =
 * 10.4 adds 10.
 */
using UnityEngine;

public class PassiveManaOverload : PassiveSkill
{
	public float IncreaseValue = 0.2f;
	public override void OnCalculateStatsPostMultiplication(Monster monster)
	{
		var stats = monster.CurrentStats;
		stats.attack += Mathf.RoundToInt(stats.mana * IncreaseValue);
		stats.magic += Mathf.RoundToInt(stats.mana * IncreaseValue);
		monster.CurrentStats = stats;
	}
}
