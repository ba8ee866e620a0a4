/*
 * A consumable that raises one stat by Amount. Use hands the food to monster.Feed, and
 * CalculateMonsterStats applies the increase. The tooltip shows crit stats as a percentage, so
 * Amount 0.1 displays as "10%".
 */
using UnityEngine;

public class Food : Consumable {

    public EStat Stat;
    public float Amount;
    public int Level = 1;

    public override string GetTooltip() {
        string amountString = Amount.ToString();
        if (Stat == EStat.CritDamage || Stat == EStat.CritChance) {
            amountString = (Amount * 100) + "%";
        }

        return Utils.GetStatName(Stat) + " + " + GameDefines.FormatTextAsInfo(amountString);
    }

    public override void Use(Monster monster) {
        monster.Feed(this);
    }

    public void CalculateMonsterStats(Monster monster) {
        MonsterStats stats = monster.CurrentStats;
        stats.SetStat(Stat, stats.GetStat(Stat) + Amount);

        monster.CurrentStats = stats;
    }
}
