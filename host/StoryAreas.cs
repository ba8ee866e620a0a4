// The story start: the mountain path's intro area (the keepers' intro, water) and its neighbour with random encounters.
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
    public static GameObject HighJumpBoots;

    static partial void BuildStoryAreas()
    {
        var boots = Add(Prefab("HighJumpBoots").AddComponent<UniqueItem>());
        boots.Name = "High Jump Boots";
        boots.ItemID = EUniqueItemId.HighJumpBoots;
        boots.Description = "Jump higher.";
        HighJumpBoots = boots.gameObject;

        var mountain = Prefab("MountainPath").AddComponent<MapArea>();
        mountain.Name = "Mountain Path";
        mountain.MinimapColor = new Color(0.5f, 0.6f, 0.4f);
        mountain.BGM = Make.Clip("MountainPath");
        Resources.Register("MapAreas/" + mountain.name, mountain.gameObject);

        GameObject splash = Prefab("Splash");
        AddArea("MountainPath_Intro", mountain, new Vector2(0, 1), new Vector2(1, 1), new Vector3(60, 40, 0)).Build = () =>
        {
            var intro = Make.Go("KeepersIntro", null, 100, 28).AddComponent<KeepersIntro>();
            intro.gameObject.tag = "IntroScript";
            intro.Keepers = new List<GameObject> { Figure(intro, "Keeper1", -40), Figure(intro, "Keeper2", 40) };
            intro.Familiars = new List<GameObject> { Figure(intro, "Familiar1", -60), Figure(intro, "Familiar2", 60) };
            intro.BlackLayer = Make.Sliced(intro, "BlackLayer", 480, 320).gameObject;
            intro.ProtagonistBig = Figure(intro, "ProtagonistBig", 0);
            intro.FamiliarBig = Figure(intro, "FamiliarBig", 20);

            // A pool 96 wide whose surface lies 24 above the floor.
            var water = Make.Go("Water", null, 300, 40).AddComponent<Water>();
            water.transform.localScale = new Vector3(3, 1, 1);
            water.ParticleOnEnter = splash;
            water.ParticleOnLeave = splash;
            water.SFXOnEnter = Make.Clip("WaterEnter");
            water.SFXOnLeave = Make.Clip("WaterLeave");

            Edge("TransitionRight", 464);
        };

        AddArea("MountainPath_North1", mountain, new Vector2(1, 1), new Vector2(1, 1), new Vector3(240, 40, 0)).Build = () =>
        {
            Edge("TransitionLeft", 0);
            var encounters = Make.Go("RandomEncounters").AddComponent<RandomMonsterEncounters>();
            Make.Set(encounters, "EncounterRangeMin", 2000f);
            Make.Set(encounters, "EncounterRangeMax", 2400f);
            Make.Set(encounters, "EncounterDefinitions", new List<MonsterEncounter.EncounterConfig>
            {
                new MonsterEncounter.EncounterConfig { level = 2, weight = 1, Monster = new[] { DummyMonster, DummyMonster } },
            });
        };
    }

    static GameObject Figure(Component parent, string name, float x)
    {
        return Make.Sprite<tk2dSprite>(parent, name, x, 0).gameObject;
    }

    // A transition the height of the area on the column at its left (x 0) or right (x 464) edge; 24 wide so that
    // walking left meets it before the area's wall stops the player, and one arriving through it (16 inside) stands clear.
    static void Edge(string name, float x)
    {
        var go = Make.Go(name, null, x, 160);
        go.layer = Scenes.LayerInteract;
        go.AddComponent<BoxCollider2D>().size = new Vector2(24, 320);
        go.AddComponent<Transition>();
    }
}
