/*
 * Plays fights to their end through scripted input and checks each ending: a win pays gold by
 * stars, a Healing Tonic and experience, then leaves the encounter done; a loss returns to
 * exploring with the enemies healed and the same encounter waiting; a champion challenge records
 * its score and skips the exp screen. Two tests call CombatResult and the experience curve
 * directly, with the expected numbers worked by hand.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatEndTests : CombatPlay
{
    /// <summary>
    /// Read afresh at each use, so every assertion sees the game state at that moment.
    /// </summary>
    bool Exploring => GameController.Instance.GameState.State.IsState(GameStateManager.GameStates.Exploring);

    [Fact]
    public void VictoryShowsResultRewardsAndExpThenTheEncounterIsDone()
    {
        StartEncounterCombat();
        var enemies = Combat.Enemies.ToList();
        MonsterEncounter encounter = Combat.CurrentEncounter;
        int gold = PlayerController.Instance.Gold;
        // Expected gold per enemy: (5 + level) times a factor from 2.5 to 3.5 by rating out of 5;
        // a level-3 enemy of rating 1 gives 8 × 2.7 = 21.6, rounded to 22.
        int reward = enemies.Sum(m => Mathf.RoundToInt((5 + m.Level) * Mathf.Lerp(2.5f, 3.5f, m.DifficultyRating / 5f)));
        // Worked out before the fight, while the enemies still exist; after the win they are gone.
        int exp = enemies.Sum(m => m.GetExpReward());
        BaseItem tonic = Content.CombatPotion.GetComponent<BaseItem>();
        int tonics = PlayerController.Instance.Inventory.GetItemQuantity(tonic);
        Monster turtle = Combat.PlayerMonsters[0];
        // Five short of the next level: the win's exp lifts the turtle one level, leaving exp − 5
        // and one more skill point, as asserted below.
        turtle.CurrentExp = turtle.ExpNeeded - 5;
        int points = turtle.SkillManager.SkillPoints;

        Keys("o", "wait 60");
        Assert.Contains("Victory!", Game.Screen());
        Assert.Contains("Stars 5/5", Game.Screen());
        // Five stars pay half as much gold again.
        reward = Mathf.RoundToInt(reward * 1.5f);
        Keys("confirm");
        Assert.Equal(gold + reward, PlayerController.Instance.Gold);
        Assert.Contains("  " + reward + "G", Game.Screen());
        Assert.Contains("  Healing Tonic", Game.Screen());
        Assert.Equal(tonics + 1, PlayerController.Instance.Inventory.GetItemQuantity(tonic));

        Keys("wait 30", "confirm", "wait 30");
        Assert.Contains("Exp reward: " + exp, Game.Screen());
        Keys("confirm", "wait 30");
        Assert.Equal((11, exp - 5, points + 1), (turtle.Level, turtle.CurrentExp, turtle.SkillManager.SkillPoints));
        Assert.Contains("Lvl 11", Game.Screen());
        Keys("confirm", "wait 60");
        Assert.True(Exploring);
        Assert.False(UIController.Instance.CombatUI.ExpScreen.gameObject.activeSelf);
        // The encounter's id is expected in the recent list kept under
        // KeeperStronghold_ChampionChallenge.
        Assert.True(ProgressManager.Instance.ContainsRecentEncounter("KeeperStronghold_ChampionChallenge", encounter.ID));
        // The list was copied before the fight, so it still holds the enemies; each must now
        // compare equal to null, counted as destroyed.
        Assert.All(enemies, m => Assert.True(m == null));
        Keys("left 20");
        Assert.True(Exploring);
    }

    [Fact]
    public void DefeatEndsTheFightAndTheEncounterWaitsWithItsEnemiesRecovered()
    {
        StartEncounterCombat();
        Monster imp = Combat.Enemies[0];
        // The fighters attack; in the enemies' turn they are left at 1 health with poison, which kills them at upkeep.
        Keys("confirm", "confirm", "wait 90", "confirm", "confirm", "wait 90", "confirm", "confirm", "wait 90");
        Assert.False(Combat.IsPlayerTurn);
        Assert.True(imp.CurrentHealth < imp.MaxHealth);
        // Health and poison are set by hand so that the upkeep kills every fighter, making the
        // loss certain.
        foreach (Monster monster in Combat.PlayerMonsters)
        {
            monster.CurrentHealth = 1;
            monster.BuffManager.AddDebuff(BuffManager.DebuffType.Poison);
        }
        Keys("wait 300");
        Assert.True(Exploring);
        // The fight's menu, mana, skill tooltip and combo message have left the screen.
        Assert.Equal(new[] { "build 0.1.1" }, Game.Screen());
        Assert.False(Combat.WonCombat);
        Assert.Equal(imp.MaxHealth, imp.CurrentHealth);

        Keys("left 20", "wait 60", "confirm", "down", "confirm", "down", "confirm", "wait 60");
        // The same object, not a new spawn: the encounter kept its enemies.
        Assert.Same(imp, Combat.Enemies[0]);
        Assert.True(Combat.IsPlayerTurn);
        Assert.All(Combat.PlayerMonsters, m => Assert.Equal(m.MaxHealth, m.CurrentHealth));
        Assert.Contains("> Slash", Game.Screen());
    }

    [Fact]
    public void ChampionChallengeRecordsTheScoreAndSkipsTheExpScreen()
    {
        Game.Start(true);
        var encounter = (MonsterEncounter)Object.FindObjectsOfType(typeof(MonsterEncounter)).First(e => e.name == "ImpEncounter");
        // The imp encounter becomes a champion challenge before the player walks into it.
        encounter.EncounterType = EEncounterType.ChampionChallenge;
        Keys("left 30", "wait 60", "confirm", "down", "confirm", "down", "confirm", "wait 60", "o", "wait 60", "confirm", "wait 10");
        Monster champion = Combat.Enemies[0];
        // Five, the same as the 5/5 stars the quick win shows in the victory test.
        Assert.Equal(5, ProgressManager.Instance.GetChampionScore(champion));
        Keys("confirm", "wait 30", "confirm", "wait 60");
        Assert.DoesNotContain(Game.Screen(), t => t.StartsWith("Exp reward"));
        Assert.True(Exploring);
    }

    [Fact]
    public void ResultScoreCountsTurnsHealthAndLevelsIntoStars()
    {
        StartEncounterCombat();
        var result = new CombatResult();
        result.Reset();
        Combat.PlayerMonsters.ForEach(m => m.FinishedTurn = true);
        for (int i = 0; i < 4; i++)
        {
            result.ActionStarted(Combat.PlayerMonsters[0]);
        }
        Combat.PlayerMonsters.ForEach(m => m.CurrentHealth = m.MaxHealth / 2);
        result.OnEndPlayerTurn();
        result.OnEndPlayerTurn();
        // 315 + 2000 + 1000 = 3315 points, which is expected to earn only one star.
        result.CalculateResult();
        // Two level-3 enemies of rating 1 (350 + 2 x 350) against level 10 fighters: 30% of 1050.
        Assert.Equal((315, 2000, 1000), (result.EnemyDifficulty, result.TurnPoints, result.MonsterHealthiness));
        Assert.Equal((3315, 1), (result.TotalPoints, result.StarsGained));

        // One fighter of three acted in an unfinished turn: a third of the turn's 1500 malus.
        result.Reset();
        // Only fighter 1 is switched back; the others keep the FinishedTurn set above.
        Combat.PlayerMonsters[1].FinishedTurn = false;
        result.ActionStarted(Combat.PlayerMonsters[0]);
        result.CalculateResult();
        Assert.Equal(7500, result.TurnPoints);
        Assert.Equal(5, result.StarsGained);
        Assert.Equal(1f, result.RareLootChance);
    }

    [Fact]
    public void ExpNeededGrowsAndCarriesOverLevelUps()
    {
        Game.Start(true);
        Assert.Equal((50, 62, 372), (Monster.CalculateNeededExperience(1), Monster.CalculateNeededExperience(2), Monster.CalculateNeededExperience(10)));
        Monster turtle = PlayerController.Instance.Monsters.Active[0];
        Assert.Equal((10, 0), (turtle.Level, turtle.CurrentExp));
        // 372 fills level 10 and 465, the need at level 11, fills level 11, so 844 lifts the
        // turtle to 12 with 7 left over.
        turtle.AddExp(372 + 465 + 7);
        Assert.Equal((12, 7, Monster.CalculateNeededExperience(12), 11), (turtle.Level, turtle.CurrentExp, turtle.ExpNeeded, turtle.SkillManager.SkillPoints));
        // Level 15 is expected to take no experience: after AddExp(100) the 7 carried over stay as
        // they are.
        turtle.SetLevel(15);
        turtle.AddExp(100);
        Assert.Equal((15, 7), (turtle.Level, turtle.CurrentExp));
    }
}
