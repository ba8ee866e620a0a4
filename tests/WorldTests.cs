// Map and teleport, champions, arena and army, audio: from the debug start in the stronghold, where
// "right 40" reaches the teleporter and each further "right 10" the next NPC (champions, arena, army, bard, a champion).
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test begins with Game.Start(true) and works only through key strings, then reads Screen,
/// the game singletons and the AudioSource log.
/// </summary>
public class WorldTests : Play
{
    static GameStateManager State => GameController.Instance.GameState;
    /// <summary>
    /// Read after a menu or fight closes, to show that control is back in free walking.
    /// </summary>
    static bool Exploring => State.State.IsState(GameStateManager.GameStates.Exploring);
    /// <summary>
    /// Reads the Monster on the i-th champion prefab; the tests use it to record kills and scores
    /// and to match names on screen.
    /// </summary>
    static Monster Champion(int i) => Content.Champions[i].GetComponent<Monster>();

    // Walks from the spawn to the stronghold's NPC number n (0 the teleporter) and interacts.
    void InteractAt(int n)
    {
        Keys("right 40");
        // With n = 0 the loop never runs and the player interacts at the teleporter; n = 3 walks
        // right 40 and then three steps of right 10.
        for (int i = 0; i < n; i++)
        {
            Keys("right 10");
        }
        // The wait lets the dialogue or menu open before the caller reads Screen.
        Keys("interact", "wait 30");
    }

    [Fact]
    public void MapShowsExploredCellsAndTheTeleporterTakesThePlayerToAnother()
    {
        Game.Start(true);
        Keys("1", "right 40", "menu", "wait 20", "down", "down", "down", "down", "down", "confirm", "wait 20");
        MapMenu map = UIController.Instance.IngameMenu.Map;
        int explored = PlayerController.Instance.Minimap.Entries.Sum(e => e.Explored.Count(x => x));
        // Six cells are explored across all minimap entries, and the map must draw exactly one
        // tile view for each of them.
        Assert.Equal(6, explored);
        Assert.Equal(explored, map.Root.GetComponentsInChildren<MinimapTileView>().Length);
        // The first Cancel closes the map and the second closes the menu, which leaves the player
        // at the teleporter reached by right 40.
        Keys("cancel", "wait 20", "cancel", "wait 20");

        // Teleporters by map x: stronghold, intro, north; left from the stronghold's wraps round to the north's.
        Keys("interact", "wait 20", "left", "confirm", "wait 60");
        Assert.Equal("MountainPath_North1", GameController.Instance.CurrentSceneName);
        Assert.Equal(300f, PlayerController.Instance.transform.position.x, 0);
        Assert.True(Exploring);
        Assert.Contains("Mountain Path", Screen);
        // Teleporting writes a save: exactly one file matching *Savegame1.dat must exist in Home.
        Assert.Single(Directory.GetFiles(Home, "*Savegame1.dat"));
    }

    [Fact]
    public void MinimapMarksTheCellsWalkedThroughAndTheTeleportMapClosesOnItsOwnTeleporter()
    {
        Game.Start(true);
        MinimapManager minimap = PlayerController.Instance.Minimap;
        Assert.True(minimap.CurrentEntry.IsExplored(0, 0));
        // At spawn only the starting cell is explored; its right-hand neighbour is not yet.
        Assert.False(minimap.CurrentEntry.IsExplored(1, 0));
        int shown = UIController.Instance.Minimap.GetComponentsInChildren<MinimapTileView>().Length;

        // Right 90 carries the player into cell (1, 0), which marks it explored and adds exactly
        // one tile view to the on-screen minimap.
        Keys("right 90");
        Assert.Equal(new Vector2(1, 0), minimap.PlayerPosition);
        Assert.True(minimap.CurrentEntry.IsExplored(1, 0));
        Assert.Equal(shown + 1, UIController.Instance.Minimap.GetComponentsInChildren<MinimapTileView>().Length);

        // Back at the teleporter, confirming the one the player stands on only closes the map; so does Cancel.
        Keys("left 71", "interact", "wait 20", "confirm", "wait 20");
        Assert.True(Exploring);
        Assert.Equal("KeeperStronghold_ChampionChallenge", GameController.Instance.CurrentSceneName);
        Keys("interact", "wait 20", "cancel", "wait 20");
        Assert.True(Exploring);
    }

    [Fact]
    public void ChampionChallengeListsBeatenChampionsAndStartsARematchWithTheBossTrack()
    {
        Game.Start(true);
        // Records the first champion as beaten with score 2, so the challenge NPC has an entry to
        // list.
        ProgressManager.Instance.ChampionKilled(Champion(0), 2);
        InteractAt(1);
        // At this rank the rematch uses the champion's own level, 12.
        Assert.Contains("Lvl 12", Screen);
        Assert.Contains("> Horned Brute", Screen);

        Keys("confirm", "wait 20");
        Assert.Contains("Challenge Horned Brute?", Screen);
        Keys("confirm", "wait 60");
        Assert.Equal(EEncounterType.ChampionChallenge, CombatController.Instance.CurrentEncounter.EncounterType);
        Assert.Equal("Horned Brute", CombatController.Instance.Enemies.Single().Name);
        Assert.Equal(12, CombatController.Instance.Enemies[0].Level);
        // From the first pause onward, the log must read: pause the area track, stop with none,
        // then play Boss.
        Assert.Equal(new[] { "pause KeeperStronghold", "stop none", "play Boss" }, AudioSource.Log.SkipWhile(l => !l.StartsWith("pause")).Take(3));
    }

    [Fact]
    public void KeeperRankFollowsTheChampionCountAndRaisesTheRematchLevel()
    {
        Game.Start(true);
        KeeperRank rank = PlayerController.Instance.Rank;
        var condition = ScriptableObject.CreateInstance<RankCondition>();
        condition.RequiredRank = EKeeperRank.KeeperNovice;
        (int champions, EKeeperRank rank, int toNext)[] steps =
        {
            (0, EKeeperRank.KeeperAspirant, 3), (2, EKeeperRank.KeeperAspirant, 1), (3, EKeeperRank.KeeperNovice, 2),
            (4, EKeeperRank.KeeperNovice, 1), (5, EKeeperRank.KeeperSeeker, 2), (14, EKeeperRank.KeeperDragoon, 1),
            (15, EKeeperRank.KeeperMaster, 0), (16, EKeeperRank.KeeperMaster, 0),
        };
        // The loop only appends, so the step counts must rise; every entry reuses champion 0's ID,
        // and the rank follows the number of entries. For example, 2 entries give Aspirant with 1
        // more needed, since Novice starts at 3.
        foreach (var step in steps)
        {
            while (ProgressManager.Instance.ChampionScores.Count < step.champions)
            {
                ProgressManager.Instance.ChampionScores.Add(new ChampionScore { ChampionId = Champion(0).ID, Score = 1 });
            }
            Assert.Equal(step.rank, rank.GetKeeperRank());
            Assert.Equal(step.toNext, rank.GetChampionsRequiredForNextRank());
            // The condition requires Novice, so it is false for Aspirant and true from 3 entries
            // on.
            Assert.Equal(step.rank >= EKeeperRank.KeeperNovice, condition.Evaluate());
        }

        // Seeker's floor (15) lifts a champion whose own level is 12.
        ProgressManager.Instance.ChampionScores.RemoveRange(5, 11);
        InteractAt(1);
        Assert.Contains("Lvl 15", Screen);
    }

    [Fact]
    public void BeatingTheThreeChampionsRaisesTheKeeperRankAfterTheLastWin()
    {
        Game.Start(true);
        // Right 40 plus four steps of right 10 stops at the bard, so each loop step of right 10
        // reaches the next of the three champions beyond it.
        Keys("right 40", "right 10", "right 10", "right 10", "right 10");
        for (int i = 0; i < 3; i++)
        {
            Assert.DoesNotContain("Rank increased!", Screen);
            Keys("right 10", "interact", "wait 30");
            // The champions are met in order at levels 12, 16 and 14.
            Assert.Contains("Lvl " + new[] { 12, 16, 14 }[i] + " " + Champion(i).Name, Screen);
            Keys("wait 60", "confirm", "down", "confirm", "down", "confirm", "wait 60", "o", "wait 90");
            // The result, the rewards, the experience.
            Keys("confirm", "wait 60", "confirm", "wait 60", "confirm", "wait 60");
        }
        // The message must not appear after the first two wins, only after the third, when three
        // champions make Novice.
        Assert.Contains("Rank increased!", Screen);
        Assert.Equal(EKeeperRank.KeeperNovice, PlayerController.Instance.Rank.GetKeeperRank());
    }

    [Fact]
    public void InfinityArenaStartsRoundsOfRandomEnemiesAndPaysByTheLevelReached()
    {
        Game.Start(true);
        InteractAt(2);
        Assert.Contains("Start a new Infinity Arena run?", Screen);
        Keys("confirm", "wait 60");
        InfinityArenaNPC arena = CombatController.Instance.InfinityArenaNPC;
        for (int round = 0; round < 4; round++)
        {
            Assert.Equal(EEncounterType.InfinityArena, CombatController.Instance.CurrentEncounter.EncounterType);
            var enemies = CombatController.Instance.Enemies;
            // Each round must bring exactly three enemies at the arena's current level, and that
            // level must rise after each win.
            Assert.Equal(3, enemies.Count);
            // The three ratings add up to 4..6, so the rating-5 monster never fits beside two others.
            Assert.InRange(enemies.Sum(m => m.DifficultyRating), 4, 6);
            Assert.DoesNotContain(enemies, m => m.Name == "Ash Drake");
            Assert.All(enemies, m => Assert.Equal(arena.CurrentLevel, m.Level));
            int level = arena.CurrentLevel;
            Keys("confirm", "down", "confirm", "down", "confirm", "wait 60", "o", "wait 90", "confirm", "wait 90");
            Assert.True(arena.CurrentLevel > level);
        }

        // The party falls in the fifth round: the run ends at level 30, which pays 7 commons (4 rows) and 4 loot boxes.
        var commons = arena.LowRewards.Distinct().Select(r => r.GetComponent<BaseItem>()).ToList();
        int Held() => commons.Sum(item => PlayerController.Instance.Inventory.GetItemQuantity(item));
        int held = Held();
        Keys("confirm", "down", "confirm", "down", "confirm", "wait 60");
        // Alternates Confirm and a 40-frame wait through the defeat screens, with a cap of 200
        // steps so that a missing message cannot loop forever.
        for (int i = 0; i < 200 && !Screen.Contains("You reached level 30 in the Infinity Arena!"); i++)
        {
            Keys(i % 2 == 0 ? "confirm" : "wait 40");
        }
        Keys("confirm", "wait 20");
        Assert.Equal(held + 7, Held());
        Assert.Equal(4, PlayerController.Instance.Inventory.GetItemQuantity(arena.LootBox.GetComponent<BaseItem>()));
        // The chest is listed without the cursor; the cursor rests on Continue.
        Assert.Contains("  Arena Chest", Game.Screen());
        Assert.Contains("> Continue", Game.Screen());
        Keys("confirm", "wait 20");
        Assert.True(Exploring);
    }

    [Fact]
    public void MonsterArmyTakesReserveMonstersWhileItHasRoom()
    {
        Game.Start(true);
        MonsterManager party = PlayerController.Instance.Monsters;
        for (int i = 0; i < 5; i++)
        {
            party.AddMonsterByPrefab(Content.TestMonsters[1]);
        }
        // Of the five monsters added, only two are expected in reserve.
        Assert.Equal(2, party.Inactive.Count);
        for (int i = 0; i < 8; i++)
        {
            // Eight entries at level 5 give an army of 8 out of 10 and a strength of 40.
            ProgressManager.Instance.MonsterArmy.Add(new MonsterArmyEntry { Level = 5 });
        }
        InteractAt(3);
        Assert.Contains("Army 8/10", Screen);
        // The first reserve monster is listed first, under the cursor.
        Assert.Contains("> Wind Sprite", Screen);

        Keys("confirm", "wait 20");
        Assert.Contains("Send Wind Sprite to the army?", Screen);
        Monster sent = party.Inactive[0];
        Keys("confirm", "wait 20");
        // The new army entry keeps the level of the monster that was sent.
        Assert.Equal(sent.Level, ProgressManager.Instance.MonsterArmy.Last().Level);
        Assert.DoesNotContain(sent, party.Inactive);
        Assert.Contains("Army 9/10", Screen);
        // The strength is 8 × 5 = 40 from the existing entries plus the level of the monster just
        // sent.
        Assert.Contains("Strength " + (40 + sent.Level), Screen);

        // The tenth fills the army: the last reserve monster can no longer be picked.
        Keys("confirm", "wait 20", "confirm", "wait 20");
        Assert.Empty(party.Inactive);
        Assert.Equal(10, ProgressManager.Instance.MonsterArmy.Count);
        // Adds a reserve monster after the army is full, so that reopening the menu shows it as
        // disabled.
        party.AddMonsterByPrefab(Content.TestMonsters[1]);
        Keys("cancel", "wait 20");
        Assert.True(Exploring);
        Keys("interact", "wait 30");
        Assert.Contains("Wind Sprite (disabled)", Screen);
    }

    [Fact]
    public void MusicFollowsTheAreaTheFightAndTheBardAndSoundsPlay()
    {
        Game.Start(true);
        Assert.Contains("play KeeperStronghold", AudioSource.Log);
        // The fifth NPC from the teleporter is a champion, so this fight plays the boss track.
        InteractAt(5);
        Keys("wait 90", "confirm", "down", "confirm", "down", "confirm", "wait 60");
        Assert.Equal("play Boss", AudioSource.Log.Last(l => l.StartsWith("play")));
        Assert.Contains("oneshot MenuConfirm", AudioSource.Log);
        // Clears the log so that the check below sees only what happens after the fight.
        AudioSource.Log.Clear();
        Keys("o", "wait 90", "confirm", "wait 60", "confirm", "wait 60", "confirm", "wait 60", "confirm", "wait 60");
        // After the win and its result screens, the area track is only unpaused, and nothing new
        // is played.
        Assert.Equal(new[] { "unpause KeeperStronghold" }, AudioSource.Log.Where(l => l.StartsWith("unpause") || l.StartsWith("play")));
        Assert.True(ProgressManager.Instance.WasChampionKilled(Champion(0)));

        // The bard's script swaps the area music; asking again for the same tune does not restart it.
        Keys("left 10", "interact", "wait 20", "interact", "wait 20");
        // Exactly one play entry for the bard's tune, so the second request does not restart it.
        Assert.Single(AudioSource.Log, "play BardSong");
    }

    [Fact]
    public void ARegularFightPlaysTheCombatTrackAndResumesTheAreaMusicAfter()
    {
        Game.Start(true);
        // Walking left from the spawn starts a normal encounter; the 90-frame wait lets it begin.
        Keys("left 30", "wait 90");
        Assert.Equal(EEncounterType.Normal, CombatController.Instance.CurrentEncounter.EncounterType);
        // The same pause, stop and play sequence as for a champion, but with the Combat track.
        Assert.Equal(new[] { "pause KeeperStronghold", "stop none", "play Combat" }, AudioSource.Log.SkipWhile(l => !l.StartsWith("pause")).Take(3));
        Keys("confirm", "down", "confirm", "down", "confirm", "wait 60", "o", "wait 90");
        Keys("confirm", "wait 60", "confirm", "wait 60", "confirm", "wait 60", "confirm", "wait 60");
        Assert.True(Exploring);
        // The last music entry is the area track being unpaused, not played again.
        Assert.Equal("unpause KeeperStronghold", AudioSource.Log.Last(l => l.StartsWith("unpause") || l.StartsWith("play")));
    }
}
