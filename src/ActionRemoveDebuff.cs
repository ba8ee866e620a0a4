/*
 * Removes random debuffs from the action's targets on a timed queue. Each living target gets Count
 * entries 0.5 s apart, targets start 0.1 s apart after Delay, and Update fires every entry whose
 * time has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ActionRemoveDebuff : ActionModifier
{
    public int Count;
    public float Delay;
    protected struct QueueEntry
    {
        public Monster target;
        public float timer;
    };
    private List<QueueEntry> queue = new List<QueueEntry>();
    float timer = 0f;

    private void Start()
    {
        AddQueueEntryPerTarget(AddToQueue, Delay, 0.1f);

        // When paired with a heal, the combo type is left to the heal; alone, this modifier sets
        // its own.
        if(Action.GetComponent<ActionHeal>() == null)
            CombatController.Instance.ComboMeter.ComboType = ComboMessage.ComboType.RemoveDebuff;
    }

    private void AddToQueue(Monster monster, float timer)
    {
        for (int i = 0; i < Count; ++i)
        {
            QueueEntry entry;
            entry.target = monster;
            entry.timer = timer + i * 0.5f;
            queue.Add(entry);
        }
    }

    private void Update()
    {
        timer += Time.deltaTime;
        // Walking backwards lets fired entries be removed without skipping one.
        for (int i = queue.Count - 1; i >= 0; --i)
        {
            if(timer > queue[i].timer)
            {
                RemoveDebuff(queue[i].target);
                queue.RemoveAt(i);
            }
        }
    }

    private void RemoveDebuff(Monster monster)
    {
        monster.BuffManager.RemoveRandomDebuff();

        if (Action.GetComponent<ActionHeal>() == null) // combo hit only if not part of healing action
            CombatController.Instance.ComboMeter.TriggerHit();
    }

    public string GetTooltip(BaseAction action)
    {
        string text = string.Empty;
        // Paired with a heal, this text follows the heal line, so it starts on a new line.
        if(Action.GetComponent<ActionHeal>() != null)
            text += "\n";

        text += "Removes " + GameDefines.FormatTextAsInfo(Count.ToString());
        if(Count == 1)
            text += " debuff";
        else
            text += " debuffs";

        // Only AllAllies gets a suffix; single-target text ends after the debuff word.
        if (Action.TargetType == ETargetType.AllAllies)
            text += " from all allies";

        return text;
    }
}
