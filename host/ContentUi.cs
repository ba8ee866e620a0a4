// Prefabs of the UI that lists and screens copy: list rows, minimap tiles, buff infos, small effects.
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
    /// <summary>
    /// Builds the shared UI templates under Content.Root that the MainScene screens take as row and
    /// tile prefabs. These are list rows, monster and skill entries, skill tree rows, champion
    /// rows, minimap tiles, buff infos and a plain effect sprite. BuildAssets runs it before every
    /// content builder. BuildMainScene reads these fields, so it must come after.
    /// </summary>
    public static GameObject ListItem;
    public static GameObject TextItem;
    public static GameObject MonsterButton;
    public static GameObject SkillInfo;
    public static GameObject SkillTreeRow;
    public static GameObject BaseSkillIcon;
    public static GameObject CombatItem;
    public static GameObject ChampionItem;
    public static GameObject MinimapTile;
    public static GameObject BuffInfo;
    public static GameObject Effect;

    static void BuildUiPrefabs()
    {
        ListItem = Make.Item(Root, "ListItem", "", 140, 16, true, true).gameObject;
        TextItem = Make.Item(Root, "TextItem", "", 40, 14).gameObject;

        var button = Make.Item<MonsterButton>(Prefab("MonsterButton"), "", 40, 20);
        button.Level = Make.Text(button, "Level", 10, -6);
        MonsterButton = button.gameObject;

        SkillInfo = Make.Fill(Prefab("SkillInfo").AddComponent<SkillMenuItem>()).gameObject;
        // global:: names the component types, because inside Content the bare names BaseSkillIcon
        // and BuffInfo are these fields.
        BaseSkillIcon = Make.Fill(Prefab("BaseSkillIcon").AddComponent<global::BaseSkillIcon>()).gameObject;

        var row = Prefab("SkillTreeRow").AddComponent<SkillTreeView>();
        row.Background = Make.Sliced(row, "Background", 110, 30);
        row.TBD = Make.Text(row, "TBD", 0, 0, "TBD");
        row.Icons = new List<SkillTreeIcon>();
        // Five icons 20 apart, at x -40, -20, 0, 20, 40, centred on the row.
        for (int i = 0; i < 5; i++)
        {
            row.Icons.Add(Make.Fill(Make.Go("Icon" + i, row, -40 + i * 20, 0).AddComponent<SkillTreeIcon>(), -8));
        }
        SkillTreeRow = row.gameObject;

        var combatItem = Make.Item(Root, "CombatItem", "", 50, 16, true, true);
        combatItem.gameObject.AddComponent<CombatMenuItem>().LevelIcon = Make.Sprite<tk2dSprite>(combatItem, "LevelIcon", 20, 6);
        CombatItem = combatItem.gameObject;

        var championItem = Make.Item(Root, "ChampionItem", "", 160, 30);
        var champion = Make.Fill(championItem.gameObject.AddComponent<ChampionSummary>(), 8);
        champion.MenuItem = championItem;
        champion.Root = Make.Go("Root", champion);
        champion.MonsterAnimator = champion.MonsterSprite.gameObject.AddComponent<tk2dSpriteAnimator>();
        champion.Stars = new List<tk2dSprite>();
        // Five stars from x 30 to 70 in steps of 10.
        for (int i = 0; i < 5; i++)
        {
            champion.Stars.Add(Make.Sprite<tk2dSprite>(champion, "Star" + i, 30 + i * 10, 0));
        }
        ChampionItem = championItem.gameObject;

        var tile = Prefab("MinimapTile").AddComponent<MinimapTileView>();
        tile.Background = Make.Tiled(tile, "Background", 8, 8);
        tile.InnerSprite = Make.Tiled(tile, "Inner", 7, 7);
        tile.Teleporter = Make.Go("Teleporter", tile);
        tile.Doors = new List<tk2dTiledSprite>();
        // One door sprite for each EDirection value, in the order Enum.GetValues returns them,
        // each named "Door" plus the value.
        foreach (EDirection direction in System.Enum.GetValues(typeof(EDirection)))
        {
            tile.Doors.Add(Make.Tiled(tile, "Door" + direction, 2, 2));
        }
        MinimapTile = tile.gameObject;

        BuffInfo = Make.Fill(Prefab("BuffInfo").AddComponent<global::BuffInfo>()).gameObject;
        // The one plain sprite used for the egg-breaking particles and the level-up animations.
        Effect = Prefab("Effect");
        Effect.AddComponent<tk2dSprite>();
    }
}
