// The warden's script (dialogue, choice, flags, variables, granted key), the chest, the locked door and the
// plate behind it, all in the stronghold of the debug start (player at x=240; the warden at 1000, the chest at 1080,
// the door at 1520, the plate at 1580).
using System.Linq;
using UnityEngine;
using Xunit;

public class InteractTests : Play
{
    /// <summary>
    /// Static shortcuts read each time, so they follow whatever game the test has just started.
    /// </summary>
    static ProgressManager Progress => ProgressManager.Instance;
    static InventoryManager Inventory => PlayerController.Instance.Inventory;
    static BaseItem Key => Content.StrongholdKey.GetComponent<BaseItem>();
    static BaseItem Cake => Content.ChestItem.GetComponent<BaseItem>();

    [Fact]
    public void WardenGrantsTheKeyTheChestItsItemAndTheKeyOpensTheDoor()
    {
        Game.Start(true);
        Keys("right 190", "interact");
        Assert.Contains("Warden Ivo\nWelcome to the stronghold, keeper.", Screen);
        // He turns to the player, who comes from the left.
        Assert.Equal(-1, Object.FindObjectsOfType(typeof(NPC)).Cast<NPC>().Single(n => n.Name == "Warden Ivo").transform.localScale.x);
        Keys("confirm");
        Assert.Contains("Need something?\n> Ask for the key\n  Just chatting", Screen);
        Keys("confirm");
        Assert.Contains("Obtained Stronghold Key", Screen);
        // The flag and the key come from choosing the first option.
        Assert.True(Progress.GetBool("WardenGaveKey"));
        Assert.Equal(1, Inventory.GetItemQuantity(Key));
        Keys("confirm");
        Assert.Contains("One door, one key. Use it well.", Screen);
        Keys("confirm");
        Assert.DoesNotContain("Need something?", Screen);

        // From the warden at 1000 on to the chest at 1080.
        Keys("right 21", "interact");
        Assert.Contains("Obtained Honey Cake", Screen);
        Assert.Equal(1, Inventory.GetItemQuantity(Cake));
        // The chest's activation is stored under 501 on the current map entry; the reload test
        // expects it still to count.
        Assert.True(PlayerController.Instance.Minimap.CurrentEntry.IsInteractableActivated(501));
        // Opening the door at 1520 uses up the key, and the door list then holds only entries that
        // compare equal to null.
        Keys("confirm", "right 120", "interact", "wait 20");
        Assert.Equal(0, Inventory.GetItemQuantity(Key));
        Assert.DoesNotContain(GameController.Instance.Doors, d => d != null);

        // Through the open door onto the plate at 1580.
        Keys("right 18");
        Assert.Contains("Click! Something rumbles far away.", Screen);
        Assert.True(Progress.GetBool("PlateClicked"));
    }

    [Fact]
    public void ChattingCountsTheTalksAndTheVariableConditionPicksTheOtherGreeting()
    {
        Game.Start(true);
        // 'down' picks 'Just chatting', which counts the talk but sets no flag and grants no key.
        Keys("right 190", "interact", "confirm", "down", "confirm");
        Assert.Contains("Come back when you need something.", Screen);
        Assert.Equal(1, Progress.GetInt("WardenTalks"));
        Assert.False(Progress.GetBool("WardenGaveKey"));
        Assert.Equal(0, Inventory.GetItemQuantity(Key));
        Keys("confirm", "interact");
        Assert.Contains("Back again? Make up your mind.", Screen);
        Assert.DoesNotContain("Welcome", Screen);
        // The third greeting leaves WardenTalks at 1, so only the chatting choice counted.
        Keys("confirm", "confirm", "confirm", "confirm", "interact");
        Assert.Contains("That key opens the door to the east.", Screen);
        Assert.Equal(1, Progress.GetInt("WardenTalks"));
        // A clip that loops a section never stops, so a script node playing it finishes at once.
        var actor = new GameObject("Actor");
        var animator = actor.AddComponent<tk2dSpriteAnimator>();
        animator.Library = actor.AddComponent<tk2dSpriteAnimation>();
        animator.Library.clips = new[] { new tk2dSpriteAnimationClip { name = "dance", wrapMode = tk2dSpriteAnimationClip.WrapMode.LoopSection } };
        var play = ScriptableObject.CreateInstance<PlayAnimationAction>();
        play.Target = actor;
        play.AnimName = "dance";
        play.StartNode(null);
        Assert.True(play.IsFinished());
    }

    [Fact]
    public void DoorWithoutTheKeySaysLockedAndBlocksTheWay()
    {
        Game.Start(true);
        Keys("right 330", "interact");
        Assert.Contains("Locked\nKeeper Stronghold key required", Screen);
        Keys("confirm", "right 30");
        // The door at 1520 still stops the player short of it.
        Assert.True(PlayerController.Instance.transform.position.x < 1510);
        // The unopened door is the only one listed.
        Assert.Single(GameController.Instance.Doors);
    }

    [Fact]
    public void ChestDoorAndPlateStayDoneAndTheLoadScriptRunsAgainWhenTheAreaIsLoadedAgain()
    {
        Game.Start(true);
        // The area's load script has run once, for the debug start.
        Assert.Equal(1, Progress.GetInt("StrongholdLoads"));
        Inventory.AddItem(Key, 1);
        // 190 + 21 steps reach the chest; then the door is opened with the key and the plate
        // stepped on, as in the first test.
        Keys("right 211", "interact", "confirm", "right 120", "interact", "wait 20", "right 18", "confirm");
        Assert.True(Progress.GetBool("PlateClicked"));

        // The same scene is loaded again; the test expects the player back at 240 whatever the
        // zero position passed.
        GameController.Instance.StartSceneChange(Content.InteractScene, Vector2.zero, GameController.SceneChangeType.ScriptedSceneChange, 0.2f);
        Keys("wait 30");
        Assert.Equal(2, Progress.GetInt("StrongholdLoads"));
        Assert.Equal(240, PlayerController.Instance.transform.position.x);
        Keys("right 211", "interact");
        // The chest, once opened, gives nothing again and the cake count stays at one.
        Assert.DoesNotContain("Obtained Honey Cake", Screen);
        Assert.Equal(1, Inventory.GetItemQuantity(Cake));
        Keys("right 140");
        // Past 1590 means the door stays open, and no message means the plate does not fire again.
        Assert.True(PlayerController.Instance.transform.position.x > 1590);
        Assert.DoesNotContain("Click!", Screen);
    }
}
