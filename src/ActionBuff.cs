/*
 * Schedules buffs on an action's target, or on every living monster of a target list, and applies
 * each once its time passes. Start fills Queue with staggered times and then notifies the caster's
 * skill manager. Update applies and removes due entries, and each application also notifies the
 * caster's skills and counts a combo hit. GetTooltip builds the description text from the buff
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionBuff : ActionModifier
{
    public List<BuffManager.BuffType> Buffs;
    public float ApplyDelay;
    private float timer;

    public List<QueueEntry> Queue { get; protected set; }

    private void Start() {
        Queue = new List<QueueEntry>();
        CombatController.Instance.ComboMeter.ComboType = ComboMessage.ComboType.Buffs;
        if (action.Target is Monster) {
            for (int i = 0; i < Buffs.Count; ++i) {
                // Buffs on one monster are spaced 0.5 seconds apart after ApplyDelay.
                AddToQueue((Monster) action.Target, ApplyDelay + i*0.5f, Buffs[i]);
            }
        } else {
            var list = (MonsterList) action.Target;
            for (int i = 0; i < list.Monsters.Count; ++i) {
                var monster = list.Monsters[i];
                if (!monster.IsDead()) {
                    for (int j = 0; j < Buffs.Count; ++j) {
                        // Monsters are staggered by 0.1 s and buffs by 0.5 s: with ApplyDelay 0.2,
                        // monster index 1 gets buff index 1 at 0.8 s. Dead monsters are skipped
                        // but keep their index in the stagger.
                        AddToQueue(monster, ApplyDelay + i*0.1f + j*0.5f, Buffs[j]);
                    }
                }
            }
        }
        // Called after the initial entries are queued, so the queue seen here is already filled.
        Action.Caster.SkillManager.OnActionBuffStarted(this);
    }

    public void AddToQueue(Monster monster, float timer, BuffManager.BuffType buffType) {
        var entry = new QueueEntry();
        entry.buffType = buffType;
        entry.target = monster;
        entry.timer = timer;
        Queue.Add(entry);
    }

    private void Update() {
        timer += Time.deltaTime;
        // Walking backward lets RemoveAt drop due entries without skipping the next one.
        for (int i = Queue.Count - 1; i >= 0; --i) {
            if (timer > Queue[i].timer) {
                ApplyBuff(Queue[i].target, Queue[i].buffType);
                Queue.RemoveAt(i);
            }
        }
    }

    private void ApplyBuff(Monster monster, BuffManager.BuffType buffType) {
        monster.BuffManager.AddBuff(buffType);
        Action.Caster.SkillManager.OnApplyBuff(monster, buffType);
        CombatController.Instance.ComboMeter.TriggerHit();
    }

    public string GetTooltip(BaseAction action) {
        string tooltip = "Applies ", strBuffs = "";
        for (int i = 0; i < Buffs.Count; ++i) {
            // Joins names as a list, so three buffs read "A, B & C buffs".
            if (i > 0 && i == Buffs.Count - 1) {
                strBuffs += " & ";
            } else if (i > 0) {
                strBuffs += ", ";
            }
            strBuffs += BuffManager.GetBuffName(Buffs[i]);
        }
        tooltip += strBuffs;
        if (Buffs.Count > 1) {
            tooltip += " buffs";
        } else {
            tooltip += " buff";
        }
        
        if (action.TargetType == ETargetType.AllAllies) {
            tooltip += " to whole team";
        }
        tooltip += ".";
        // Only a single buff gets its description appended in gray.
        if (Buffs.Count == 1) {
            tooltip += GameDefines.ColorCodeGrayText + "\n(" + BuffManager.GetBuffDescription(Buffs[0]) + ")" + GameDefines.ColorCodeNormal;
        }
        return tooltip;
    }

    public struct QueueEntry {
        public BuffManager.BuffType buffType;
        public Monster target;
        public float timer;
    }
}
