/*
 * On each damage hit outside previews, applies Debuff with probability Chance when the target can
 * take it. It then reports the debuff through the caster's OnApplyDebuffToEnemy, where passives
 * such as PassiveFlashFreeze react.
 */
using System;
using UnityEngine;

public class PassiveDebuffChance : PassiveSkill
{
    public BuffManager.DebuffType Debuff;
    public float Chance = 0.1f;

    public override void OnActionDamageHit(ActionDamage action, Monster target, ref float damage, bool isCritical)
    {
        if (IsPreview(action.Action))
            return;

        if (target.BuffManager.CanApplyDebuff(Debuff) && UnityEngine.Random.Range(0f, 1f) < Chance)
        {
            target.BuffManager.AddDebuff(Debuff);
            action.Action.Caster.SkillManager.OnApplyDebuffToEnemy(action.Action, target, Debuff);
        }
    }
}
