/*
 * A consumable that grants exactly ExpNeeded experience to a monster below MaxLevel.
 */
using UnityEngine;

public class LevelBadge : Consumable {

    public int MaxLevel = 10;

    public override bool CanBeUsedOnMonster(Monster monster) {
        return monster.Level < MaxLevel ;
    }

    public override void Use(Monster monster) {
        monster.AddExp(monster.ExpNeeded);
    }
}
