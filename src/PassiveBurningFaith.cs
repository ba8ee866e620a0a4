/*
 * When burn damage triggers and this monster is alive, shields each living associated monster for
 * this monster's MaxHealth × Shield, rounded: 400 health gives 40.
 */
using UnityEngine;

public class PassiveBurningFaith : PassiveSkill
{
    public float Shield = 0.1f;

    public override void OnTriggerBurnDamage(Monster monster, Monster enemy, int damage)
    {
        if (monster.IsDead())
            return;

        foreach (Monster targetMonster in CombatController.Instance.GetAssociatedMonsters(monster))
        {
            if (targetMonster.IsDead())
                continue;

            targetMonster.AddShield(monster, Mathf.RoundToInt(monster.MaxHealth * Shield));
        }
    }
}
