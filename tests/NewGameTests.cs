using System.IO;
using System.Linq;
using Xunit;

// Starts a new game as a player would: New Game, the first slot, the hero name "Ada".
public abstract class StoryPlay : Play
{
    protected PlayerController Player => PlayerController.Instance;
    protected string SaveFile => Directory.GetFiles(Home, "*Savegame1.dat").SingleOrDefault();

    // Spells "Ada" in the letter grid (8 a column): A; d is five down in the fourth column; a three up; Done.
    protected static readonly string[] Ada =
    {
        "confirm", "right", "right", "right", "down", "down", "down", "down", "down", "confirm",
        "up", "up", "up", "confirm", "right", "right", "right", "down", "down", "down", "confirm",
    };

    protected void NewGame()
    {
        Game.Start(false);
        Keys("confirm", "confirm");
        Keys(Ada);
        Keys("wait 90");
    }

    // Holds left or right until the area changes, then lets it settle.
    protected void WalkOff(string key)
    {
        string scene = GameController.Instance.CurrentSceneName;
        var input = Rewired.ReInput.players.GetPlayer(0);
        input.SetAxis("Horizontal", key == "left" ? -1 : 1);
        for (int i = 0; i < 300 && GameController.Instance.CurrentSceneName == scene; i++)
        {
            Game.Wait(1);
        }
        input.SetAxis("Horizontal", 0);
        Keys("wait 30");
    }
}

public class NewGameTests : StoryPlay
{
    [Fact]
    public void NewGameNamesTheHeroAndTheIntroPlaysIntoExploring()
    {
        NewGame();
        Assert.Equal("Ada", Player.PlayerName);
        Assert.Equal("MountainPath_Intro", GameController.Instance.CurrentSceneName);
        Assert.Equal(100, Player.Gold);
        Assert.Equal("Ember Pup", Player.Monsters.Familiar.Name);
        Assert.Single(Player.Monsters.Active);
        Assert.Equal(1, Player.Inventory.GetItemQuantity(Content.StartingItems[0].GetComponent<BaseItem>()));
        // The hero stands at the intro's spot, shown again by the intro.
        Assert.True(Player.gameObject.activeSelf);
        Assert.Equal(100, Player.transform.position.x, 0);
        Assert.False(ProgressManager.Instance.GetBool("IntroPlayed"));
        Keys("wait 660");
        Assert.True(ProgressManager.Instance.GetBool("IntroPlayed"));
        Assert.True(GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Exploring));
        Keys("menu");
        Assert.Contains("Ada", Game.Screen());
        Assert.Contains("100G", Game.Screen());
    }

    [Fact]
    public void AUsedSlotAsksBeforeItIsOverwrittenAndTheNewPartyShowsAlone()
    {
        // Quit saves the debug start's party of three to the first slot.
        Game.Start(true);
        Keys("menu", "up", "confirm", "wait 90");
        Assert.True(File.Exists(SaveFile));
        Assert.Contains("> Continue", Game.Screen());
        Keys("up", "confirm", "confirm");
        Assert.Contains("Delete existing progress?", Screen);
        // No keeps the save and returns to the slots; Yes leads on to the name.
        Keys("down");
        Assert.Contains("> No", Game.Screen());
        Keys("confirm");
        Assert.DoesNotContain("Name your character", Screen);
        Keys("confirm", "confirm");
        Assert.Contains("Name your character", Screen);

        // The old party's cards are empty.
        Keys(Ada);
        Keys("wait 750", "menu");
        Assert.Equal(new[] { "  Lvl 1" }, Game.Screen().Where(t => t.Contains("Lvl")));
    }

    [Fact]
    public void TheNameMenuDeletesLettersAndNeedsOneToFinish()
    {
        Game.Start(false);
        Keys("confirm", "confirm");
        // Done (the last column's sixth entry) on an empty name does nothing.
        Keys("right", "right", "right", "right", "right", "right", "down", "down", "down", "down", "down", "confirm");
        Assert.Contains("Name your character", Screen);
        // Delete (one up) and Cancel each remove the last letter: E three times, then both.
        Keys("up", "left", "left", "left", "left", "left", "left", "confirm", "confirm", "confirm");
        Keys("right", "right", "right", "right", "right", "right", "confirm", "cancel");
        Assert.Contains("E_", Game.Screen());
        Assert.Equal("Hero", Player.PlayerName);
    }
}
