/*
 * Heals the caster on each real damage hit: 200 damage × 0.05 × heal multiplier 1.0 heals 10.
 */
using UnityEngine;

public class PassiveLifesteal : PassiveSkill
{
	public float LifestealPercent = 0.05f;
	public override void OnActionDamageHit(ActionDamage action, Monster target, ref float damage, bool isCritical)
	{
		if (!IsPreview(action.Action))
			action.Action.Caster.Heal(Mathf.RoundToInt(damage * LifestealPercent * action.Action.Caster.CurrentStats.healMultiplicator), false);
	}
}
