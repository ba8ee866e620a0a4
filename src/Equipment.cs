/*
 * An equippable item. It adds flat stat bonuses to a monster and multiplies its damage and heal
 * multipliers. It builds a tooltip listing only non-zero stats, and it links upgrades through the
 * UpgradesTo chain. It also reads its upgrade level from the last character of its name.
 * OnCombatStart is an empty hook that subclasses override.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Equipment : BaseItem {
    public override string GetIcon() {
        return Icon;
    }

    public override string GetItemType() {
        return Type == EquipmentType.Weapon ? "Weapon" : "Accessory";
    }

    public void CalculateMonsterStats(Monster monster) {
        // The stats are read, modified, and assigned back to CurrentStats at the end. The final
        // assignment is what applies the changes.
        MonsterStats stats = monster.CurrentStats;
        stats.attack += Attack;
        stats.magic += Magic;
        stats.health += Health;
        stats.mana += Mana;
        stats.defense += Defense;

        stats.critChance += CritChance;
        stats.critDamage += CritDamage;
        stats.manaRegeneration += ManaRegeneration;

        // Bonuses compound rather than add. Two items with DamageBonus 0.1 give 1.1 × 1.1 = 1.21,
        // not 1.2.
        stats.damageMultiplicator *= (1 + DamageBonus);
        stats.healMultiplicator *= (1 + HealBonus);

        monster.CurrentStats = stats;
    }

    public virtual void OnCombatStart(Monster monster) { }

    public enum EquipmentType {
        Weapon, Armor, Headgear, Necklace, Ring, Misc
    }

    public EquipmentType Type;

    public string Icon;
    public int Attack;
    public int Magic;
    public int Defense;
    public float CritChance;
    public float CritDamage;
    public int Health;
    public int Mana;
    public int ManaRegeneration;

    public float DamageBonus;
    public float HealBonus;

    public GameObject UpgradesTo;
    public List<ItemQuantity> UpgradeMaterials;

    /// <summary>
    /// Returns true when both items share an ID, or when either one is reachable from the other
    /// through UpgradesTo. Example: with A→B→C, A and C match while walking from A, and C and A
    /// match while walking from C. Every object in a chain must have an Equipment component.
    /// </summary>
    public bool IsSameEquipmentType(Equipment other) {
        if (other.ID == ID) { return true; }

        GameObject itemRef = UpgradesTo;
        while (itemRef != null) {
            if (itemRef.GetComponent<Equipment>().ID == other.ID) { return true; }
            itemRef = itemRef.GetComponent<Equipment>().UpgradesTo;
        }

        itemRef = other.UpgradesTo;
        while (itemRef != null) {
            if (itemRef.GetComponent<Equipment>().ID == ID) { return true; }
            itemRef = itemRef.GetComponent<Equipment>().UpgradesTo;
        }

        return false;
    }

    public int GetUpgradeLevel() {
        // Only the final character counts. "Sword 2" gives 2, "Sword" gives 0, and "Sword 12" also
        // gives 2. An empty Name makes Substring throw.
        string lastChar = Name.Substring(Name.Length - 1, 1);
        int level;
        if (Int32.TryParse(lastChar, out level)) {
            return level;
        }
        return 0;
    }

    public override string GetTooltip() {
        // Each non-zero stat is appended with a trailing space. If every stat is zero, the result
        // is an empty string, and EquipmentAddBuff checks for that.
        string statsString = string.Empty;

        if (Defense != 0) {
            statsString = statsString + "Defense +" + GameDefines.FormatTextAsInfo(Defense.ToString()) + " ";
        }

        // Attack and Magic are left out of weapon tooltips.
        if (Attack != 0 && Type != EquipmentType.Weapon) {
            statsString = statsString + "Attack +" + GameDefines.FormatTextAsInfo(Attack.ToString()) + " ";
        }

        if (Magic != 0 && Type != EquipmentType.Weapon) {
            statsString = statsString + "Magic +" + GameDefines.FormatTextAsInfo(Magic.ToString()) + " ";
        }

        if (Health != 0) {
            statsString = statsString + "Health +" + GameDefines.FormatTextAsInfo(Health.ToString()) + " ";
        }

        if (Mana != 0) {
            statsString = statsString + "Mana +" + GameDefines.FormatTextAsInfo(Mana.ToString()) + " ";
        }

        if (CritChance != 0) {
            // Fractions are shown as percentages. CritChance 0.05 becomes "5% ", and here the
            // trailing space sits inside the formatted text.
            statsString = statsString + "Crit Chance +" + GameDefines.FormatTextAsInfo((CritChance * 100) + "% ");
        }

        if (CritDamage != 0) {
            statsString = statsString + "Crit Damage +" + GameDefines.FormatTextAsInfo((CritDamage * 100) + "% ");
        }

        if (ManaRegeneration != 0) {
            statsString = statsString + "Mana Regeneration +" + GameDefines.FormatTextAsInfo(ManaRegeneration.ToString()) + " ";
        }

        if (DamageBonus != 0) {
            statsString = statsString + "Increases Damage by " + GameDefines.FormatTextAsInfo((DamageBonus * 100) + "% ");
        }

        if (HealBonus != 0) {
            statsString = statsString + "Healing skills (active and passive) increased by " + GameDefines.FormatTextAsInfo((HealBonus * 100) + "% ");
        }

        return statsString;
    }
}
