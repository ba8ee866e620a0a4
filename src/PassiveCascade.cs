/*
 * Scales each hit by 1 + CurrentHit × DamageBonus: when CurrentHit is 2, with 0.1, the hit deals
 * 120%.
 */
using System.Runtime.Serialization.Formatters;
using UnityEngine;

public class PassiveCascade : PassiveSkill
{
    public float DamageBonus = 0.1f;

    public override void OnActionDamageHit(ActionDamage action, Monster target, ref float damage, bool isCritical)
    {
        damage = damage * (1f + action.CurrentHit*DamageBonus);
    }
}
