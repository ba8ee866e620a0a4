// The scenes the engine would load from scene files: each is registered with the code that makes its objects.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    /// <summary>
    /// Registers the two fixed scenes, then one scene per area under the name in that area's data,
    /// each paired with the code that builds it.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("MainMenu", BuildMainMenu);
        SceneManager.Register("MainScene", BuildMainScene);
        foreach (Area area in Content.Areas)
        {
            // A local copy gives each closure its own area, so every area scene builds its own
            // area rather than a shared one.
            Area a = area;
            SceneManager.Register(a.Data.SceneName, () => BuildArea(a));
        }
    }

    /// <summary>
    /// The title screen: its list, the save slot screen and the credits, placed around the camera's spot (0, 0).
    /// </summary>
    static void BuildMainMenu()
    {
        var menu = Make.Go("MainMenu").AddComponent<MainMenu>();
        menu.CameraOffset = Vector3.zero;

        menu.MenuList = Make.List(menu, "MenuList", -140, -40);
        menu.ButtonNewGame = Make.Item(menu.MenuList, "NewGame", "New Game");
        menu.ButtonContinue = Make.Item(menu.MenuList, "Continue", "Continue");
        menu.ButtonCredits = Make.Item(menu.MenuList, "Credits", "Credits");
        menu.ButtonExit = Make.Item(menu.MenuList, "Exit", "Exit");

        // The two menus are linked both ways so each can reach the other.
        var saves = Make.Go("SaveGameMenu", menu, 90, 0).AddComponent<SaveGameMenu>();
        menu.SaveGameMenu = saves;
        saves.MainMenu = menu;
        // The slot screen shows itself only through its list, so both sit on one object.
        saves.MenuList = Make.ListOn(saves.gameObject, null, 3);
        saves.HeaderText = Make.Text(saves, "Header", 0, 90);
        saves.SaveGameSlots = new List<SaveGameSlot>();
        // Three slots, indices 0 to 2, which SaveSlot names Slot1 to Slot3.
        for (int i = 0; i < 3; i++)
        {
            saves.SaveGameSlots.Add(SaveSlot(saves.MenuList, i));
        }

        // Credits are linked both ways with the main menu, like the save screen.
        var credits = Make.Go("Credits", menu).AddComponent<Credits>();
        menu.Credits = credits;
        credits.MainMenu = menu;
        credits.Background = Make.Sliced(credits, "Background", 480, 320);
        // Two pages, each given as a title line and a text line.
        credits.CreditsEntries = new List<CreditsEntry>
        {
            CreditsPage(credits, "Entry1", "Made by", "The team of this game"),
            CreditsPage(credits, "Entry2", "Thank you", "for playing!"),
        };
    }

    static SaveGameSlot SaveSlot(MenuList list, int index)
    {
        // Names count from 1, so index 0 gives "Slot1" and the label "Slot 1".
        var go = Make.Go("Slot" + (index + 1), list);
        var item = Make.Item<MenuListItem>(go, "Slot " + (index + 1), 200, 50);
        var slot = go.AddComponent<SaveGameSlot>();
        slot.MenuListItem = item;
        slot.EmptyTag = Make.Text(slot, "Empty", 40, 0, "empty");
        // Root holds the player sprite, name and monster icons, while the empty tag sits directly
        // on the slot outside Root.
        slot.Root = Make.Go("Root", slot);
        slot.PlayerSprite = Make.Sprite<tk2dSprite>(slot.Root.transform, "PlayerSprite", -60, 0);
        slot.PlayerAnimator = slot.PlayerSprite.gameObject.AddComponent<tk2dSpriteAnimator>();
        slot.PlayerName = Make.Text(slot.Root.transform, "PlayerName", -40, 10);
        slot.Monsters = new List<SaveGameMonster>();
        // Six icons, 22 apart from x = -40, so the first sits at -40 and the sixth at 70.
        for (int i = 0; i < 6; i++)
        {
            var monster = Make.Go("Monster" + (i + 1), slot.Root.transform, -40 + i * 22, -10).AddComponent<SaveGameMonster>();
            monster.MonsterSprite = Make.Sprite<tk2dSprite>(monster, "Sprite");
            monster.MonsterAnimator = monster.MonsterSprite.gameObject.AddComponent<tk2dSpriteAnimator>();
            monster.Level = Make.Text(monster, "Level", 0, -8);
            slot.Monsters.Add(monster);
        }
        return slot;
    }

    /// <summary>
    /// Each line becomes a text mesh 16 lower than the one before; no lines give an entry with an
    /// empty Contents list.
    /// </summary>
    static CreditsEntry CreditsPage(Credits credits, string name, params string[] lines)
    {
        var entry = Make.Go(name, credits).AddComponent<CreditsEntry>();
        entry.Contents = new List<tk2dTextMesh>();
        for (int i = 0; i < lines.Length; i++)
        {
            // Line i sits at y = 20 - 16i, so "Line1" is at 20 and "Line2" at 4.
            entry.Contents.Add(Make.Text(entry, "Line" + (i + 1), 0, 20 - i * 16, lines[i]));
        }
        return entry;
    }
}
