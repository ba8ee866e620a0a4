// Skill tree, trade and upgrade content: a second skill tree in five tiers for the Stone Turtle, a trader and a smith in the stronghold
// (x 1200..1400) with their scripts, stock, materials and upgradable equipment.
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
    public const float TraderX = 1250f;
    public const float SmithX = 1350f;

    public static GameObject UpgradeItem;
    public static GameObject IronOre;
    public static GameObject CopperBlade;
    public static GameObject GoldenAxe;
    public static GameObject DragonTonic;
    public static SkillTree StoneTree;

    static partial void BuildTradeContent()
    {
        // Upgrade list rows carry the portrait of the monster wearing the item.
        var row = Make.Item(Root, "UpgradeItem", "", 140, 16, true, true);
        var portrait = Make.Go("Portrait", row, -84, 0).AddComponent<MonsterPortrait>();
        Make.Set(portrait, "sprite", Make.Sprite<tk2dClippedSprite>(portrait, "Sprite"));
        Make.Set(portrait, "animator", portrait.gameObject.AddComponent<tk2dSpriteAnimator>());
        Make.Set(portrait, "border", Make.Sliced(portrait, "Border", 16, 16));
        row.gameObject.AddComponent<UpgradeMenuItem>().Portrait = portrait;
        UpgradeItem = row.gameObject;

        BuildStoneTree();

        IronOre = Item<CraftMaterial>("Iron Ore", 15, "Smiths turn it into better gear.").gameObject;
        DragonTonic = Item<Consumable>("Dragon Tonic", 200, "Only sold to seasoned keepers.").gameObject;

        CopperBlade = Weapon("Copper Blade", 4, 0);
        CopperBlade.GetComponent<Equipment>().Price = 60;
        Upgrade(CopperBlade, Weapon("Copper Blade 2", 8, 0), 2);
        // The first test weapon (worn by the Stone Turtle in the debug set-up) can be upgraded too.
        GameObject sword2 = Weapon("Iron Sword 2", 10, 3);
        Upgrade(TestEquipment[0], sword2, 3);
        Upgrade(sword2, Weapon("Iron Sword 3", 14, 4), 3);
        GoldenAxe = Weapon("Golden Axe", 20, 10);
        GoldenAxe.GetComponent<Equipment>().Price = 3000;

        Areas.Find(a => a.Data.SceneName == "KeeperStronghold_ChampionChallenge").Build += BuildTradeObjects;
    }

    static void Upgrade(GameObject item, GameObject upgrade, int ore)
    {
        var equipment = item.GetComponent<Equipment>();
        equipment.UpgradesTo = upgrade;
        equipment.UpgradeMaterials = new List<ItemQuantity> { new ItemQuantity { Item = IronOre, Quantity = ore } };
    }

    /// <summary>
    /// Tier 1 Rock Throw; tier 2 its upgrade and a passive; tier 3 (level 10) Quake; tier 4 (level 20) Landslide.
    /// </summary>
    static void BuildStoneTree()
    {
        GameObject rock = Skill("Rock Throw", 3, ETargetType.SingleEnemy);
        GameObject rock2 = Skill("Rock Throw", 6, ETargetType.SingleEnemy);
        rock2.GetComponent<BaseAction>().ParentAction = rock.GetComponent<BaseAction>();
        var shell = ImproveStat("Hard Shell", "icon_shell", "Improves defense.", EStat.Defense, 1);
        GameObject quake = Skill("Quake", 8, ETargetType.AllEnemies);
        GameObject landslide = Skill("Landslide", 12, ETargetType.AllEnemies);
        rock.GetComponent<BaseAction>().Tooltip = "Throws a rock.";
        rock2.GetComponent<BaseAction>().Tooltip = "Throws two rocks.";
        quake.GetComponent<BaseAction>().Tooltip = "Shakes the ground.";
        landslide.GetComponent<BaseAction>().Tooltip = "Buries the enemies.";

        StoneTree = TestMonsters[0].AddComponent<SkillTree>();
        StoneTree.Tier1Skills = new List<GameObject> { rock };
        StoneTree.Tier2Skills = new List<GameObject> { rock2, shell.gameObject };
        StoneTree.Tier3Skills = new List<GameObject> { quake };
        StoneTree.Tier4Skills = new List<GameObject> { landslide };
        StoneTree.Tier5Skills = new List<GameObject>();
    }

    static void BuildTradeObjects()
    {
        var trade = ScriptableObject.CreateInstance<TradeAction>();
        var trader = TradeNpc("Trader", TraderX, "Merchant Oda", trade);
        var stock = trader.AddComponent<TradeInventory>();
        stock.RequiredRank = EKeeperRank.KeeperAspirant;
        stock.TradeItems = new List<GameObject> { StartingItems[0], IronOre, CopperBlade, GoldenAxe };
        var rare = trader.AddComponent<TradeInventory>();
        rare.RequiredRank = EKeeperRank.KeeperNovice;
        rare.TradeItems = new List<GameObject> { DragonTonic };
        trader.SetActive(true);

        TradeNpc("Smith", SmithX, "Smith Brann", ScriptableObject.CreateInstance<UpgradeAction>()).SetActive(true);
    }

    // An inactive NPC on the floor whose script is: Interact -> action; activate it after adding more components.
    static GameObject TradeNpc(string name, float x, string npcName, ScriptAction action)
    {
        var go = Make.Go(name, null, x, 32, false);
        go.layer = Scenes.LayerInteract;
        go.AddComponent<BoxCollider2D>().size = new Vector2(24, 32);
        go.AddComponent<NPC>().Name = npcName;
        go.AddComponent<Interactable>();
        Script<InteractTrigger>(go, action);
        return go;
    }
}
