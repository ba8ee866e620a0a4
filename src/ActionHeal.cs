/*
 * Heals the action's target or its living list members in timed waves scaled by the caster's
 * magic, and builds the tooltip. Start computes one base amount, queues an item per timing and
 * target, then passes this modifier to the caster's skill manager with the public queue already
 * filled. Update applies items one at a time in queue order, and each heal goes through the skill
 * manager before the caster's heal multiplier and rounding.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ActionHeal : ActionModifier
{
    public struct HealQueueItem
    {
        public Monster target;
        public float healAmount;
        public float healTime;
    };
    public float HealAmount;
    public float ScaleMagic = 1.0f;

    public List<float> HealTimings;

    public List<HealQueueItem> HealQueue { get; protected set; }

    public int CurrentHeal { get; protected set; }

    private float timer;

    // Use this for initialization
    void Start()
    {
        CombatController.Instance.ComboMeter.ComboType = ComboMessage.ComboType.Heal;
        HealQueue = new List<HealQueueItem>();
        float healAmount = CalculateBaseHealValue(Action.Caster);

        for (int i = 0; i < HealTimings.Count; ++i)
        {
            if (Action.Target is Monster)
            {
                AddHealToQueue((Monster)Action.Target, healAmount, HealTimings[i]);
            }
            else // is MonsterList
            {
                MonsterList list = (MonsterList)Action.Target;
                for (int j = 0; j < list.Monsters.Count; ++j)
                {
                    Monster monster = list.Monsters[j];
                    if (!monster.IsDead())
                    {
                        // List targets are offset by their list index, so dead slots still take a
                        // 0.2 s step: timing 0 over three living members gives 0, 0.2 and 0.4.
                        AddHealToQueue(monster, healAmount, HealTimings[i] + j * 0.2f);
                    }
                }
            }
        }

        Action.Caster.SkillManager.OnActionHealStarted(this);
    }

    public void AddHealToQueue(Monster target, float healAmount, float healTime)
    {
        var item = new HealQueueItem();
        item.target = target;
        item.healAmount = healAmount;
        item.healTime = healTime;
        HealQueue.Add(item);
    }

    protected float CalculateBaseHealValue(Monster initiator)
    {
        initiator.CalculateCurrentStats();
        // Example: HealAmount 10, ScaleMagic 0.5 and magic 40 give 30 per heal.
        return HealAmount + ScaleMagic * initiator.CurrentStats.magic;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the item at CurrentHeal is checked and at most one heal fires per frame, so items
        // run in insertion order even when a later one has an earlier time.
        if (CurrentHeal < HealQueue.Count)
        {
            timer += Time.deltaTime;
            var item = HealQueue[CurrentHeal];
            if (timer > item.healTime)
            {
                HealMonster(item.target, item.healAmount);
                ++CurrentHeal;
            }
        }
    }

    private void HealMonster(Monster monster, float healAmount)
    {
        GameController.Instance.Combat.ComboMeter.TriggerHit();

        Action.Caster.SkillManager.OnActionHealTarget(this, monster, ref healAmount);

        // The skill hook may change the amount by ref first; a heal of 30 with multiplier 1.2
        // becomes 36.
        monster.Heal(Mathf.RoundToInt(healAmount * Action.Caster.CurrentStats.healMultiplicator), true);
    }

    public string GetTooltip(BaseAction action)
    {
        string text;
        if (action.TargetType == ETargetType.SingleAlly || action.TargetType == ETargetType.DeadAlly)
            text = "Heal target for ";
        else
            text = "Heal all for ";

        if (HealTimings.Count > 1)
            text += HealTimings.Count + " x ";

        if (HealAmount > 0)
            text += GameDefines.FormatTextAsInfo(HealAmount.ToString());

        if (ScaleMagic > 0f)
        {
            string parens = HealTimings.Count > 1 ? "(" + HealTimings.Count * ScaleMagic * 100f + "%) " : string.Empty;
            text += (HealAmount > 0 ? " + " : string.Empty) + GameDefines.FormatTextAsInfo((ScaleMagic * 100f).ToString() + "% ") + parens + "magic value";
        }

        return text;
    }
}
