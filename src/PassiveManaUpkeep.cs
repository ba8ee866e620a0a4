/*
 * Multiplies each team monster's mana regeneration multiplier by 1 + RegenerationValue, so the
 * default gives 5% more.
 */
using UnityEngine;

public class PassiveManaUpkeep : PassiveSkill
{
	public float RegenerationValue = 0.05f;

	public override void OnCalculateTeamMonsterStats (Monster monster)
	{
		var stats = monster.CurrentStats;
		stats.manaRegenerationMulti *= (1.0f+RegenerationValue);
		monster.CurrentStats = stats;
	}
}
