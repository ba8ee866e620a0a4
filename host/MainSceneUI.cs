// The MainScene UI: UIController with every screen it holds, laid out on a 480 x 320 screen centred on the camera.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Assembles the MainScene UI under one UIController. A transparent overlay and a shade layer
    /// cover the whole 480 x 320 view, then each screen is built by its own helper and stored on
    /// the controller. Positions are relative to the view's centre, so x runs from -240 to 240 and
    /// y from -160 to 160. The helpers share small builders (Frame, Tooltip, ButtonView, StatsView,
    /// StatTexts) and take row and tile templates from Content, so Content.Build must already have
    /// run. BuildViews runs last, once every screen field is set.
    /// </summary>
    static void BuildUI()
    {
        var ui = Make.Go("UI").AddComponent<UIController>();
        ui.VersionString = Make.Text(ui, "VersionString", 180, -150);
        ui.SkipIntro = Make.Text(ui, "SkipIntro", 160, -140, "Skip intro");

        var overlay = Make.Sliced(ui, "Overlay", 480, 320);
        // Black at alpha 0, so the overlay starts invisible.
        overlay.color = new Color(0, 0, 0, 0);
        ui.Overlay = overlay.gameObject.AddComponent<OverlayController>();
        ui.ShadeLayer = Make.Go("ShadeLayer", ui).AddComponent<ShadeLayer>();
        ui.ShadeLayer.layer = Make.Tiled(ui.ShadeLayer, "Layer", 480, 320);

        ui.Minimap = BuildMinimap(ui);
        ui.CombatUI = BuildCombatUI(ui);
        ui.IngameMenu = BuildIngameMenu(ui);
        ui.PopupController = BuildPopup(ui);
        ui.TradeMenu = BuildTradeMenu(ui);
        ui.UpgradeMenu = BuildUpgradeMenu(ui);
        ui.MultiChoicePopup = BuildMultiChoice(ui);
        ui.BuffInfoOverlay = BuildBuffInfoOverlay(ui);
        ui.ChampionChallenge = BuildChampionChallenge(ui);
        BuildViews(ui);
    }

    /// <summary>
    /// A framed panel: background with a header strip on top.
    /// </summary>
    static void Frame(Component panel, out tk2dSlicedSprite background, out tk2dTiledSprite header, float width = 200, float height = 120)
    {
        // The header is 6 narrower than the background and centred 6 below its top edge. With the
        // default 200 x 120 that is a 194 x 12 strip at y 54, covering 48 to 60.
        background = Make.Sliced(panel, "Background", width, height);
        header = Make.Tiled(panel, "Header", width - 6, 12, 0, height / 2 - 6);
    }

    static ItemTooltip Tooltip(Component parent, string name, float x, float y)
    {
        var tooltip = Make.Go(name, parent, x, y).AddComponent<ItemTooltip>();
        // A 160 x 60 box.
        tooltip.Root = Make.Sliced(tooltip, "Root", 160, 60);
        // A weapon's values stand under their icons, which other items hide.
        tooltip.AttackIcon = Make.Sprite<tk2dSprite>(tooltip, "AttackIcon", -60, -36);
        tooltip.MagicIcon = Make.Sprite<tk2dSprite>(tooltip, "MagicIcon", 0, -36);
        tooltip.AttackValue = Make.Text(tooltip.AttackIcon, "AttackValue", 12, 0);
        tooltip.MagicValue = Make.Text(tooltip.MagicIcon, "MagicValue", 12, 0);
        // Closing slides it down past the view's bottom edge.
        tooltip.AdditionalCloseOffset = -40;
        return Make.Fill(tooltip, 20);
    }

    static MinimapView BuildMinimap(UIController ui)
    {
        // Top-right corner of the view.
        var minimap = Make.Go("Minimap", ui, 200, 130).AddComponent<MinimapView>();
        minimap.TilePrefab = Content.MinimapTile.GetComponent<MinimapTileView>();
        return Make.Fill(minimap, -30);
    }

    static PopupController BuildPopup(UIController ui)
    {
        var popup = Make.Go("Popup", ui, 0, 0).AddComponent<PopupController>();
        popup.gameObject.AddComponent<UIOpeningAnim>();
        popup.OuterBox = Make.Sliced(popup, "OuterBox", 220, 100);
        popup.InnerBox = Make.Sliced(popup, "InnerBox", 210, 80);
        popup.HeaderBox = Make.Tiled(popup, "HeaderBox", 210, 14, 0, 44);
        popup.Header = Make.Text(popup.HeaderBox, "Header", 0, 0);
        popup.Description = Make.Text(popup, "Description", 0, 20);
        popup.ItemRarity = Make.Text(popup, "ItemRarity", 0, 6);
        popup.ItemTooltip = Tooltip(popup, "ItemTooltip", 0, -90);
        // Two rows: the Confirm and Cancel items made next, each 60 wide.
        popup.MenuList = Make.List(popup, "MenuList", 0, -20, null, 2);
        popup.ConfirmButton = Make.Item(popup.MenuList, "Confirm", "Yes", 60);
        popup.CancelButton = Make.Item(popup.MenuList, "Cancel", "No", 60);
        // ShowRewards selects its last row on the first page: room for the most it fills (gold, a five-star
        // champion's five common and three rare items, Continue).
        popup.ItemMenuList = Make.List(popup, "ItemMenuList", 0, -10, Content.ListItem, 10);
        popup.Egg = Make.Sprite<tk2dSprite>(popup, "Egg", 0, 0);
        popup.Monster = Make.Sprite<tk2dSprite>(popup, "Monster", 0, 0);
        popup.MonsterAnimator = popup.Monster.gameObject.AddComponent<tk2dSpriteAnimator>();
        popup.EggBreaksParticleEffect = Content.Effect;
        // The popup switches between these box sizes and its 220 x 100 outer box.
        popup.HatchRequestBoxSize = new Vector2(220, 120);
        popup.MinBoxSize = new Vector2(220, 60);
        return popup;
    }

    static TradeMenu BuildTradeMenu(UIController ui)
    {
        var trade = Make.Go("TradeMenu", ui).AddComponent<TradeMenu>();
        // Frame's out parameters take the fields directly, so it writes trade.Background and
        // trade.Header itself.
        Frame(trade, out trade.Background, out trade.Header);
        trade.Title = Make.Text(trade.Header, "Title", 0, 0);
        trade.Gold = Make.Text(trade, "Gold", 60, 70);
        // The screen closes with its list.
        trade.MenuList = Make.ListOn(trade.gameObject, Content.ListItem, 5, Make.Go("Items", trade));
        // Below the 120-tall panel, which spans y -60 to 60.
        trade.ItemTooltip = Tooltip(trade, "ItemTooltip", 0, -110);

        var popup = Make.Go("TradePopup", trade, 0, 0).AddComponent<TradePopup>();
        trade.TradePopup = popup;
        popup.ItemName = Make.Text(popup, "ItemName", 0, 30);
        popup.Icon = Make.Sprite<tk2dSprite>(popup, "Icon", -60, 30);
        popup.QuantityText = Make.Text(popup, "Quantity", 0, 16);
        popup.TotalPrice = Make.Text(popup, "TotalPrice", 0, 2);
        // Left and right arrows 20 either side of the quantity text, on its row.
        popup.Arrows = new List<tk2dSprite> { Make.Sprite<tk2dSprite>(popup, "ArrowLeft", -20, 16), Make.Sprite<tk2dSprite>(popup, "ArrowRight", 20, 16) };
        popup.MenuList = Make.ListOn(popup.gameObject, null, 2, Make.Go("Items", popup, 0, -20));
        // The two rows go under the list's RootElement.
        popup.ConfirmItem = Make.Item(popup.MenuList.RootElement.transform, "Confirm", "Confirm", 80);
        popup.CancelItem = Make.Item(popup.MenuList.RootElement.transform, "Cancel", "Cancel", 80);
        return trade;
    }

    static UpgradeMenu BuildUpgradeMenu(UIController ui)
    {
        var upgrade = Make.Go("UpgradeMenu", ui).AddComponent<UpgradeMenu>();
        Frame(upgrade, out upgrade.Background, out upgrade.Header);
        // Items on the left at x -60, materials in their own framed box on the right at x 100.
        upgrade.ItemList = Make.List(upgrade, "ItemList", -60, 0, Content.UpgradeItem);
        var materials = Make.Go("Materials", upgrade, 100, 0);
        upgrade.MaterialBackground = Make.Sliced(materials.transform, "Background", 140, 80);
        // Follows Frame's rule by hand: 140 - 6 = 134 wide, at 80 / 2 - 6 = 34.
        upgrade.MaterialHeader = Make.Tiled(materials.transform, "Header", 134, 12, 0, 34);
        upgrade.MaterialList = Make.List(materials.transform, "MaterialList", 0, 0, Content.ListItem);
        // The two 160-wide tooltips, at -80 and 80, meet at x 0: the current item and its upgrade
        // side by side.
        upgrade.ItemTooltip = Tooltip(upgrade, "ItemTooltip", -80, -110);
        upgrade.UpgradeTooltip = Tooltip(upgrade, "UpgradeTooltip", 80, -110);
        upgrade.ArrowContainer = Make.Go("Arrows", upgrade, 0, -110);
        upgrade.Arrows = new List<tk2dSprite> { Make.Sprite<tk2dSprite>(upgrade.ArrowContainer.transform, "Arrow") };
        // A single arrow between the tooltips, animated by a PulseEndless position tween.
        upgrade.Arrows[0].gameObject.AddComponent<PositionTween>().Init(Vector3.zero, new Vector3(4, 0, 0), 0.5f, PositionTween.Type.PulseEndless);
        return upgrade;
    }

    static MultiChoicePopup BuildMultiChoice(UIController ui)
    {
        var popup = Make.Go("MultiChoicePopup", ui).AddComponent<MultiChoicePopup>();
        Frame(popup, out popup.Background, out popup.Header);
        popup.Title = Make.Text(popup.Header, "Title", 0, 0);
        // The popup shows itself only through its list (Close just closes the list), so both sit on one object.
        popup.MenuList = Make.ListOn(popup.gameObject, Content.ListItem, 5, Make.Go("Items", popup, 0, -10));
        return popup;
    }

    static BuffInfoOverlay BuildBuffInfoOverlay(UIController ui)
    {
        var overlay = Make.Go("BuffInfoOverlay", ui).AddComponent<BuffInfoOverlay>();
        overlay.BuffViewPrefab = Content.BuffInfo;
        // Lower-left corner of the view.
        overlay.ButtonInfo = Make.Go("ButtonInfo", overlay, -200, -150);
        // The returned view isn't stored; it stays as a child of ButtonInfo.
        ButtonView(overlay.ButtonInfo.transform, EInputType.BuffInfo);
        overlay.ButtonInfoText = Make.Text(overlay.ButtonInfo.transform, "Text", 12, 0, "Info");
        return overlay;
    }

    static ChampionChallengeMenu BuildChampionChallenge(UIController ui)
    {
        // The list first: its Start (which readies its selection arrows) must run before the menu's Start hides the object.
        var go = Make.Go("ChampionChallenge", ui);
        var list = Make.ListOn(go, Content.ChampionItem, 5, Make.Go("Items", go.transform));
        var menu = go.AddComponent<ChampionChallengeMenu>();
        menu.MenuList = list;
        // Default 200 x 120 frame, added once the menu component exists.
        Frame(menu, out menu.Background, out menu.Header);
        return menu;
    }

    // ---- combat ----

    static CombatUIController BuildCombatUI(UIController ui)
    {
        var combat = Make.Go("CombatUI", ui).AddComponent<CombatUIController>();

        // Lower right: the 160 x 80 box spans x 40 to 200 and y -130 to -50.
        var menu = Make.Go("CombatMenu", combat, 120, -90);
        menu.AddComponent<tk2dSlicedSprite>().dimensions = new Vector2(160, 80);
        combat.Menu = menu.AddComponent<CombatMenu>();
        Make.Set(combat.Menu, "header", Make.Tiled(combat.Menu, "Header", 154, 20, 0, 30));
        Make.Set(combat.Menu, "border", Make.Sliced(combat.Menu, "Border", 160, 80));
        // One portrait and one mana bar per column. Column i sits at x -60 + 60i, that is -60, 0,
        // 60 for the first three, with portraits at y 34 and bars at 26.
        var portraits = new MonsterPortrait[CombatMenu.MENU_COLUMNS];
        var manaBars = new ManaBar[CombatMenu.MENU_COLUMNS];
        for (int i = 0; i < CombatMenu.MENU_COLUMNS; i++)
        {
            portraits[i] = Content.Portrait(Make.Go("Portrait" + (i + 1), combat.Menu, -60 + i * 60, 34));
            manaBars[i] = Make.Fill(Make.Go("ManaBar" + (i + 1), combat.Menu, -60 + i * 60, 26).AddComponent<ManaBar>());
        }
        Make.Set(combat.Menu, "monsterPortraits", portraits);
        Make.Set(combat.Menu, "manaBars", manaBars);
        // The menu closes with its list (the mana bars too).
        combat.Menu.MenuList = Make.ListOn(menu, Content.CombatItem, 5, Make.Go("Items", combat.Menu, 0, -10));
        // Lower-left corner of the menu box.
        combat.Menu.LevelSelectButton = Make.Go("LevelSelectButton", combat.Menu, -69, -50);
        ButtonView(combat.Menu.LevelSelectButton.transform, EInputType.Interact);

        combat.ExpScreen = Make.Go("ExpScreen", combat).AddComponent<ExpScreen>();
        combat.ExpScreen.HeaderText = Make.Text(combat.ExpScreen, "Header", 0, 100);
        combat.ExpScreen.OpeningAnim = combat.ExpScreen.gameObject.AddComponent<UIOpeningAnim>();
        combat.ExpScreen.SFXAddExp = Make.Clip("AddExp");
        combat.ExpScreen.ExpSummaries = new List<ExpSummary>();
        // Six summaries in a 3 x 2 grid. i % 3 picks the column (x -150, 0, 150) and i / 3 the row
        // (y 40, then -40), so i = 4 lands at (0, -40).
        for (int i = 0; i < 6; i++)
        {
            var summary = Make.Go("ExpSummary" + (i + 1), combat.ExpScreen, -150 + (i % 3) * 150, 40 - (i / 3) * 80).AddComponent<ExpSummary>();
            summary.Root = Make.Go("Root", summary);
            summary.MonsterAnimator = Make.Fill(summary, 0, summary.Root.transform).MonsterSprite.gameObject.AddComponent<tk2dSpriteAnimator>();
            // Both animations use the plain Effect prefab.
            summary.LevelUpAnimPrefab = Content.Effect;
            summary.SkillPointAnimPrefab = Content.Effect;
            summary.SFXLevelUp = Make.Clip("LevelUp");
            combat.ExpScreen.ExpSummaries.Add(summary);
        }

        // Low enough that Hide, which slides it down its own height, takes its texts out of view.
        combat.Tooltip = Make.Go("SkillTooltip", combat, -120, -135).AddComponent<SkillTooltip>();
        combat.Tooltip.Root = Make.Sliced(combat.Tooltip, "Root", 200, 50);
        Make.Fill(combat.Tooltip, 16);
        // Top left. The combo message sits 30 below it.
        combat.ComboView = Make.Fill(Make.Go("ComboView", combat, -160, 100).AddComponent<ComboView>());
        combat.ComboView.Background = Make.Tiled(combat.ComboView, "Background", 100, 30);

        // Right of centre. Its stats, portrait and skills are placed relative to it.
        combat.MonsterInfo = Make.Go("MonsterInfo", combat, 100, 40).AddComponent<MonsterInfo>();
        combat.MonsterInfo.Background = Make.Tiled(combat.MonsterInfo, "Background", 160, 80);
        combat.MonsterInfo.Stats = StatsView(combat.MonsterInfo, -40, 0);
        combat.MonsterInfo.MonsterPortrait = Content.Portrait(Make.Go("Portrait", combat.MonsterInfo, -60, 20));
        combat.MonsterInfo.SkillsRoot = Make.Go("Skills", combat.MonsterInfo, 30, 10);
        combat.MonsterInfo.SkillInfoPrefab = Content.SkillInfo;
        Make.Fill(combat.MonsterInfo, 30);

        combat.ActionTitle = Make.Fill(Make.Go("ActionTitle", combat, 0, 120).AddComponent<ActionTitle>());
        // Same place as the combat menu (120, -90) and same 160 x 80 size. The header is 154 wide
        // at 34, as Frame would make it.
        combat.ItemMenu = Make.Go("ItemMenu", combat, 120, -90).AddComponent<CombatItemMenu>();
        combat.ItemMenu.Background = Make.Sliced(combat.ItemMenu, "Background", 160, 80);
        combat.ItemMenu.Header = Make.Tiled(combat.ItemMenu, "Header", 154, 12, 0, 34);
        combat.ItemMenu.MenuList = Make.ListOn(combat.ItemMenu.gameObject, Content.ListItem, 5, Make.Go("Items", combat.ItemMenu));
        // The same border as the level select and the inventory.
        combat.ItemMenu.BorderSize = new Vector2(6, 20);

        // 30 higher than the combat menu, at y -60.
        combat.LevelSelect = Make.Go("LevelSelect", combat, 120, -60).AddComponent<LevelSelectMenu>();
        combat.LevelSelect.Background = Make.Sliced(combat.LevelSelect, "Background", 160, 80);
        combat.LevelSelect.Header = Make.Tiled(combat.LevelSelect, "Header", 154, 12, 0, 34);
        combat.LevelSelect.MenuList = Make.ListOn(combat.LevelSelect.gameObject, Content.CombatItem, 5, Make.Go("Items", combat.LevelSelect));
        combat.LevelSelect.BorderSize = new Vector2(6, 20);

        combat.ItemTooltip = Tooltip(combat, "ItemTooltip", -120, -110);
        // Hide slides it out by its background's width: past the view's side edge.
        var comboMessage = Make.Go("ComboMessage", combat, -160, 70).AddComponent<ComboMessage>();
        // Hide slides it by this 100.
        comboMessage.Background = Make.Sliced(comboMessage, "Background", 100, 30);
        combat.ComboMessage = Make.Fill(comboMessage);
        return combat;
    }

    /// <summary>
    /// The stat texts of a monster screen (fields named prefix + stat) in a column.
    /// </summary>
    static void StatTexts(Component screen, string prefix, float x, float top)
    {
        // Only fields the screen actually declares as prefix + stat get a text, and only those
        // move y down. If a screen had just CurrentAttack and CurrentHealth, they would sit at top
        // and top - 14 with no gap.
        string[] stats = { "Attack", "Magic", "Defense", "Health", "Mana", "CritChance", "CritDmg", "ManaRegen", "DamageReduction" };
        float y = top;
        foreach (string stat in stats)
        {
            var field = screen.GetType().GetField(prefix + stat);
            if (field != null)
            {
                field.SetValue(screen, Make.Text(screen, prefix + stat, x, y));
                y -= 14;
            }
        }
    }

    static BaseStatsView StatsView(Component parent, float x, float y)
    {
        var view = Make.Go("Stats", parent, x, y).AddComponent<BaseStatsView>();
        // Five icons 8 apart downwards (y 0 to -32), each with five 4 x 4 bars at x 10, 15, 20,
        // 25, 30.
        string[] names = { "IconAttack", "IconMagic", "IconDefense", "IconHealth", "IconMana" };
        for (int i = 0; i < names.Length; i++)
        {
            var icon = Make.Go(names[i], view, 0, -i * 8).AddComponent<BaseStatIcon>();
            icon.bars = new List<tk2dTiledSprite>();
            for (int b = 0; b < 5; b++)
            {
                icon.bars.Add(Make.Tiled(icon, "Bar" + b, 4, 4, 10 + b * 5, 0));
            }
            // Each icon goes into the BaseStatsView field of the same name. A missing field makes
            // GetField return null and SetValue throw.
            typeof(BaseStatsView).GetField(names[i]).SetValue(view, icon);
        }
        return view;
    }

    // ---- in-game menu ----

    static IngameMenuController BuildIngameMenu(UIController ui)
    {
        var menu = Make.Go("IngameMenu", ui).AddComponent<IngameMenuController>();
        menu.MainMenuRoot = Make.Go("MainMenuRoot", menu);

        // Left edge of the view, above centre.
        var baseMenu = Make.Go("BaseMenu", menu.MainMenuRoot.transform, -170, 40).AddComponent<IngameBaseMenu>();
        menu.BaseMenu = baseMenu;
        // Room for the seven entries made below.
        baseMenu.MenuList = Make.List(baseMenu, "MenuList", 0, 0, null, 7);
        baseMenu.MenuItemInventory = Make.Item(baseMenu.MenuList, "Inventory", "Inventory", 90);
        baseMenu.MenuItemEquipment = Make.Item(baseMenu.MenuList, "Equipment", "Equipment", 90);
        baseMenu.MenuItemSkills = Make.Item(baseMenu.MenuList, "Skills", "Skills", 90);
        baseMenu.MenuItemParty = Make.Item(baseMenu.MenuList, "Party", "Party", 90);
        baseMenu.MenuItemWiki = Make.Item(baseMenu.MenuList, "Wiki", "Wiki", 90);
        baseMenu.MenuItemMap = Make.Item(baseMenu.MenuList, "Map", "Map", 90);
        baseMenu.MenuItemQuit = Make.Item(baseMenu.MenuList, "Quit", "Quit", 90);

        menu.Equipment = BuildEquipmentMenu(menu);
        menu.Skills = BuildSkillMenu(menu);

        menu.Inventory = Make.Go("Inventory", menu).AddComponent<InventoryMenu>();
        // Wider than Frame's default: 220 x 120.
        Frame(menu.Inventory, out menu.Inventory.Background, out menu.Inventory.Header, 220, 120);
        menu.Inventory.MenuList = Make.ListOn(menu.Inventory.gameObject, Content.ListItem, 5, Make.Go("Items", menu.Inventory));
        menu.Inventory.ItemTooltip = Tooltip(menu.Inventory, "ItemTooltip", 0, -110);
        menu.Inventory.BorderSize = new Vector2(6, 20);

        menu.Map = Make.Go("Map", menu).AddComponent<MapMenu>();
        menu.Map.Root = Make.Go("Root", menu.Map);
        menu.Map.TilePrefab = Content.MinimapTile.GetComponent<MinimapTileView>();
        menu.Map.OpeningAnim = menu.Map.gameObject.AddComponent<UIOpeningAnim>();
        Make.Fill(menu.Map);
        return menu;
    }

    static EquipmentMenu BuildEquipmentMenu(IngameMenuController menu)
    {
        var equipment = Make.Go("Equipment", menu).AddComponent<EquipmentMenu>();
        equipment.OpeningAnim = equipment.gameObject.AddComponent<UIOpeningAnim>();
        // The monster's column on the left at x -160: sprite at y 100, level at 84, stat bars from
        // 60 down.
        equipment.BaseStatsView = StatsView(equipment, -160, 60);
        equipment.Monster = Make.Sprite<tk2dSprite>(equipment, "Monster", -160, 100);
        equipment.MonsterAnimator = equipment.Monster.gameObject.AddComponent<tk2dSpriteAnimator>();
        equipment.MenuList = Make.List(equipment, "Slots", 0, 60, null, 4);
        equipment.InventoryItems = new List<MenuListItem>();
        foreach (string slot in new[] { "Weapon", "Accessory 1", "Accessory 2", "Accessory 3" })
        {
            // Four slots that show even when empty.
            var item = Make.Item(equipment.MenuList, slot, "", 140, 16, true, true);
            item.DisplayWhenEmpty = true;
            equipment.InventoryItems.Add(item);
        }
        equipment.InventoryEquipment = Make.List(equipment, "Inventory", 100, -20, Content.ListItem);
        // The list's own background, sized by the menu to its entries.
        equipment.InventoryEquipment.gameObject.AddComponent<tk2dSlicedSprite>();
        // Its header sits at y 50 on top of that background.
        equipment.InventoryHeader = Make.Tiled(equipment.InventoryEquipment, "Header", 140, 12, 0, 50);
        equipment.InventoryBorderSize = new Vector2(6, 20);
        equipment.ItemTooltip = Tooltip(equipment, "ItemTooltip", 0, -110);
        equipment.UnequipButton = Make.Go("UnequipButton", equipment, 0, -60);
        ButtonView(equipment.UnequipButton.transform, EInputType.Interact);
        equipment.Level = Make.Text(equipment, "Level", -160, 84);
        // Two columns from y 60, current values at x -200 and preview values at x -120, each
        // stepping 14 down per declared field.
        StatTexts(equipment, "Current", -200, 60);
        StatTexts(equipment, "Preview", -120, 60);
        return Make.Fill(equipment);
    }

    static SkillMenu BuildSkillMenu(IngameMenuController menu)
    {
        var skills = Make.Go("Skills", menu).AddComponent<SkillMenu>();
        skills.OpeningAnim = skills.gameObject.AddComponent<UIOpeningAnim>();
        skills.SkillTreeRoot = Make.Go("SkillTreeRoot", skills);
        skills.TierCaptions = Make.Go("TierCaptions", skills);
        skills.MonsterData = Make.Go("MonsterData", skills);
        // Open keeps the first opening element (the monster's panel) and adds the tree rows after it.
        skills.OpeningAnim.SubElements.Add(new UIOpeningAnim.SubElement { Element = skills.MonsterData, Index = 0 });
        skills.BaseSkillsContainer = Make.Go("BaseSkills", skills);
        // The sprite, stats and texts hang under MonsterData, so they open and close with that
        // panel.
        skills.Monster = Make.Sprite<tk2dSprite>(skills.MonsterData.transform, "Monster");
        skills.Animator = skills.Monster.gameObject.AddComponent<tk2dSpriteAnimator>();
        skills.BaseStatsView = StatsView(skills.MonsterData.transform, 0, -30);
        skills.Tooltip = Make.Go("SkillTooltip", skills, 0, -110).AddComponent<SkillTooltip>();
        skills.Tooltip.Root = Make.Sliced(skills.Tooltip, "Root", 200, 50);
        Make.Fill(skills.Tooltip, 16);
        skills.MinWidth = 200;
        skills.SkillBackgroundPrefab = Content.SkillTreeRow;
        skills.BaseSkillPrefab = Content.BaseSkillIcon;
        skills.Name = Make.Text(skills.MonsterData.transform, "Name", 0, 20);
        skills.Level = Make.Text(skills.MonsterData.transform, "Level", 0, 6);
        skills.Skillpoints = Make.Text(skills.MonsterData.transform, "Skillpoints", 0, -8);
        // Only current values here; the skill menu has no preview column.
        StatTexts(skills, "Current", -200, 60);
        return Make.Fill(skills, 120);
    }
}
