/*
 * Drives the game from its start with key strings and reads back screen text and game singletons.
 * The plain start is checked for its main menu and credits, tweens for their timing on a fresh
 * sprite, and the debug start for its scene, gold, party and cheat keys; every test calls
 * Game.Start first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void MainMenuShowsItsEntriesAndExitEndsTheGame()
    {
        Game.Start(false);
        var screen = Game.Screen();
        // Only the first four screen lines are compared; the leading "> " marks the cursor, and
        // after Game.Start(false) Continue is listed as disabled.
        Assert.Equal(new[] { "> New Game", "  Continue (disabled)", "  Credits", "  Exit" }, screen.Take(4));
        Assert.Contains("build 0.1.1", screen);
        // Three Downs reach Exit from New Game, so the cursor stops on the disabled Continue
        // instead of skipping it.
        Keys("down", "down", "down", "confirm");
        Assert.True(Game.Quit);
    }

    [Fact]
    public void CreditsShowTheirEntriesThenTheMainMenuAgain()
    {
        Game.Start(false);
        Keys("down", "down", "confirm", "wait 30");
        Assert.Contains("Made by", Screen);
        Keys("wait 600");
        Assert.DoesNotContain("Made by", Screen);
        Assert.DoesNotContain("Thank you", Screen);
        Keys("up", "up", "confirm");
        Assert.Contains("Slot 1", Screen);
    }

    [Fact]
    public void TweensQueuedOnAnIdleObjectStartAtOnceAndANewTweenDropsAnOldDelay()
    {
        Game.Start(false);
        var sprite = new GameObject("Tweened").AddComponent<tk2dSprite>();
        GameObject go = sprite.gameObject;
        ColorTween.QueueTween(go, Color.white, Color.black, 1f);
        ScaleTween.QueueTween(go, Vector2.one * 3, Vector2.one, 1f);
        Game.Wait(15);
        // After half of the one-second duration both tweens are halfway: red 1 to 0 gives 0.5 and
        // scale 3 to 1 gives 2, compared to one decimal place.
        Assert.Equal(0.5f, sprite.color.r, 1);
        Assert.Equal(2f, go.transform.localScale.x, 1);

        // An ended endless pulse stays ended behind a queued tween.
        ColorTween.StartTween(go, Color.white, Color.red, 1f, ColorTween.Type.PulseEndless);
        ColorTween.EndTween(go);
        ColorTween.QueueTween(go, Color.black, new Color(0, 0, 1), 1f);
        Game.Wait(15);
        // Black to blue keeps red at 0 and moves blue halfway, so the ended red pulse leaves no
        // trace.
        Assert.Equal(0f, sprite.color.r);
        Assert.Equal(0.5f, sprite.color.b, 1);

        // A tween without a delay replaces one still waiting out its delay and moves at once.
        ColorTween.StartTween(go, Color.white, Color.black, 1f, ColorTween.Type.Linear, 5f);
        ColorTween.StartTween(go, Color.white, Color.black, 1f);
        PositionTween.StartTween(go, Vector3.zero, Vector3.one, 1f, PositionTween.Type.Linear, 5f);
        PositionTween.StartTween(go, Vector3.zero, Vector3.right * 10, 1f);
        Game.Wait(15);
        Assert.Equal(0.5f, sprite.color.r, 1);
        // Both undelayed tweens are expected halfway at Wait(15): red 0.5, and x 5 of 10.
        Assert.Equal(5f, go.transform.localPosition.x, 0);
    }

    [Fact]
    public void DebugBuildStartsTheTestSetUpAndItsKeysWork()
    {
        Game.Start(true);
        var monsters = PlayerController.Instance.Monsters;
        Assert.Equal("KeeperStronghold_ChampionChallenge", GameController.Instance.CurrentSceneName);
        Assert.Equal(2500, PlayerController.Instance.Gold);
        Assert.All(monsters.Active, m => Assert.Equal(GameController.Instance.PlayerTestLevel, m.Level));
        Assert.Same(monsters.Active[2], monsters.Familiar);

        BaseItem cheat = GameController.Instance.CheatItems[0].GetComponent<BaseItem>();
        int held = PlayerController.Instance.Inventory.GetItemQuantity(cheat);
        Keys("p", "i", "1");
        Assert.All(monsters.Active, m => Assert.Equal("Training Dummy", m.Name));
        Assert.Equal(held + 1, PlayerController.Instance.Inventory.GetItemQuantity(cheat));
        Assert.All(GameController.Instance.WorldData.Maps,
            map => Assert.True(PlayerController.Instance.Minimap.GetMapEntry(map.SceneName).IsExplored(0, 0)));
    }
}
