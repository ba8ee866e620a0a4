using System.Linq;
using UnityEngine;
using Xunit;

// The in-game menu, inventory and items, and equipment from the debug start.
public class MenuTests : Play
{
    static MonsterManager Party => PlayerController.Instance.Monsters;
    static InventoryManager Inventory => PlayerController.Instance.Inventory;

    [Fact]
    public void PartySwapsAnActiveAndAReserveMonsterAndTheSwapStays()
    {
        Game.Start(true);
        // Six active places: the fourth new monster goes to the reserve.
        for (int i = 0; i < 4; i++)
        {
            Party.AddMonsterByPrefab(Content.MossEgg.Monster).Name = "Slime" + i;
        }
        Keys("menu");
        Assert.Equal(new[] { "> Inventory", "  Equipment", "  Skills", "  Party", "  Wiki (disabled)", "  Map", "  Quit" },
            Game.Screen().Where(t => new[] { "Inventory", "Equipment", "Skills", "Party", "Wiki", "Map", "Quit" }.Any(t.Contains)));

        // Party, the first card, down past the second row to the reserve button, swap.
        Keys("down", "down", "down", "confirm", "wait 5", "confirm", "down", "down");
        Assert.Contains("> Slime3", Screen);
        Keys("confirm");
        Assert.Equal("Slime3", Party.Active[0].Name);
        Assert.Equal("Stone Turtle", Party.Inactive[0].Name);

        Keys("cancel", "cancel", "wait 10");
        Assert.True(GameController.Instance.GameState.State.IsState(GameStateManager.GameStates.Exploring));
        Keys("menu");
        Assert.Equal("Slime3", Party.Active[0].Name);
        Assert.Contains("  Slime3", Screen);
    }

    [Fact]
    public void InventoryListsItemsByKindFoodIsEatenAndAnEggHatchesIntoANamedMonster()
    {
        Game.Start(true);
        Monster turtle = Party.Active[0];
        int attack = turtle.CurrentStats.attack;
        Keys("menu", "confirm");
        var screen = Game.Screen();
        // Eggs come first; equipment can't be used here.
        Assert.Contains("> Moss Slime Egg", screen);
        Assert.Contains("  Bronze Axe (disabled)", screen);
        Assert.Contains("  Sweet Berry", screen);

        Keys("down", "confirm", "wait 5", "confirm");
        Assert.Equal(attack + 3, turtle.CurrentStats.attack);
        Assert.Same(Content.Berry, turtle.RecentMeals.Single());
        Assert.Equal(0, Inventory.GetItemQuantity(Content.Berry));
        Assert.Contains("Sweet Berry x0", Screen);
        Assert.Contains("---", Game.Screen());
        Keys("cancel", "wait 10");
        Assert.DoesNotContain("---", Game.Screen());

        // Up to the egg, hatch it, and call the monster "Moss SlimeA".
        Keys("up", "confirm", "wait 5", "confirm", "wait 30");
        Assert.Contains(". .", Game.Screen());
        Keys("wait 60", "confirm", "wait 5");
        Assert.Contains("Name Monster", Screen);
        Keys("confirm", "left", "up", "confirm", "wait 5");
        Assert.Equal("Moss SlimeA", Party.Active[3].Name);
        Assert.Equal(0, Inventory.GetItemQuantity(Content.MossEgg));
        Assert.DoesNotContain("Moss Slime Egg", Screen);
    }

    [Fact]
    public void EquipmentPreviewsEquipsReturnsTheOldWeaponAndUnequips()
    {
        Game.Start(true);
        Monster turtle = Party.Active[0];
        Equipment sword = turtle.Equipment.GetEquipment(EquipmentManager.EquipmentSlot.Weapon);
        int attack = turtle.CurrentStats.attack;
        Keys("menu", "down", "confirm", "wait 5", "confirm", "wait 5", "confirm", "wait 5");
        // Only weapons fit the weapon slot: the axe, previewed as 3 more attack and 2 less magic.
        Assert.Contains("> Bronze Axe", Screen);
        Assert.DoesNotContain("Guard Ring", Screen);
        Assert.Contains("+3", Game.Screen());
        Assert.Contains("-2", Game.Screen());
        Assert.Equal(attack, turtle.CurrentStats.attack);

        Keys("confirm", "wait 5");
        Assert.Same(Content.Axe, turtle.Equipment.GetEquipment(EquipmentManager.EquipmentSlot.Weapon));
        Assert.Equal(attack + 3, turtle.CurrentStats.attack);
        Assert.Equal(1, Inventory.GetItemQuantity(sword));
        Assert.Equal(0, Inventory.GetItemQuantity(Content.Axe));

        Keys("interact");
        Assert.Null(turtle.Equipment.GetEquipment(EquipmentManager.EquipmentSlot.Weapon));
        Assert.Equal(1, Inventory.GetItemQuantity(Content.Axe));
        Assert.Contains("> empty", Screen);

        // The ring's tooltip shows no attack value: the axe's 9 went with the weapon layout.
        Keys("down", "confirm", "wait 5");
        Assert.Contains("> Guard Ring", Game.Screen());
        Assert.DoesNotContain("9", Game.Screen());
    }

    // The inventory holds only the menu's items: egg, berry, crate, tonic, badge | potion.
    static void OnlyMenuItems()
    {
        Inventory.Clear();
        foreach (BaseItem item in new BaseItem[] { Content.StartingItems[0].GetComponent<BaseItem>(), Content.Berry, Content.Badge, Content.Resetter, Content.Crate, Content.MossEgg })
        {
            Inventory.AddItem(item);
        }
    }

    static T Item<T>(string name) where T : BaseItem
    {
        var item = new GameObject(name).AddComponent<T>();
        item.Name = name;
        return item;
    }

    [Fact]
    public void InventoryStacksTheSameItemSortsByLevelAndDropsAnEmptiedStack()
    {
        Game.Start(true);
        Inventory.Clear();
        Food berry = Item<Food>("Berry");
        Food cake = Item<Food>("Cake");
        cake.Level = 2;
        Consumable potion = Item<Consumable>("Potion");
        Inventory.AddItem(berry, 2);
        Inventory.AddItem(potion);
        Inventory.AddItem(cake);
        Inventory.AddItem(berry);
        // The better meal first, other consumables after the food.
        Assert.Equal(new[] { "Cake:1", "Berry:3", "Potion:1" }, Inventory.Consumables.Select(e => e.Item.Name + ":" + e.Quantity));

        Equipment sword = Item<Equipment>("Sword");
        Equipment sword3 = Item<Equipment>("Sword 3");
        Inventory.AddItem(sword);
        Inventory.AddItem(sword3);
        Assert.Equal(new[] { "Sword 3", "Sword" }, Inventory.Equipment.Select(e => e.Item.Name));
        Assert.Equal(3, sword3.GetUpgradeLevel());
        Assert.Equal(0, sword.GetUpgradeLevel());

        Inventory.RemoveItem(berry, 2);
        Assert.Equal(1, Inventory.GetItemQuantity(berry));
        Inventory.RemoveItem(berry, 5);
        Assert.Equal(0, Inventory.GetItemQuantity(berry));
        Assert.DoesNotContain(Inventory.Consumables, e => e.Item == berry);
    }

    [Fact]
    public void EquipmentAddsItsStatsCompoundsBonusesAndTheSameAccessoryFitsOnlyOnce()
    {
        Game.Start(true);
        Monster turtle = Party.Active[0];
        turtle.Equipment.Equip(null, EquipmentManager.EquipmentSlot.Weapon);
        MonsterStats bare = turtle.CurrentStats;
        Equipment charm = Item<Equipment>("Charm");
        charm.Type = Equipment.EquipmentType.Necklace;
        charm.Defense = 4;
        charm.DamageBonus = 0.1f;
        turtle.Equipment.Equip(charm, EquipmentManager.EquipmentSlot.Accessorie1);
        turtle.Equipment.Equip(charm, EquipmentManager.EquipmentSlot.Accessorie2);
        Assert.Equal(bare.defense + 8, turtle.CurrentStats.defense);
        Assert.Equal(1.21f, turtle.CurrentStats.damageMultiplicator, 3);
        Assert.True(turtle.Equipment.HasAccessoryTypeEquipped(EquipmentManager.EquipmentSlot.Accessorie3, charm));
        Assert.False(turtle.Equipment.HasAccessoryTypeEquipped(EquipmentManager.EquipmentSlot.Accessorie1, Content.Ring));

        // In the menu a ring already worn in one slot is offered disabled for another.
        turtle.Equipment.Equip(Content.Ring, EquipmentManager.EquipmentSlot.Accessorie3);
        Keys("i", "menu", "down", "confirm", "wait 5", "confirm", "wait 5", "down", "confirm", "wait 5");
        Assert.Contains("> Guard Ring (disabled)", Screen);
        Keys("confirm");
        Assert.Same(charm, turtle.Equipment.GetEquipment(EquipmentManager.EquipmentSlot.Accessorie1));
    }

    [Fact]
    public void InventoryPagesMoveSideways()
    {
        Game.Start(true);
        OnlyMenuItems();
        Keys("menu", "confirm", "right");
        // Six items, five a page: the potion is alone on the second page.
        Assert.Contains("> Small Potion", Screen);
        Keys("right");
        Assert.Contains("> Moss Slime Egg", Screen);
        // Used up, the second page goes and the selection falls back to the first page's last item.
        Keys("left", "confirm", "wait 5", "confirm", "wait 5", "confirm", "wait 10");
        Assert.Equal(0, Inventory.GetItemQuantity(Content.StartingItems[0].GetComponent<BaseItem>()));
        Assert.Contains("> Level Badge", Screen);
        // Sent to a row with animation while it marks none, the selection plays its intro and rests there.
        SelectionView view = IngameMenuController.Instance.Inventory.MenuList.SelectionView;
        view.SetEnabled(false);
        view.SetTarget(IngameMenuController.Instance.Inventory.MenuList.CurrentSelected, true);
        Keys("wait 5");
        Assert.True(view.State.IsState(SelectionView.States.Idle));
    }

    [Fact]
    public void UsingUpAnItemOnAFullPageKeepsTheSelectionOnItsRow()
    {
        Game.Start(true);
        OnlyMenuItems();
        // The berry is eaten up: five items are left, one full page, and the next one moves up under the selection.
        Keys("menu", "confirm", "down", "confirm", "wait 5", "confirm", "wait 5", "cancel", "wait 5");
        Assert.Equal(0, Inventory.GetItemQuantity(Content.Berry));
        Assert.Contains("> Supply Crate", Screen);
    }

    [Fact]
    public void ResetterMealsBadgeAndLootBoxDoWhatTheySay()
    {
        Game.Start(true);
        Monster turtle = Party.Active[0];
        int learned = turtle.SkillManager.SkillTrees.Sum(t => Enumerable.Range(0, SkillTree.TierCount).Sum(i => t.GetSkillsByTier(i).Count(e => e.Learned)));
        int points = turtle.SkillManager.SkillPoints;
        Assert.True(learned > 0);
        Content.Resetter.Use(turtle);
        Assert.Equal(points + learned, turtle.SkillManager.SkillPoints);

        // Only the last three meals count, newest first.
        int attack = turtle.CurrentStats.attack, defense = turtle.CurrentStats.defense;
        for (int i = 0; i < 3; i++)
        {
            Content.Berry.Use(turtle);
        }
        Content.Nut.Use(turtle);
        Assert.Equal(new[] { "Roast Nut", "Sweet Berry", "Sweet Berry" }, turtle.RecentMeals.Select(f => f.Name));
        Assert.Equal((attack + 6, defense + 2), (turtle.CurrentStats.attack, turtle.CurrentStats.defense));

        // The badge: a monster at its top level can't be picked; on the turtle, one level up.
        Party.Active[1].SetLevel(15);
        int health = turtle.MaxHealth;
        OnlyMenuItems();
        Keys("menu", "confirm", "down", "down", "down", "down", "confirm", "wait 5");
        Assert.Contains("  Wind Sprite (disabled)", Screen);
        Keys("confirm", "wait 5", "confirm", "wait 10");
        Assert.Equal(11, turtle.Level);
        Assert.True(turtle.MaxHealth > health);
        Assert.Equal(15, Party.Active[1].Level);

        // The crate is used up and one of its loot items granted.
        Keys("up", "up");
        Assert.Contains("> Supply Crate", Screen);
        int loot = Inventory.GetItemQuantity(Content.Berry) + Inventory.GetItemQuantity(Content.Badge);
        Keys("confirm", "wait 5", "confirm", "wait 10");
        Assert.Contains("Obtained", Screen);
        Assert.Equal(loot + 1, Inventory.GetItemQuantity(Content.Berry) + Inventory.GetItemQuantity(Content.Badge));
        Assert.Equal(0, Inventory.GetItemQuantity(Content.Crate));

        // A request's Yes may open the next popup, which stays until it is confirmed.
        Keys("confirm", "wait 10", "cancel", "wait 10", "cancel", "wait 20");
        PopupController.Instance.ShowRequest("Ask", "Go on?", () => PopupController.Instance.ShowMessage("Next", "The follow-up"));
        Keys("wait 10", "confirm", "wait 10");
        Assert.Contains("The follow-up", Screen);
        Keys("confirm", "wait 10");
        Assert.DoesNotContain("The follow-up", Screen);
    }
}
