/*
 * Applies only during combat. While the monster is the acting monster and its current action has
 * an ActionDamage with at most three hit timings, critChance is added to its crit chance. In every
 * other case its stats are left as they are.
 */
using UnityEngine;

public class PassivePrecision : PassiveSkill
{
	public float critChance = 0.1f;
	
	public override void OnCalculateStats(Monster monster)
	{
		if (!GameController.Instance.GameState.State.IsState(GameStateManager.GameStates.Combat))
			return;
		
		if (CombatController.Instance.CurrentMonster == monster && monster.CurrentAction != null)
		{
			var action = monster.CurrentAction.GetComponent<ActionDamage>();
			if (action != null && action.HitTimings.Count <= 3)
			{
				var stats = monster.CurrentStats;
				stats.critChance += critChance;
				monster.CurrentStats = stats;
			}
		}
	}
}
