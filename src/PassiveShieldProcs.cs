/*
 * Each real damage hit shields the caster. With the single proc type, Mana, the amount is Shield ×
 * the caster's max mana, rounded: 0.5 of 80 gives 40. Preview hits return before any shield is
 * computed.
 */
using UnityEngine;

public class PassiveShieldProcs : PassiveSkill
{
	public enum ShieldProcType
	{
		Mana
	}
	public ShieldProcType ProcType;
	public float Shield = 0.5f;

	public override void OnActionDamageHit(ActionDamage action, Monster target, ref float damage, bool isCritical)
	{
		if (IsPreview(action.Action))
			return;
		
		int shield = 0;
		switch (ProcType)
		{
		case ShieldProcType.Mana: shield = Mathf.RoundToInt(action.Action.Caster.MaxMana * Shield); break;
		}

		action.Action.Caster.AddShield(action.Action.Caster, shield);
	}
}
