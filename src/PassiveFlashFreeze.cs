/*
 * When a Chill debuff comes from a damage action, queues another hit of DamageValue on that target
 * 0.5 seconds after its last hit. Outside previews the action is extended so the time after the
 * final hit is kept.
 */
using UnityEngine;

public class PassiveFlashFreeze : PassiveSkill
{
    public float DamageValue = 0.5f;

    public override void OnApplyDebuffToEnemy(BaseAction action, Monster target, BuffManager.DebuffType debuffType)
    {
        if (debuffType == BuffManager.DebuffType.Chill)
        {
            ActionDamage actionDamage = action.GetComponent<ActionDamage>();
            if (actionDamage != null)
            {
                // Measured before the new hit is added. With Duration 2 and a last hit at 1.5, a
                // target whose last hit is at 1.3 gets a new hit at 1.8, and Duration becomes
                // max(2, 2.3) = 2.3.
                float bonusDuration = action.Duration - actionDamage.DamageQueue[actionDamage.DamageQueue.Count - 1].hitTime;

                ActionDamage.DamageQueueItem queueItem = actionDamage.GetLastDamageQueueItemForMonster(target);

                actionDamage.AddDamageToQueue(target, DamageValue, queueItem.hitTime + 0.5f);

                if (!IsPreview(action))
                    action.Duration = Mathf.Max(action.Duration, queueItem.hitTime + 0.5f + bonusDuration);
            }
        }
    }
}
