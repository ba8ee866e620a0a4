/*
 * A consumable that resets a monster's skills through its SkillManager.
 */
using UnityEngine;

public class SkillResetter : Consumable {

    public override void Use(Monster monster) {
        monster.SkillManager.ResetSkills();
    }
}
