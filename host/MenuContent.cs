// The items of the in-game menu (inventory, items, equipment): in the start inventory and the debug cheat items.
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
    /// <summary>
    /// The menu items built by BuildMenuContent and shared with the starting inventory and the
    /// cheat list.
    /// </summary>
    public static Food Berry;
    public static Food Nut;
    public static LevelBadge Badge;
    public static SkillResetter Resetter;
    public static Egg MossEgg;
    public static LootBox Crate;
    public static Equipment Axe;
    public static Equipment Ring;

    /// <summary>
    /// The order matters: Berry and Badge must exist before the crate's loot list refers to them,
    /// and every item must be assigned before the lists are filled at the end.
    /// </summary>
    static partial void BuildMenuContent()
    {
        Berry = Add(Prefab("SweetBerry").AddComponent<Food>());
        Berry.Name = "Sweet Berry";
        Berry.Stat = EStat.Attack;
        Berry.Amount = 3;
        Berry.Price = 5;
        Nut = Add(Prefab("RoastNut").AddComponent<Food>());
        Nut.Name = "Roast Nut";
        Nut.Stat = EStat.Defense;
        Nut.Amount = 2;
        Nut.Price = 5;

        Badge = Add(Prefab("LevelBadge").AddComponent<LevelBadge>());
        Badge.Name = "Level Badge";
        Badge.MaxLevel = 15;
        Badge.Description = "Raises a level.";

        Resetter = Add(Prefab("SkillResetter").AddComponent<SkillResetter>());
        Resetter.Name = "Forget Tonic";
        Resetter.Description = "Gives back the skill points.";

        MossEgg = Add(Prefab("MossEgg").AddComponent<Egg>());
        // The egg holds a monster built with the existing Slash skill, which SkillPrefab looks up
        // by name.
        MossEgg.Monster = Monster("Moss Slime", 3, 2, 2, 3, 2, SkillPrefab("Slash"));

        Crate = Add(Prefab("Crate").AddComponent<LootBox>());
        Crate.Name = "Supply Crate";
        // The crate can only hand out these two objects, so Berry and Badge must already be
        // assigned here or the list would hold nulls.
        Crate.Loot = new List<GameObject> { Berry.gameObject, Badge.gameObject };
        Crate.Description = "Holds a random item.";
        Crate.SFXGetReward = Make.Clip("GetReward");

        // Both pieces come from the Weapon helper; the ring starts with zero values and then has
        // its type, icon, defence and crit chance set.
        Axe = Weapon("Bronze Axe", 9, 0).GetComponent<Equipment>();
        Ring = Weapon("Guard Ring", 0, 0).GetComponent<Equipment>();
        Ring.Type = Equipment.EquipmentType.Ring;
        Ring.Icon = "icon_ring";
        Ring.Defense = 4;
        Ring.CritChance = 0.05f;

        // One array fills both lists, so the starting inventory and the cheat list share the same
        // seven objects; Nut is only in the cheat list.
        var items = new[] { Berry.gameObject, Badge.gameObject, Resetter.gameObject, MossEgg.gameObject, Crate.gameObject, Axe.gameObject, Ring.gameObject };
        StartingItems.AddRange(items);
        CheatItems.AddRange(items);
        // Cheat items only: a second kind of meal, and the boots that nothing else hands out.
        CheatItems.AddRange(new[] { Nut.gameObject, HighJumpBoots });
    }

    // An existing skill prefab by name.
    static GameObject SkillPrefab(string name)
    {
        // A match needs both the exact, case-sensitive name and a BaseAction, so an object of that
        // name that is not an action is skipped.
        return Referenceables.Find(r => r.name == name && r is BaseAction).gameObject;
    }
}
