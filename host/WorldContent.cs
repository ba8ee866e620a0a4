// World content: champions, the infinity arena's monsters, and the stronghold's teleporter,
// champion keeper, arena, army and bard NPCs and the three champions at x 400..652; a teleporter in each of the other areas.
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
    public static List<GameObject> Champions;
    public static List<GameObject> ArenaMonsters;
    public static GameObject LootBoxItem;
    public static AudioClip BardSong;

    static partial void BuildWorldContent()
    {
        // Champions: their champion passive gives the level a rematch is shown at.
        Champions = new List<GameObject>
        {
            Champion("Horned Brute", 12, 6, 1, 5, 3, 2),
            Champion("Iron Golem", 16, 5, 1, 4, 5, 1),
            Champion("Stone Monk", 14, 4, 3, 3, 3, 4),
        };

        // The arena draws three of these whose difficulty ratings add up to 4..6.
        ArenaMonsters = new List<GameObject>();
        int[] ratings = { 1, 2, 3, 5 };
        string[] names = { "Mud Slug", "Cave Bat", "Thorn Wolf", "Ash Drake" };
        for (int i = 0; i < names.Length; i++)
        {
            GameObject monster = Monster(names[i], 2 + i, 2, 2 + i, 2, 2, TestMonsters[0].GetComponent<SkillManager>().BaseSkills[0]);
            monster.GetComponent<Monster>().DifficultyRating = ratings[i];
            ArenaMonsters.Add(monster);
        }
        var box = Add(Prefab("LootBox").AddComponent<LootBox>());
        box.Name = "Arena Chest";
        box.Price = 50;
        box.Loot = new List<GameObject>(StartingItems);
        LootBoxItem = box.gameObject;
        BardSong = Make.Clip("BardSong");

        // The arena's Infinity buff shows as a special buff icon over the health bar.
        var special = Prefab("SpecialBuffView").AddComponent<SpecialBuffView>();
        special.Icon = Make.Sprite<tk2dSprite>(special, "Icon");
        special.Stacks = Make.Text(special, "Stacks", 6, -4);
        foreach (GameObject bar in new[] { HealthBar, ChampionHealthBar })
        {
            bar.GetComponent<HealthBar>().BuffView.SpecialBuffPrefab = special.gameObject;
        }

        // The map's teleporter marks are what the teleport menu selects.
        var mark = MinimapTile.GetComponent<MinimapTileView>().Teleporter.AddComponent<TeleportSelectable>();
        mark.BoundingSprite = Make.Sprite<tk2dSprite>(mark, "Mark");

        Area stronghold = Areas.Find(a => a.Data.SceneName == "KeeperStronghold_ChampionChallenge");
        stronghold.Data.HasTeleporter = true;
        stronghold.Data.TeleporterPos = new Vector2(0, 0);
        stronghold.Build += BuildStrongholdWorld;

        // Clear of the intro figures (x 40..160) and the pool (x 252..348).
        WorldTeleporterIn("MountainPath_Intro", 200);
        WorldTeleporterIn("MountainPath_North1", 300);
    }

    /// <summary>
    /// The monsters the save manager gives as defeated champions to saves from before the champion scores.
    /// </summary>
    public static void SetSaveChampions(SaveGameManager saves)
    {
        saves.Minitaur = Champions[0].GetComponent<Monster>();
        saves.MechGolem = Champions[1].GetComponent<Monster>();
        saves.Monk = Champions[2].GetComponent<Monster>();
    }

    static GameObject Champion(string name, int level, int health, int mana, int attack, int defense, int magic)
    {
        GameObject go = Monster(name, health, mana, attack, defense, magic, TestMonsters[0].GetComponent<SkillManager>().BaseSkills[0]);
        var passive = Add(Prefab(name + " Champion").AddComponent<PassiveChampion>());
        passive.Name = "Champion";
        passive.EncounterLevel = level;
        go.GetComponent<SkillManager>().ChampionSkills.Add(passive.gameObject);
        go.GetComponent<Monster>().DifficultyRating = 5;
        return go;
    }

    // From the spawn, "right 40" reaches the teleporter and each further "right 10" the next NPC.
    static void BuildStrongholdWorld()
    {
        WorldTeleporter(400);

        // Interact: the list of defeated champions; a pick starts the rematch through this encounter.
        var challenge = WorldNpc("ChampionKeeper", 433).AddComponent<ChampionChallengeNPC>();
        challenge.Encounter = WorldEncounter(challenge, EEncounterType.ChampionChallenge);
        challenge.gameObject.SetActive(true);

        var arena = WorldNpc("ArenaMaster", 469).AddComponent<InfinityArenaNPC>();
        arena.Encounter = WorldEncounter(arena, EEncounterType.InfinityArena);
        arena.Monsters = new List<GameObject>(ArenaMonsters);
        arena.LootBox = LootBoxItem;
        arena.Potion = StartingItems[0];
        arena.LowRewards = new List<GameObject>(StartingItems);
        arena.gameObject.SetActive(true);

        var army = WorldNpc("ArmyCaptain", 506);
        WorldScript(army, ScriptableObject.CreateInstance<MonsterArmyAction>());

        var bard = WorldNpc("Bard", 542);
        var song = ScriptableObject.CreateInstance<PlayAudioAction>();
        song.Audio = BardSong;
        WorldScript(bard, song);

        // The champions to beat first, one NPC each: Interact starts its fight; a win records its score.
        for (int i = 0; i < Champions.Count; i++)
        {
            var champion = WorldNpc("Champion" + Champions[i].name.Replace(" ", ""), 579 + i * 36.5f);
            var start = ScriptableObject.CreateInstance<StartCombatAction>();
            start.MonsterEncounter = WorldEncounter(champion.transform, EEncounterType.Champion).gameObject;
            start.MonsterEncounter.GetComponent<MonsterEncounter>().PredefinedMonsters = new MonsterEncounter.EncounterConfig
            {
                level = Champions[i].GetComponent<SkillManager>().ChampionSkills[0].GetComponent<PassiveChampion>().EncounterLevel,
                weight = 1,
                Monster = new[] { Champions[i] },
            };
            WorldScript(champion, start);
        }
    }

    static void WorldTeleporterIn(string scene, float x)
    {
        Area area = Areas.Find(a => a.Data.SceneName == scene);
        if (area != null)
        {
            area.Data.HasTeleporter = true;
            area.Data.TeleporterPos = new Vector2((int)(x / Scenes.CellWidth), 0);
            area.Build += () => WorldTeleporter(x);
        }
    }

    static void WorldTeleporter(float x)
    {
        var go = WorldNpc("Teleporter", x);
        go.tag = "Teleporter";
        // Teleporter is internal to the game's scripts; the engine adds it from the scene file by its type.
        go.AddComponent(typeof(GameController).Assembly.GetType("Teleporter"));
        go.SetActive(true);
    }

    /// <summary>
    /// An inactive interactable body on the floor; the caller adds its parts and activates it.
    /// </summary>
    static GameObject WorldNpc(string name, float x)
    {
        var go = Make.Go(name, null, x, 32, false);
        go.layer = Scenes.LayerInteract;
        go.AddComponent<BoxCollider2D>().size = new Vector2(24, 32);
        go.AddComponent<tk2dSprite>();
        go.AddComponent<NPC>().Name = name;
        return go;
    }

    // The fight's spot: the player stands at the NPC, the enemies 120 units right of it.
    static MonsterEncounter WorldEncounter(Component npc, EEncounterType type)
    {
        var encounter = Make.Go(npc.name + "Encounter", null, npc.transform.position.x + 60, 32, false).AddComponent<MonsterEncounter>();
        encounter.AutoStart = false;
        encounter.EncounterType = type;
        encounter.ContrahentsDistance = 120;
        encounter.PredefinedMonsters = new MonsterEncounter.EncounterConfig { level = 10, weight = 1, Monster = new GameObject[1] };
        encounter.gameObject.SetActive(true);
        return encounter;
    }

    // Interact runs the action.
    static void WorldScript(GameObject npc, ScriptNode action)
    {
        Script<InteractTrigger>(npc, action);
        npc.AddComponent<Interactable>();
        npc.SetActive(true);
    }
}
