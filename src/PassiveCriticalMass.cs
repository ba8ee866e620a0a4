using System;
using UnityEngine;

public class PassiveCriticalMass : PassiveSkill
{
    public float Chance = 0.5f;

    public override void OnActionDamageHit(ActionDamage action, Monster target, ref float damage, bool isCritical)
    {
        // A critical hit has a Chance probability of giving the caster a random buff. The buff
        // hooks are then run on the caster, which got the buff.
        if (isCritical && UnityEngine.Random.Range(0f, 1f) < Chance)
        {
            BuffManager.BuffType buffType = action.Action.Caster.BuffManager.AddRandomBuff();
            action.Action.Caster.SkillManager.OnApplyBuff(action.Action.Caster, buffType);
        }
    }
}
