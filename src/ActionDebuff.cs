/*
 * Applies a list of debuffs to an action's targets on a timed schedule and builds the matching
 * tooltip text. Start asks the base class for one callback per living target, and each callback
 * queues one entry per debuff. Update fires and removes entries once the local timer passes their
 * time, rolling ApplyChance for each.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ActionDebuff : ActionModifier
{
    public List<BuffManager.DebuffType> Debuffs;
    public float ApplyDelay;
    public float ApplyChance = 1f;
    protected struct QueueEntry
    {
        public BuffManager.DebuffType debuffType;
        public Monster target;
        public float timer;
    };
    private List<QueueEntry> queue = new List<QueueEntry>();
    float timer = 0f;

    private void Start()
    {
        // Living list targets get 0.1 s more each, and each further debuff adds 0.5 s; two debuffs
        // on two targets with ApplyDelay 0.3 land at 0.3 and 0.8, then 0.4 and 0.9.
        AddQueueEntryPerTarget(AddToQueue, ApplyDelay, 0.1f);
    }

    private void AddToQueue(Monster monster, float timer)
    {
        for (int i = 0; i < Debuffs.Count; ++i)
        {
            QueueEntry entry;
            entry.debuffType = Debuffs[i];
            entry.target = monster;
            entry.timer = timer + i * 0.5f;
            queue.Add(entry);
        }
    }

    private void Update()
    {
        timer += Time.deltaTime;
        // Walking backwards lets RemoveAt drop fired entries without skipping the next one, and
        // several entries can fire in the same frame.
        for (int i = queue.Count - 1; i >= 0; --i)
        {
            if(timer > queue[i].timer)
            {
                ApplyDebuff(queue[i].target, queue[i].debuffType);
                queue.RemoveAt(i);
            }
        }
    }


    private void ApplyDebuff(Monster monster, BuffManager.DebuffType debuffType)
    {
        // The debuff is skipped only when the roll exceeds ApplyChance, so a chance of 1 always
        // goes through.
        if (UnityEngine.Random.Range(0.0f, 1.0f) > ApplyChance)
            return;

        if (monster.BuffManager.CanApplyDebuff(debuffType))
            Action.Caster.SkillManager.OnApplyDebuffToEnemy(Action, monster, debuffType);
        monster.BuffManager.AddDebuff(debuffType);
    }

    public string GetTooltip(BaseAction action)
    {
        string text;
        if (action.TargetType == ETargetType.AllEnemies)
            text = ", ";
        else
            text = "\n";

        if (ApplyChance < 1f)
            text += GameDefines.FormatTextAsInfo(ApplyChance * 100f + "%") + " chance to apply ";
        else
            text += "applies ";

        for (int i = 0; i < Debuffs.Count; ++i)
        {
            // Joins names as "A, B & C"; a single debuff gets no separator.
            if (i > 0 && i == Debuffs.Count-1)
                text += " & ";
            else if(i > 0)
                text += ", ";

            text += GameDefines.FormatTextAsInfo(BuffManager.GetDebuffName(Debuffs[i]));
        }

        if (Debuffs.Count > 1)
            text += " debuffs";
        else
            text += " debuff";

        text += ".";

        return text;
    }
}
