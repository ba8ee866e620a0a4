/*
 * Each real debuff applied to an enemy shields the caster for Percent of its defense, rounded: 30
 * defense gives 15.
 */
using UnityEngine;

public class PassiveSaboteursShield : PassiveSkill
{
	public float Percent = 0.5f;
	
	public override void OnApplyDebuffToEnemy(BaseAction action, Monster target, BuffManager.DebuffType debuffType)
	{
		if (!IsPreview(action))
		{
			int amount = Mathf.RoundToInt(action.Caster.GetStat(EStat.Defense) * Percent);
			action.Caster.AddShield(action.Caster, amount);
		}
	}
}
