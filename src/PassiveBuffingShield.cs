/*
 * On each buff applied, shields the target for the initiator's MaxHealth × ShieldAmount, rounded.
 */
using UnityEngine;

public class PassiveBuffingShield : PassiveSkill
{
    public float ShieldAmount = 0.1f;

    public override void OnApplyBuff(Monster initiator, Monster target, BuffManager.BuffType buffType)
    {
        int shieldAmount = Mathf.RoundToInt(initiator.MaxHealth * ShieldAmount);
        target.AddShield(initiator, shieldAmount);
    }
}
