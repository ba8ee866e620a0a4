/*
 * Equipment that adds a random buff to the monster at combat start and passes that buff to the
 * monster's SkillManager.OnApplyBuff. Its tooltip appends that effect on a new line after any base
 * stats.
 */
using UnityEngine;

public class EquipmentAddBuff : Equipment {

    public override void OnCombatStart(Monster monster) {
        BuffManager.BuffType gainedBuff = monster.BuffManager.AddRandomBuff();
        monster.SkillManager.OnApplyBuff(monster, gainedBuff);
    }

    public override string GetTooltip() {
        string tooltip = base.GetTooltip();
        if (tooltip != string.Empty) {
            tooltip += "\n";
        }
        tooltip += "Receive a random buff at the start of the combat";
        return tooltip;
    }
}
