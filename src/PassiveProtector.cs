/*
 * Multiplies each team monster's damageReduction value by 1 − damageReduction, so 1.0 becomes 0.85
 * with the default.
 */
using UnityEngine;

public class PassiveProtector : PassiveSkill
{
	public float damageReduction = 0.15f;

	public override void OnCalculateTeamMonsterStats (Monster monster)
	{
		var stats = monster.CurrentStats;
		stats.damageReduction *= 1.0f-damageReduction;
		monster.CurrentStats = stats;
	}
}
