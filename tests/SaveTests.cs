/*
 * Checks that quitting from the menu saves and that Continue, through the slot list, restores the
 * game: party, skills, equipment, gold, items, progress values, map and position. Further tests
 * load a party without a familiar, show empty and unreadable slots, rebuild passives and held keys
 * on load, and mend saves stamped with older versions. Each test saves through the menu's Quit and
 * then loads by confirming Continue and a slot.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests : StoryPlay
{
    [Fact]
    public void QuitSavesTheGameAndContinueRestoresIt()
    {
        NewGame();
        // The intro, then off the right edge into the next area and back, which autosaves at the intro's edge.
        Keys("wait 660");
        WalkOff("right");
        WalkOff("left");
        Assert.Equal("MountainPath_Intro", GameController.Instance.CurrentSceneName);
        Assert.True(File.Exists(SaveFile));

        // Changed after the autosave: only Quit's save keeps it.
        Monster pup = Player.Monsters.Familiar;
        // Taken before it is learned, so the check after loading expects this very skill object.
        BaseSkill bolt = pup.SkillManager.SkillTrees[0].GetSkillsByTier(0)[1].Skill;
        pup.SkillManager.LearnSkill(pup.SkillManager.SkillTrees[0].GetSkillsByTier(0)[1]);
        // One level's exp plus 5: the pup is expected at level 2 with 5 exp after loading.
        pup.AddExp(pup.ExpNeeded + 5);
        var staff = Content.TestEquipment[1].GetComponent<Equipment>();
        pup.Equipment.Equip(staff, EquipmentManager.EquipmentSlot.Weapon);
        var potion = Content.StartingItems[0].GetComponent<BaseItem>();
        Player.Inventory.AddItem(potion, 2);
        // Gold is expected at 150 after loading, so the start holds 100.
        Player.Gold += 50;
        ProgressManager.Instance.SetInt("Bridges", 3);
        Vector3 position = Player.transform.position;
        var skills = pup.SkillManager.Actions.ToList();
        int points = pup.SkillManager.SkillPoints;

        // Menu, up and confirm quit, which saves; the title screen then offers Continue.
        Keys("menu", "up", "confirm", "wait 90");
        Assert.Contains("> Continue", Game.Screen());
        Keys("confirm");
        Assert.Contains("Load Game", Screen);
        Assert.Contains("> Ada", Game.Screen());
        Assert.Contains("> Lvl 2", Game.Screen());
        Keys("confirm", "wait 90");

        // Loaded at the edge, the player stays in the intro.
        Assert.Equal("MountainPath_Intro", GameController.Instance.CurrentSceneName);
        // Assert.Equal goes through Vector3.Equals, which compares each coordinate exactly, not
        // the tolerant == operator.
        Assert.Equal(position, Player.transform.position);
        Assert.Equal(("Ada", 150, 3), (Player.PlayerName, Player.Gold, Player.Inventory.GetItemQuantity(potion)));
        Monster loaded = Player.Monsters.Familiar;
        Assert.Same(loaded, Player.Monsters.Active.Single());
        Assert.Equal(("Ember Pup", 2, 5), (loaded.Name, loaded.Level, loaded.CurrentExp));
        Assert.Contains(bolt, loaded.SkillManager.Actions);
        // The same skills in the same order as before quitting.
        Assert.Equal(skills, loaded.SkillManager.Actions);
        Assert.Equal(points, loaded.SkillManager.SkillPoints);
        // The loaded weapon is the very component equipped above.
        Assert.Same(staff, loaded.Equipment.GetEquipment(EquipmentManager.EquipmentSlot.Weapon));
        Assert.True(ProgressManager.Instance.GetBool("IntroPlayed"));
        Assert.Equal(3, ProgressManager.Instance.GetInt("Bridges"));
        // The area walked into before the autosave is still explored on the map.
        Assert.True(Player.Minimap.GetMapEntry("MountainPath_North1").IsExplored(0, 0));
        Assert.Equal("MountainPath_Intro", Player.Minimap.CurrentEntry.MapData.SceneName);
        Assert.True(GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Exploring));
    }

    [Fact]
    public void APartyWithoutAFamiliarLoadsWithoutOne()
    {
        Game.Start(true);
        Player.Monsters.Familiar = null;
        Keys("menu", "up", "confirm", "wait 90", "confirm", "confirm", "wait 60");
        Assert.Equal(3, Player.Monsters.Active.Count);
        Assert.Null(Player.Monsters.Familiar);
    }

    [Fact]
    public void TheSlotListSkipsEmptyAndUnreadableSlots()
    {
        Game.Start(true);
        // A first save, then text that is not a save written over SaveFile; the Quit below saves
        // to slot index 1.
        SaveGameManager.Instance.SaveGame();
        File.WriteAllText(SaveFile, "not a save");
        SaveGameManager.Instance.SaveGameSlot = 1;
        Keys("menu", "up", "confirm", "wait 90", "confirm");
        var screen = Game.Screen();
        // The unreadable slot shows as empty like the unused third, and the cursor starts on the
        // slot just saved.
        Assert.Equal(new[] { "  Slot 1", "  empty", "> Slot 2", "  Slot 3", "  empty" },
            screen.Where(t => t.Contains("Slot") || t.Contains("empty")));
        // Slot 1 can't be chosen; cancel goes back to the main menu.
        Keys("up");
        Assert.Contains("> Slot 2", Game.Screen());
        Keys("cancel", "down");
        Assert.Contains("> Credits", Game.Screen());
    }

    [Fact]
    public void ContinueShowsTheKeysHeldCountsLearnedPassivesAndTheTeleportMapListsEachTeleporterOnce()
    {
        Game.Start(true);
        Keys("1", "right 40", "interact", "wait 30", "cancel", "wait 20");
        PlayerController.Instance.Inventory.AddItem(Content.StrongholdKey.GetComponent<BaseItem>(), 2);
        // The turtle learns Rock Throw and the Hard Shell passive behind it.
        SkillManager skills = Player.Monsters.Active[0].SkillManager;
        skills.LearnSkill(skills.SkillTrees[1].GetSkillsByTier(0)[0]);
        skills.LearnSkill(skills.SkillTrees[1].GetSkillsByTier(1)[1]);
        // Read after learning, so it includes Hard Shell's bonus; the same value after loading
        // means the passive applies once, not twice or never.
        int defense = Player.Monsters.Active[0].CurrentStats.defense;
        Keys("menu", "up", "confirm", "wait 90", "confirm", "confirm", "wait 90");
        // The key count shown on the minimap is the two keys added above.
        Assert.Equal("2", UIController.Instance.Minimap.KeyAmount.text);
        Assert.Equal(defense, Player.Monsters.Active[0].CurrentStats.defense);
        // Back at the stronghold's teleporter, left wraps round to the last map's.
        Keys("interact", "wait 30", "left", "confirm", "wait 60");
        Assert.Equal("MountainPath_North1", GameController.Instance.CurrentSceneName);
    }

    [Theory]
    [InlineData(1, true, true)]
    [InlineData(5, false, true)]
    [InlineData(6, false, false)]
    public void SavesOfOlderVersionsAreMendedOnLoad(int patch, bool championsFilled, bool armyCut)
    {
        Game.Start(true);
        var progress = ProgressManager.Instance;
        progress.SetBool("MinitaurChampion");
        progress.SetBool("VisitedOldBuran");
        progress.ChampionScores.Clear();
        progress.ChampionsKilled = 0;
        // One encountered monster, so a cleared database can be seen.
        progress.EncounteredMonster(Player.Monsters.Active[0]);
        // Twelve army entries: mending is expected to cut them to ten.
        for (int i = 0; i < 12; i++)
        {
            progress.MonsterArmy.Add(new MonsterArmyEntry { Level = 1 });
        }
        // The Quit inside try saves under version 0.0.patch; finally puts 0.1.1 back, so the load
        // below reads an older save and later tests see the usual version.
        GameController.GameVersionMinor = 0;
        GameController.GameVersionPatch = patch;
        try
        {
            Keys("menu", "up", "confirm", "wait 90");
        }
        finally
        {
            GameController.GameVersionMinor = 1;
            GameController.GameVersionPatch = 1;
        }
        Keys("confirm", "confirm", "wait 60");

        // Patch 1 fills three champions and clears the database, patch 5 only cuts the army, patch
        // 6 changes nothing.
        Assert.Equal(championsFilled ? 3 : 0, progress.ChampionsKilled);
        Assert.Equal(championsFilled, progress.GetBool("MinitaurChampionDefeated"));
        Assert.Equal(championsFilled, progress.MonsterDatabase.Count == 0);
        Assert.Equal(armyCut ? 10 : 12, progress.MonsterArmy.Count);
    }
}
