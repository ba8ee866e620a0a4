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
        Assert.Equal(new[] { "> New Game", "  Continue (disabled)", "  Credits", "  Exit" }, screen.Take(4));
        Assert.Contains("build 0.1.1", screen);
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
