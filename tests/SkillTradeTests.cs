/*
 * Drives the skill menu, the trader and the smith of the debug start through scripted input, then
 * checks the turtle's skills, stats and equipment, the gold and the inventory. Entry reaches
 * skills of the turtle's second tree by tier and index, and tests also learn through it directly
 * to set up a case. Prices, quantities and stock are checked in the screen text before the gold
 * and item counts are.
 */
using UnityEngine;
using Xunit;

// The skill tree, trade and upgrade from the debug start.
public class SkillTradeTests : Play
{
    /// <summary>
    /// Static shortcuts read on each use, so they follow the game each test starts.
    /// </summary>
    static Monster Turtle => PlayerController.Instance.Monsters.Active[0];
    static InventoryManager Inventory => PlayerController.Instance.Inventory;
    static BaseItem Ore => Content.IronOre.GetComponent<BaseItem>();

    static SkillTreeEntry Entry(Monster monster, int tier, int index)
    {
        // Tier and index in the second tree: (0, 0) is Rock Throw, (1, 0) its Lvl 2 upgrade, (1,
        // 1) the Hard Shell passive and (2, 0) Quake, as the tests use them.
        return monster.SkillManager.SkillTrees[1].GetSkillsByTier(tier)[index];
    }

    // Opens the Stone Turtle's skills and moves to Rock Throw, the root of the second tree.
    void OpenStoneTree()
    {
        Keys("menu", "down", "down", "confirm", "wait 10", "confirm", "wait 20", "right", "right", "right");
    }

    [Fact]
    public void SkillMenuLearnsSkillsAnUpgradeReplacesItsParentAndStatsFollow()
    {
        Game.Start(true);
        int points = Turtle.SkillManager.SkillPoints;
        int defense = Turtle.CurrentStats.defense;
        OpenStoneTree();
        Assert.Contains("Rock Throw", Screen);
        // Two rows down is the tier-3 entry, whose prerequisite is not learned yet.
        Keys("down", "down", "confirm");
        Assert.Contains("Didn't learn prerequisite skill", Screen);
        Keys("confirm", "up", "up", "confirm");
        Assert.Contains("Learn Rock Throw?", Screen);
        // Learns Rock Throw, then moves down and learns its upgrade.
        Keys("confirm", "wait 10", "down", "confirm", "wait 10", "confirm", "wait 10");
        Assert.Contains("Rock Throw Lvl 2", Screen);
        BaseAction rock = (BaseAction)Entry(Turtle, 0, 0).Skill, rock2 = (BaseAction)Entry(Turtle, 1, 0).Skill;
        // The upgrade takes its parent's place among the actions; the parent is kept in
        // ParentActions.
        Assert.Contains(rock2, Turtle.SkillManager.Actions);
        Assert.DoesNotContain(rock, Turtle.SkillManager.Actions);
        Assert.Contains(rock, Turtle.SkillManager.ParentActions);

        // Right of the upgrade is the Hard Shell passive, which raises defense.
        Keys("right", "confirm", "wait 10", "confirm", "wait 10");
        Assert.True(Turtle.CurrentStats.defense > defense);
        // Three points spent: Rock Throw, its upgrade and Hard Shell.
        Assert.Contains("Skillpoints " + (points - 3), Screen);
        Assert.Contains(Turtle.CurrentStats.defense.ToString(), Game.Screen());
        // On to the next monsters, the cursor lands on each one's own first skill.
        Keys("rightmonster", "wait 5", "rightmonster", "wait 5");
        Assert.Contains("Heal target for 100% magic value", Screen);
        Assert.DoesNotContain("poison", Screen);
    }

    [Fact]
    public void SkillMenuRefusesWithoutPointsAndBelowTheTierLevel()
    {
        Game.Start(true);
        // With no points even the root is refused and stays unlearned.
        Turtle.SkillManager.SkillPoints = 0;
        OpenStoneTree();
        Keys("confirm");
        Assert.Contains("No skillpoints left", Screen);
        Assert.False(Entry(Turtle, 0, 0).Learned);
        Keys("confirm", "cancel", "wait 20");

        // Below level 10 the tier-3 skill is refused for its level even with its prerequisite learned.
        Turtle.SkillManager.SkillPoints = 5;
        Turtle.SkillManager.LearnSkill(Entry(Turtle, 0, 0));
        Turtle.SkillManager.LearnSkill(Entry(Turtle, 1, 0));
        // Level 9 sits one below the tier's required level 10.
        Turtle.SetLevel(9);
        Keys("confirm", "wait 20", "right", "right", "right", "down", "down", "confirm");
        Assert.Contains("Requires Level 10", Screen);
    }

    [Fact]
    public void PrerequisitesFollowTheFirstEntryOrTheParentOfAnUpgrade()
    {
        Game.Start(true);
        SkillTree tree = Turtle.SkillManager.SkillTrees[1];
        BaseSkill rock2 = Entry(Turtle, 1, 0).Skill, shell = Entry(Turtle, 1, 1).Skill, quake = Entry(Turtle, 2, 0).Skill;
        // The second argument is one less than the tier of the skill asked about: 0 for the tier-1
        // entries, 1 for Quake.
        Assert.False(tree.HasPrerequisiteSkill(rock2, 0));
        Assert.False(tree.HasPrerequisiteSkill(shell, 0));
        Entry(Turtle, 0, 0).Learned = true;
        Assert.True(tree.HasPrerequisiteSkill(rock2, 0));
        Assert.True(tree.HasPrerequisiteSkill(shell, 0));
        // Quake needs the first entry of tier 2 (the upgrade); the passive next to it does not count.
        Entry(Turtle, 1, 1).Learned = true;
        Assert.False(tree.HasPrerequisiteSkill(quake, 1));
        Entry(Turtle, 1, 0).Learned = true;
        Assert.True(tree.HasPrerequisiteSkill(quake, 1));
    }

    void OpenTrader(bool sell)
    {
        // Walks to the trader and opens the trade; 'down' picks selling, while 'wait 1' keeps the
        // cursor on buying.
        Keys("right 254", "interact");
        Assert.Contains("Trade", Screen);
        Keys(sell ? "down" : "wait 1", "confirm", "wait 20");
    }

    [Fact]
    public void TraderSellsAtPriceTimesQuantityAndBuysBackAtHalfPrice()
    {
        Game.Start(true);
        OpenTrader(false);
        Assert.Contains("> Small Potion", Game.Screen());
        Assert.Contains("  Golden Axe (disabled)", Game.Screen());
        Assert.DoesNotContain("Dragon Tonic", Screen);
        // Ore is the second row; two presses right raise the quantity from 1 to 3, so 3 × 15G =
        // 45G.
        Keys("down", "confirm", "wait 10", "right", "right");
        Assert.Contains("= 45G", Screen);
        Keys("confirm", "wait 10");
        Assert.Equal(2500 - 45, PlayerController.Instance.Gold);
        Assert.Equal(3, Inventory.GetItemQuantity(Ore));
        Assert.Contains("2455G", Screen);

        // The ore is listed fourth for sale, on the row the disabled Golden Axe had: it can be sold.
        Inventory.Clear();
        // Three other items first, so ore becomes the fourth row.
        foreach (GameObject item in new[] { Content.CopperBlade, Content.StartingItems[0], Content.DragonTonic })
        {
            Inventory.AddItem(item.GetComponent<BaseItem>(), 1);
        }
        Inventory.AddItem(Ore, 3);
        Keys("cancel", "wait 20", "interact", "down", "confirm", "wait 20", "down", "down", "down");
        // The row shows 7G each, yet three sell for 22G: half of the 45G total, not three times 7.
        Assert.Contains("> x3 - 7G", Game.Screen());
        // Selling three at 15G each pays half: 22.5, rounded to 22.
        Keys("confirm", "wait 10", "left");
        Assert.Contains("= 22G", Screen);
        Keys("confirm", "wait 10");
        Assert.Equal(2455 + 22, PlayerController.Instance.Gold);
        Assert.Equal(0, Inventory.GetItemQuantity(Ore));
    }

    [Fact]
    public void StockFollowsTheKeeperRankAndTheBuyMaximumTheGold()
    {
        Game.Start(true);
        for (int id = 1; id <= 3; id++)
        {
            // Three champion scores raise the keeper rank that opens more stock.
            ProgressManager.Instance.ChampionScores.Add(new ChampionScore { ChampionId = id });
        }
        PlayerController.Instance.Gold = 130;
        OpenTrader(false);
        // The stock behind the rank comes first.
        Assert.Contains("> Dragon Tonic (disabled)", Game.Screen());
        Assert.Contains("  Copper Blade", Game.Screen());
        // 130G buy at most 8 ore at 15G: the quantity wraps from 1 down to 8.
        Keys("down", "down", "confirm", "wait 10", "left");
        Assert.Contains("x 8", Screen);
        Assert.Contains("= 120G", Screen);
        // Right from the maximum wraps back to 1.
        Keys("right");
        Assert.Contains("x 1", Screen);
    }

    [Fact]
    public void SmithUpgradesTheWornSwordWithItsMaterialsOnly()
    {
        Game.Start(true);
        Equipment sword = Content.TestEquipment[0].GetComponent<Equipment>();
        int attack = Turtle.CurrentStats.attack;
        Keys("right 279", "interact", "wait 20");
        // '3/0': three ore needed and none held, so the upgrade is listed disabled.
        Assert.Contains("> Iron Sword (disabled)", Game.Screen());
        Assert.Contains("3/0", Screen);
        // Confirming a disabled row asks nothing.
        Keys("confirm", "wait 10");
        Assert.DoesNotContain("Upgrade?", Screen);
        Keys("cancel", "wait 20");

        Inventory.AddItem(Ore, 4);
        Keys("interact", "wait 20");
        Assert.Contains("> Iron Sword", Game.Screen());
        Assert.Contains("3/4", Screen);
        Keys("confirm", "wait 10");
        Assert.Contains("Upgrade?", Screen);
        Keys("confirm", "wait 10");
        // The equipped weapon becomes the sword's UpgradesTo, and three of the four ore are spent.
        Assert.Equal(sword.UpgradesTo.GetComponent<Equipment>(), Turtle.Equipment.GetEquipment(EquipmentManager.EquipmentSlot.Weapon));
        Assert.Equal(1, Inventory.GetItemQuantity(Ore));
        // The next upgrade is listed, disabled with one ore left.
        Assert.Contains("> Iron Sword 2 (disabled)", Game.Screen());
        Assert.True(Turtle.CurrentStats.attack > attack);

        // The last upgrade empties the list: the question goes, one cancel leaves with the tooltips, and the menu
        // reopens without materials.
        Inventory.AddItem(Ore, 2);
        Keys("cancel", "wait 20", "interact", "wait 20", "confirm", "wait 10", "confirm", "wait 10");
        Assert.DoesNotContain("Upgrade?", Screen);
        Keys("cancel", "wait 20");
        Assert.DoesNotContain("Iron Sword", Screen);
        Keys("interact", "wait 20");
        // No material counts are shown once nothing is left to upgrade.
        Assert.DoesNotContain("3/", Screen);
    }
}
