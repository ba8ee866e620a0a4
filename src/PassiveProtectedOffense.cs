/*
 * While a team monster has a positive shield, multiplies its damage multiplier by 1 + DamageBonus;
 * shieldless monsters are untouched.
 */
using UnityEngine;

public class PassiveProtectedOffense : PassiveSkill
{
	public float DamageBonus = 0.1f;

	public override void OnCalculateTeamMonsterStats (Monster monster)
	{
		if (monster.Shield <= 0)
			return;

		var stats = monster.CurrentStats;
		stats.damageMultiplicator *= 1.0f+DamageBonus;
		monster.CurrentStats = stats;
	}
}
