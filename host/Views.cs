// The MainScene screens that show one monster, the party or a title: dialogue, name entry, party and combat start cards.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void BuildViews(UIController ui)
    {
        ui.Dialogue = Make.Fill(Make.Go("Dialogue", ui, 0, -100).AddComponent<DialogueView>(), 20);
        Make.Sliced(ui.Dialogue, "Background", 400, 60);
        ui.AreaTitle = Make.Fill(Make.Go("AreaTitle", ui, 0, 110).AddComponent<AreaTitle>());

        ui.NameMenu = Make.Go("NameMenu", ui, 0, 0).AddComponent<NameMenu>();
        ui.NameMenu.MenuList = Make.List(ui.NameMenu, "Letters", 0, -20, Content.TextItem, 8);
        Make.Fill(ui.NameMenu, 100);

        // The list first: its Start must run before the menu's Start hides the object.
        var army = Make.Go("MonsterArmy", ui);
        var armyList = Make.List(army.transform, "MenuList", 0, 0, Content.ListItem);
        ui.MonsterArmy = army.AddComponent<MonsterArmyMenu>();
        ui.MonsterArmy.MenuList = armyList;
        Make.Fill(ui.MonsterArmy, 90);

        CombatUIController combat = ui.CombatUI;
        combat.ResultScreen = Make.Fill(Make.Go("ResultScreen", combat).AddComponent<ResultScreen>(), 60);
        combat.VictoryScreen = Make.Fill(Make.Go("VictoryScreen", combat, 0, 60).AddComponent<VictoryScreen>());
        combat.TurnTitle = Make.Fill(Make.Go("TurnTitle", combat, 0, 130).AddComponent<TurnTitle>());
        combat.StartMenu = BuildStartCombatMenu(combat);

        IngameMenuController menu = ui.IngameMenu;
        menu.Summary = BuildPartySummary(menu.MainMenuRoot.transform);
        menu.InventoryTargetSelector = Make.Go("InventoryTargetSelector", menu).AddComponent<InventoryTargetSelector>();
        var selector = menu.InventoryTargetSelector;
        selector.SFXUseItem = Make.Clip("UseItem");
        selector.MenuList = Make.List(selector, "MenuList", 0, 0, null, 2);
        // Inside the list, so it closes with it.
        selector.Header = Make.Text(selector.MenuList, "Header", 0, 110);
        selector.Summaries = Summaries(selector.MenuList);
        // FoodTooltip slides its Background between the tooltip's own local spot and one width to the right of it,
        // out of view: the tooltip sits at (0, 0) of its spot, and the meal texts hang under the Background.
        var foodSpot = Make.Go("FoodTooltipSpot", selector, 140, -110);
        selector.FoodTooltip = Make.Go("FoodTooltip", foodSpot.transform).AddComponent<FoodTooltip>();
        selector.FoodTooltip.Background = Make.Tiled(selector.FoodTooltip, "Background", 200, 50);
        selector.FoodTooltip.FoodTexts = new List<tk2dTextMesh>();
        for (int i = 0; i < 3; i++)
        {
            selector.FoodTooltip.FoodTexts.Add(Make.Text(selector.FoodTooltip.Background, "Food" + (i + 1), 0, 14 - i * 14));
        }
    }

    /// <summary>
    /// Six party cards in two rows of three (placed here: the lists these sit in do not move them).
    /// </summary>
    static List<MonsterSummary> Summaries(MenuList list)
    {
        list.FixedItemPositions = true;
        var summaries = new List<MonsterSummary>();
        for (int i = 0; i < 6; i++)
        {
            var go = Make.Go("Summary" + (i + 1), list, -130 + (i % 3) * 130, 30 - (i / 3) * 60);
            var summary = Make.Item<MonsterSummary>(go, "", 120, 50);
            summary.Root = Make.Go("Root", summary);
            // An empty slot hides Root: its texts go with it.
            Make.Fill(summary, -12, summary.Root.transform);
            summaries.Add(summary);
        }
        return summaries;
    }

    static IngameMenuSummary BuildPartySummary(Transform parent)
    {
        var party = Make.Go("Summary", parent, 60, 20).AddComponent<IngameMenuSummary>();
        party.OpeningAnim = party.gameObject.AddComponent<UIOpeningAnim>();
        party.Root = Make.Go("Root", party);
        party.Background = Make.Sliced(party.Root.transform, "Background", 400, 140);
        party.MenuList = Make.List(party.Root.transform, "MenuList", 0, 10, null, 2);
        party.Summaries = Summaries(party.MenuList);
        // Inside the list, so the reserve buttons close with it.
        party.MonsterButtonRoot = Make.Go("MonsterButtons", party.MenuList, -180, -70);
        party.MonsterButtonPrefab = Content.MonsterButton;
        // Inside the list, so it closes with it.
        party.PlayerSummary = Make.Fill(Make.Go("PlayerSummary", party.MenuList, 0, 100).AddComponent<PlayerSummary>());

        var tooltip = Make.Go("MonsterTooltip", party, 0, -120);
        party.MonsterTooltipAnim = tooltip.AddComponent<UIOpeningAnim>();
        party.MonsterTooltip = Make.Item<MonsterSummary>(Make.Go("Card", tooltip.transform), "", 120, 50);
        party.MonsterTooltip.Root = Make.Go("Root", party.MonsterTooltip);
        Make.Fill(party.MonsterTooltip, -12, party.MonsterTooltip.Root.transform);
        return party;
    }

    static StartCombatMenu BuildStartCombatMenu(CombatUIController combat)
    {
        var start = Make.Go("StartCombatMenu", combat).AddComponent<StartCombatMenu>();
        start.MenuList = Make.List(start, "MenuList", 0, 0, null, 6);
        start.MenuList.FixedItemPositions = true;
        start.MonsterCards = new List<MonsterStartCombatSummary>();
        for (int i = 0; i < 6; i++)
        {
            var go = Make.Go("MonsterCard" + (i + 1), start.MenuList, -150 + (i % 3) * 60, 40 - (i / 3) * 90);
            go.AddComponent<ColorTweenOverwriter>();
            var card = go.AddComponent<MonsterStartCombatSummary>();
            card.MenuItem = Make.Item<MenuListItem>(go, "", 56, 80);
            card.Root = Make.Go("Root", card);
            card.StatsRoot = Make.Go("Stats", card.Root.transform, 0, -10);
            card.StatIcons = new List<tk2dSprite>();
            card.SelectedMonsterColors = new List<Color> { new Color(1f, 0.8f, 0.3f), new Color(0.5f, 0.8f, 1f), new Color(0.6f, 1f, 0.6f) };
            card.SelectedBackgroundColors = new List<Color>(card.SelectedMonsterColors);
            card.InactiveBackgroundColor = new Color(0.3f, 0.3f, 0.3f);
            Make.Fill(card, 30, card.Root.transform);
            card.MonsterAnimator = card.MonsterSprite.gameObject.AddComponent<tk2dSpriteAnimator>();
            card.MenuItem.boundingSprite = card.Background;
            start.MonsterCards.Add(card);
        }
        start.EnemyCards = new List<EnemyStartCombatSummary>();
        for (int i = 0; i < 3; i++)
        {
            var card = Make.Go("EnemyCard" + (i + 1), start, 150, 80 - i * 70).AddComponent<EnemyStartCombatSummary>();
            card.Root = Make.Go("Root", card);
            card.SkillsRoot = Make.Go("Skills", card, 40, 0);
            card.PassivePrefab = Content.Effect;
            card.BaseStats = StatsView(card, -20, 0);
            Make.Fill(card, 24, card.Root.transform);
            card.MonsterAnimator = card.MonsterSprite.gameObject.AddComponent<tk2dSpriteAnimator>();
            start.EnemyCards.Add(card);
        }
        return start;
    }
}
