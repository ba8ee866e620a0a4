/*
 * When a damage action starts, queues an extra hit of DamageValue 0.5 seconds after the last
 * queued hit, aimed at the single target or the group member with the highest current health.
 * Outside previews it lengthens the action by 0.5 seconds.
 */
using UnityEngine;

public class PassiveComboMaster : PassiveSkill
{
    public float DamageValue = 0.25f;

    public override void OnActionDamageStarted(ActionDamage action)
    {
        Monster highestHealthMonster = null;

        if (action.Action.Target is Monster)
        {
            highestHealthMonster = (Monster) action.Action.Target;
        }
        else
        {
            MonsterList monsterTargets = (MonsterList) action.Action.Target;
            foreach (Monster monster in monsterTargets.Monsters)
            {
                // The strict comparison keeps the earliest of equally healthy monsters.
                if (highestHealthMonster == null || monster.CurrentHealth > highestHealthMonster.CurrentHealth)
                    highestHealthMonster = monster;
            }
        }

        action.AddDamageToQueue(highestHealthMonster, DamageValue, action.DamageQueue[action.DamageQueue.Count - 1].hitTime + 0.5f);

        if (!IsPreview(action.Action))
            action.Action.Duration += 0.5f;
    }
}
