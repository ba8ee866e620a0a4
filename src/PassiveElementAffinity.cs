/*
 * Multiplies hits whose element matches Element by 1 + DamageBonus: 100 damage becomes 115 at
 * 0.15.
 */
using UnityEngine;

public class PassiveElementAffinity : PassiveSkill
{
    public EElement Element;
    public float DamageBonus = 0.15f;

    public override void OnActionDamageHit(ActionDamage action, Monster target, ref float damage, bool isCritical)
    {
        if (Element == action.Element)
        {
            damage = damage * (1f + DamageBonus);
        }
    }
}
