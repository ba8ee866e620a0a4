using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ExploreTests : StoryPlay
{
    Vector3 At => Player.transform.position;

    // The walking progress towards the next random encounter (a fraction of the drawn distance).
    static float EncounterProgress => (float)typeof(RandomMonsterEncounters)
        .GetField("distanceAccumulatedPercent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    float JumpHeight()
    {
        float floor = At.y, top = floor;
        Keys("confirm 5");
        // In the air no random encounter may start: it asks IsGrounded.
        Assert.False(Player.IsGrounded);
        for (int i = 0; i < 40; i++)
        {
            Game.Wait(1);
            top = Mathf.Max(top, At.y);
        }
        Assert.Equal(floor, At.y, 1);
        Assert.True(Player.Physics.Collisions.below);
        Assert.True(Player.IsGrounded);
        return top - floor;
    }

    [Fact]
    public void ThePlayerWalksJumpsAndLandsAndTheFollowerTrails()
    {
        NewGame();
        Vector3 start = At;
        Keys("left 20");
        Assert.True(At.x < start.x - 40);
        Assert.Equal(-1, Player.Direction);
        // The follower replays the path 1.5 s late: still behind, then where the player stopped.
        Assert.True(Player.Follower.transform.position.x > At.x + 20);
        Keys("wait 60");
        Assert.Equal(At.x, Player.Follower.transform.position.x, 1);
        Assert.True(JumpHeight() > 60);
    }

    [Fact]
    public void TheHighJumpBootsFromTheCheatItemsJumpHigher()
    {
        Game.Start(true);
        float plain = JumpHeight();
        Keys("i");
        Assert.True(JumpHeight() > plain + 20);
    }

    [Fact]
    public void WaterSlowsWalking()
    {
        NewGame();
        float x = At.x;
        Keys("right 10");
        float onLand = At.x - x;
        Player.transform.position = new Vector3(270, At.y, 0);
        Keys("wait 5");
        Assert.True(Player.IsInWater);
        Keys("right 10");
        Assert.Equal(0.6f * onLand, At.x - 270, 1);
    }

    [Fact]
    public void WalkingOffTheEdgeLoadsTheNeighbourAndSaves()
    {
        NewGame();
        WalkOff("right");
        Assert.Equal("MountainPath_North1", GameController.Instance.CurrentSceneName);
        // It appears one step inside the matching transition on the left edge, standing on the floor.
        Assert.InRange(At.x, 16, 24);
        Assert.True(Player.Physics.Collisions.below);
        MinimapEntry entry = Player.Minimap.CurrentEntry;
        Assert.Equal("MountainPath_North1", entry.MapData.SceneName);
        Assert.Equal(new Vector2(1, 1), entry.Position);
        Assert.True(entry.IsExplored(0, 0));
        Assert.Contains("Mountain Path", Game.Screen());
        using (var file = File.OpenRead(SaveFile))
        {
            var save = (SaveGameData)SaveGameManager.Instance.CreateBinaryFormatter().Deserialize(file);
            Assert.Equal("MountainPath_North1", save.CurrentSceneName);
            Assert.Equal("Ada", save.PlayerName);
        }
    }

    [Fact]
    public void TransitionsLeadToTheCellBesideThemAndThePlayerArrivesClearOfThem()
    {
        NewGame();
        Assert.Equal(EDirection.Right, GameController.Instance.Transions.Single().GetDoorDirection());
        WalkOff("right");
        Assert.Equal(EDirection.Left, GameController.Instance.Transions.Single().GetDoorDirection());
        WalkOff("left");
        Assert.Equal("MountainPath_Intro", GameController.Instance.CurrentSceneName);
        Assert.InRange(At.x, 440, 448);
        // Disabled on arrival, the way back opens again at once: the player stands clear of it.
        Assert.False(GameController.Instance.Transions.Single().Disabled);
        Assert.True(Player.Minimap.GetMapEntry("MountainPath_Intro").IsExplored(0, 0));
    }

    [Fact]
    public void WalkingInTheNeighbourCountsTowardsAnEncounter()
    {
        NewGame();
        WalkOff("right");
        float before = EncounterProgress, x = At.x;
        Keys("right 60");
        float walked = At.x - x;
        Assert.InRange(EncounterProgress - before, walked / 2400f - 0.001f, walked / 2000f + 0.001f);
        Assert.True(GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Exploring));
        // Walking on starts a fight that faces the enemies, who stand ahead of the player and face back.
        for (int i = 0; i < 20 && GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Exploring); i++)
        {
            Keys(i % 2 == 0 ? "right 90" : "left 90");
        }
        Monster enemy = CombatController.Instance.Enemies[0];
        Assert.Equal((int)Mathf.Sign(enemy.transform.position.x - At.x), CombatController.Instance.Direction);
        Assert.Equal(-CombatController.Instance.Direction, enemy.transform.localScale.x);
    }
}
