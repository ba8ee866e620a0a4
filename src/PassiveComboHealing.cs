/*
 * When a heal action starts, adds one heal of the caster's magic × HealMagicScale, 0.5 seconds
 * after the last queued heal. Outside previews it also lengthens the action by 0.5 seconds.
 */
using UnityEngine;

public class PassiveComboHealing : PassiveSkill
{
    public float HealMagicScale = 1f;

    public override void OnActionHealStarted(ActionHeal action)
    {
        Monster healTarget;
        if (action.Action.Target is Monster)
            healTarget = (Monster) action.Action.Target;
        else
        {
            MonsterList monsterTargets = (MonsterList) action.Action.Target;

            // Re-rolls until it finds a living monster, so the loop only ends if the list holds at
            // least one.
            do
            {
                healTarget = monsterTargets.Monsters[Random.Range(0, monsterTargets.Monsters.Count)];
            } while (healTarget.IsDead());
        }

        action.AddHealToQueue(healTarget, action.Action.Caster.CurrentStats.magic*HealMagicScale,
            action.HealQueue[action.HealQueue.Count - 1].healTime + 0.5f);

        if (!IsPreview(action.Action))
            action.Action.Duration += 0.5f;
    }
    
}
