/*
 * Grants shields to the caster, the single target or living list members in timed waves scaled by
 * the caster's defense, and builds the tooltip. Start computes one base amount, queues an item per
 * timing and target, then passes this modifier to the caster's skill manager with the public queue
 * filled. Update grants items one per frame in queue order, rounding each amount and passing the
 * caster along.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ActionShield : ActionModifier
{
    public struct ShieldQueueItem
    {
        public Monster target;
        public float shieldAmount;
        public float shieldTime;
    };
    public float ShieldAmount;
    public float ScaleDefense = 1f;

    public List<float> ShieldTimings;

    public List<ShieldQueueItem> ShieldQueue { get; protected set; }

    public int CurrentShield { get; protected set; }

    private float timer;

    // Use this for initialization
    void Start()
    {
        CombatController.Instance.ComboMeter.ComboType = ComboMessage.ComboType.Shield;
        ShieldQueue = new List<ShieldQueueItem>();
        float shieldAmount = CalculateBaseShieldValue(Action.Caster);

        for (int i = 0; i < ShieldTimings.Count; ++i)
        {
            // Self-targeted actions shield the caster whatever Target holds.
            if(Action.TargetType == ETargetType.Self)
            {
                AddShieldToQueue(Action.Caster, shieldAmount, ShieldTimings[i]);
            }
            else if (Action.Target is Monster)
            {
                AddShieldToQueue((Monster)Action.Target, shieldAmount, ShieldTimings[i]);
            }
            else // is MonsterList
            {
                MonsterList list = (MonsterList)Action.Target;
                for (int j = 0; j < list.Monsters.Count; ++j)
                {
                    Monster monster = list.Monsters[j];
                    if (!monster.IsDead())
                    {
                        // Members are spaced 0.2 s apart by list index, dead slots included.
                        AddShieldToQueue(monster, shieldAmount, ShieldTimings[i] + j * 0.2f);
                    }
                }
            }
        }
        Action.Caster.SkillManager.OnActionShieldStarted(this);
    }

    public void AddShieldToQueue(Monster target, float shieldAmount, float shieldTime)
    {
        var item = new ShieldQueueItem();
        item.target = target;
        item.shieldAmount = shieldAmount;
        item.shieldTime = shieldTime;
        ShieldQueue.Add(item);
    }

    protected float CalculateBaseShieldValue(Monster initiator)
    {
        initiator.CalculateCurrentStats();
        float shieldValue = ShieldAmount + ScaleDefense * initiator.CurrentStats.defense;
        // Example: ShieldAmount 10, ScaleDefense 1 and defense 20 give 30, or 45 when the caster
        // is an enemy.
        if (!initiator.BelongsToPlayer) // bonus for enemy monsters
            shieldValue *= 1.5f;
        return shieldValue;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the item at CurrentShield is checked, so later items wait for it even if they are
        // due sooner.
        if (CurrentShield < ShieldQueue.Count)
        {
            timer += Time.deltaTime;
            var item = ShieldQueue[CurrentShield];
            if (timer > item.shieldTime)
            {
                ShieldMonster(item.target, item.shieldAmount);
                ++CurrentShield;
            }
        }
    }

    private void ShieldMonster(Monster monster, float shieldAmount)
    {
        GameController.Instance.Combat.ComboMeter.TriggerHit();
        monster.AddShield(Action.Caster, Mathf.RoundToInt(shieldAmount));
    }

    public string GetTooltip(BaseAction action)
    {
        string text = string.Empty;
        // When the action also deals damage, this text starts on a new line.
        if (action.GetComponent<ActionDamage>() != null)
            text += "\n";

        if (action.TargetType == ETargetType.SingleAlly)
            text += "Shield target for ";
        else if(action.TargetType == ETargetType.Self)
            text += "Shield self for ";
        else
            text += "Shield all for ";

        // Unlike the heal tooltip, the count is always written, so one timing reads "1 x"; two
        // timings with 10 and 1 read "2 x 10 + 100% defense value".
        text += ShieldTimings.Count + " x ";
        if (ShieldAmount > 0)
            text += GameDefines.FormatTextAsInfo(ShieldAmount.ToString());

        if (ScaleDefense > 0f)
            text += (ShieldAmount > 0 ? " + " : string.Empty) + GameDefines.FormatTextAsInfo((ScaleDefense * 100f).ToString() + "%") + " defense value";

        return text;
    }
}
