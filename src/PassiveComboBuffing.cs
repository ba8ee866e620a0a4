/*
 * When a buff action starts, queues one extra buff 0.4 seconds after the last queued entry and
 * lengthens the action by 0.4 seconds. For a group, the recipient is a random living monster that
 * still lacks at least one buff type. For a single target, that target is used. The buff is drawn
 * at random from the types the recipient neither has nor already has queued.
 */
using UnityEngine;

public class PassiveComboBuffing : PassiveSkill
{
    public override void OnActionBuffStarted(ActionBuff action)
    {
        Monster randomBuffableMonster = null;

        if (action.Action.Target is Monster)
        {
            randomBuffableMonster = (Monster)action.Action.Target;
        }
        else
        {
            MonsterList monsterTargets = (MonsterList)action.Action.Target;

            // Keeping the highest of fresh random draws picks uniformly among eligible monsters,
            // and the starting value of -1 ensures the first eligible monster is taken.
            float maxRandom = -1;

            foreach (Monster monster in monsterTargets.Monsters)
            {
                if (monster.IsDead() || !CanApplyNewBuffs(monster, action))
                    continue;

                float random = Random.Range(0f, 1f);
                if (random > maxRandom)
                {
                    randomBuffableMonster = monster;
                    maxRandom = random;
                }
            }
        }

        if (randomBuffableMonster != null)
        {
            // Might is the fallback when every type is already present, which can happen only for
            // a single target because that branch skips CanApplyNewBuffs.
            BuffManager.BuffType randomBuff = BuffManager.BuffType.Might;
            float curMaxRandom = -1;
            for (int i = 0; i < BuffManager.BuffTypeCount; i++)
            {
                if (!MonsterHasBuff((BuffManager.BuffType)i, randomBuffableMonster, action))
                {
                    float random = Random.Range(0f, 1f);
                    if (random > curMaxRandom)
                    {
                        randomBuff = (BuffManager.BuffType)i;
                        curMaxRandom = random;
                    }
                }
            }

            // Times the new entry from the last queue entry, so the queue must hold at least one
            // entry.
            action.AddToQueue(randomBuffableMonster, action.Queue[action.Queue.Count-1].timer + 0.4f, randomBuff);
            action.Action.Duration += 0.4f;
        }
    }

    protected bool CanApplyNewBuffs(Monster monster, ActionBuff actionBuff)
    {
        for (int i = 0; i < BuffManager.BuffTypeCount; i++)
        {
            if (!MonsterHasBuff((BuffManager.BuffType)i, monster, actionBuff))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Counts buffs already active as well as those pending in this action's queue, so a type is
    /// never queued twice for one monster.
    /// </summary>
    protected bool MonsterHasBuff(BuffManager.BuffType buffType, Monster monster, ActionBuff actionBuff)
    {
        if (monster.BuffManager.HasBuff(buffType))
        {
            return true;
        }

        for (int i = 0; i < actionBuff.Queue.Count; i++)
        {
            if (actionBuff.Queue[i].target == monster)
                if (actionBuff.Queue[i].buffType == buffType)
                    return true;
        }

        return false;
    }
}
