/*
 * Adds stackCountIncrease stacks when the matching debuff type is applied; SkillManager adds this
 * to a base of one.
 */
using UnityEngine;

public class PassiveIncreaseDebuffStacks : PassiveSkill
{
	public BuffManager.DebuffType Debuff;
	public int stackCountIncrease = 2;

	public override int GetDebuffStackCountIncrease(BuffManager.DebuffType type)
	{
		if (type == Debuff)
			return stackCountIncrease;
		return 0;
	}
}
