// The game's assets as plain objects: monsters with their skills, items, map areas and the prefabs the code instantiates.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One area scene: its map data (registered in WorldData) and where the player appears.
/// </summary>
public class Area
{
    /// <summary>
    /// Creates the game's content in code. Build hands BuildAssets to EngineLoop.MakeAssets, and
    /// BuildAssets resets the shared lists and then runs the builders in a fixed order, each
    /// reading what earlier ones made. Each Referenceable made through Add gets a sequential ID and
    /// joins Referenceables. The MainScene builder copies Referenceables and Maps into WorldData.
    /// An Area pairs a MapData with a spawn point and a Build callback that other content adds to.
    /// </summary>
    public MapData Data;
    /// <summary>
    /// Where MapSettings is placed. The stronghold's (240, 40) is the middle of its first 480-wide
    /// cell and 24 above the floor's top at 16.
    /// </summary>
    public Vector3 Spawn;
    // Makes the area's own objects (NPCs, chests, transitions...) when the scene loads.
    public System.Action Build;
}

public static partial class Content
{
    // Every prefab hangs under this root; made as engine assets they never wake, the code copies them with Instantiate.
    public static Transform Root;
    /// <summary>
    /// Referenceables[i] holds the object with ID i + 1, as Add assigns them.
    /// </summary>
    public static List<Referenceable> Referenceables;
    public static List<MapData> Maps;
    public static List<Area> Areas;

    public static tk2dSpriteAnimation HeroAnimations;
    public static tk2dSpriteAnimation MonsterAnimations;
    public static GameObject Follower;
    public static GameObject SelectionArrow;
    public static GameObject HealthBar;
    public static GameObject ChampionHealthBar;
    public static List<GameObject> DefaultActions;

    public static GameObject StartMonster;
    public static GameObject DummyMonster;
    public static List<GameObject> TestMonsters;
    public static GameObject DefaultWeapon;
    public static List<GameObject> TestEquipment;
    public static List<GameObject> StartingItems;
    public static List<GameObject> CheatItems;

    public static void Build()
    {
        EngineLoop.MakeAssets(BuildAssets);
    }

    static void BuildAssets()
    {
        // A fresh Root and fresh lists on every run, so IDs restart at 1.
        Root = new GameObject("Prefabs").transform;
        Referenceables = new List<Referenceable>();
        Maps = new List<MapData>();
        Areas = new List<Area>();

        HeroAnimations = Animations("HeroAnimations", "idle", "walk", "jump:once", "landing:once", "startFalling:once", "falling", "order:once");
        MonsterAnimations = Animations("MonsterAnimations", "idle", "hit:once", "normal");
        Follower = BuildFollower();
        SelectionArrow = Prefab("SelectionArrow");
        SelectionArrow.AddComponent<tk2dSprite>();
        HealthBar = BuildHealthBar("HealthBar");
        ChampionHealthBar = BuildHealthBar("ChampionHealthBar");
        // Made before BuildCombatContent, which appends the three default actions to it.
        DefaultActions = new List<GameObject>();
        BuildUiPrefabs();

        // Items come first, so they take the first IDs: Bare Claws is 1, the three test weapons 2
        // to 4, the Small Potion 5, then Slash 6. Every later builder reads lists or areas made
        // above it.
        BuildItems();
        BuildMonsters();
        BuildAreas();
        BuildStoryAreas();
        BuildInteractContent();
        BuildCombatContent();
        BuildMenuContent();
        BuildTradeContent();
        BuildWorldContent();
    }

    // Each part of the game's content, in a file of its own.
    static partial void BuildStoryAreas();
    static partial void BuildInteractContent();
    static partial void BuildCombatContent();
    static partial void BuildMenuContent();
    static partial void BuildTradeContent();
    static partial void BuildWorldContent();

    public static GameObject Prefab(string name)
    {
        return Make.Go(name, Root);
    }

    static T Add<T>(T referenceable) where T : Referenceable
    {
        // Adding the same object twice gives it a new ID and a second entry.
        referenceable.ID = Referenceables.Count + 1;
        Referenceables.Add(referenceable);
        return referenceable;
    }

    /// <summary>
    /// A clip library; "name:once" makes a clip that plays once (3 frames at 10 fps), others loop.
    /// </summary>
    static tk2dSpriteAnimation Animations(string name, params string[] clips)
    {
        var library = Prefab(name).AddComponent<tk2dSpriteAnimation>();
        library.clips = new tk2dSpriteAnimationClip[clips.Length];
        for (int i = 0; i < clips.Length; i++)
        {
            // Any text after a colon selects Once, not just "once". Only the part before the colon
            // names the clip, and all frames are blank.
            string[] parts = clips[i].Split(':');
            library.clips[i] = new tk2dSpriteAnimationClip
            {
                name = parts[0],
                fps = 10f,
                frames = new[] { new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame() },
                wrapMode = parts.Length > 1 ? tk2dSpriteAnimationClip.WrapMode.Once : tk2dSpriteAnimationClip.WrapMode.Loop,
            };
        }
        return library;
    }

    static GameObject BuildFollower()
    {
        // The follower plays the hero's clip library and also carries an NPC component.
        var go = Prefab("Follower");
        var follower = go.AddComponent<PlayerFollower>();
        follower.Sprite = go.AddComponent<tk2dSprite>();
        follower.Animator = go.AddComponent<tk2dSpriteAnimator>();
        follower.Animator.Library = HeroAnimations;
        follower.Animator.playAutomatically = true;
        follower.ParticleEffects = new List<ParticleSystem>();
        go.AddComponent<NPC>();
        return go;
    }

    static GameObject BuildHealthBar(string name)
    {
        var go = Prefab(name);
        var bar = go.AddComponent<HealthBar>();
        // Four stripes of 30 x 3, each passed to Make.Set under its own name.
        foreach (string part in new[] { "Health", "Shield", "Preview", "Damage" })
        {
            Make.Set(bar, part, Make.Sliced(bar, part, 30, 3));
        }
        bar.BuffView = Make.Fill(Make.Go("BuffView", bar, 0, 8).AddComponent<BuffView>());
        bar.BuffView.SpecialBuffRoot = Make.Go("SpecialBuffs", bar.BuffView);
        return go;
    }

    // ---- items ----

    static void BuildItems()
    {
        DefaultWeapon = Weapon("Bare Claws", 0, 0);
        TestEquipment = new List<GameObject> { Weapon("Iron Sword", 6, 2), Weapon("Oak Staff", 2, 6), Weapon("Spiked Club", 5, 3) };
        var potion = Item<Consumable>("Small Potion", 10, "Restores some health.");
        StartingItems = new List<GameObject> { potion.gameObject };
        CheatItems = new List<GameObject> { potion.gameObject, TestEquipment[0] };
    }

    // An item prefab with its name, price and description.
    static T Item<T>(string name, int price, string description) where T : BaseItem
    {
        // The prefab name drops spaces ("Small Potion" becomes "SmallPotion") while Name keeps
        // them. Weapon and skill prefabs keep theirs.
        T item = Add(Prefab(name.Replace(" ", "")).AddComponent<T>());
        item.Name = name;
        item.Price = price;
        Make.Set(item, "Description", description);
        return item;
    }

    static GameObject Weapon(string name, int attack, int magic)
    {
        var weapon = Add(Prefab(name).AddComponent<Equipment>());
        weapon.Name = name;
        weapon.Type = Equipment.EquipmentType.Weapon;
        weapon.Icon = "icon_weapon";
        weapon.Attack = attack;
        weapon.Magic = magic;
        // Price grows with total stats: Bare Claws 20 + 10 x 0 = 20, Iron Sword 20 + 10 x (6 + 2)
        // = 100.
        weapon.Price = 20 + 10 * (attack + magic);
        weapon.UpgradeMaterials = new List<ItemQuantity>();
        return weapon.gameObject;
    }

    // ---- monsters ----

    static void BuildMonsters()
    {
        // Slash is free and Bolt and Mend cost 4. These three prefabs are shared by every monster
        // below.
        GameObject slash = Skill("Slash", 0, ETargetType.SingleEnemy);
        GameObject bolt = Skill("Bolt", 4, ETargetType.SingleEnemy);
        GameObject mend = Skill("Mend", 4, ETargetType.SingleAlly);

        // The starter is also TestMonsters[2].
        StartMonster = Monster("Ember Pup", 3, 2, 3, 2, 2, slash, bolt);
        TestMonsters = new List<GameObject>
        {
            Monster("Stone Turtle", 4, 1, 2, 4, 1, slash, mend),
            Monster("Wind Sprite", 2, 4, 1, 1, 4, bolt, mend),
            StartMonster,
        };
        DummyMonster = Monster("Training Dummy", 3, 1, 1, 1, 1, slash);
    }

    static GameObject Skill(string name, int mana, ETargetType target)
    {
        var action = Add(Prefab(name).AddComponent<BaseAction>());
        action.Name = name;
        // Spaces stay in the icon name: "Enemy Info" gets "icon_enemy info".
        action.Icon = "icon_" + name.ToLowerInvariant();
        action.Mana = mana;
        action.TargetType = target;
        action.Duration = 1f;
        return action.gameObject;
    }

    /// <summary>
    /// A monster prefab; its first skill is its base skill, the others make up tier 1 of its skill tree.
    /// </summary>
    static GameObject Monster(string name, int health, int mana, int attack, int defense, int magic, params GameObject[] skills)
    {
        // skills needs at least one entry, or skills[0] throws. Tier1Skills copies all of skills,
        // base skill included, so the turtle gets base [Slash] and tier 1 [Slash, Mend].
        var go = Prefab(name);
        go.AddComponent<tk2dClippedSprite>();
        go.AddComponent<tk2dSpriteAnimator>().Library = MonsterAnimations;
        go.AddComponent<MonsterStateManager>();
        go.AddComponent<EquipmentManager>();
        var manager = go.AddComponent<SkillManager>();
        manager.BaseSkills = new List<GameObject> { skills[0] };
        manager.AISkills = new List<GameObject>();
        manager.ChampionSkills = new List<GameObject>();
        var tree = go.AddComponent<SkillTree>();
        tree.Tier1Skills = new List<GameObject>(skills);
        tree.Tier2Skills = new List<GameObject>();
        tree.Tier3Skills = new List<GameObject>();
        tree.Tier4Skills = new List<GameObject>();
        tree.Tier5Skills = new List<GameObject>();
        var monster = Add(go.AddComponent<Monster>());
        monster.Name = name;
        monster.baseStats = new MonsterBaseStats { health = health, mana = mana, attack = attack, defense = defense, magic = magic };
        monster.RewardsCommon = new List<GameObject>();
        monster.RewardsRare = new List<GameObject>();
        return go;
    }

    // ---- areas ----

    static void BuildAreas()
    {
        var stronghold = Prefab("KeeperStronghold").AddComponent<MapArea>();
        stronghold.Name = "Keeper Stronghold";
        stronghold.MinimapColor = new Color(0.4f, 0.5f, 0.7f);
        stronghold.BGM = Make.Clip("KeeperStronghold");
        // Registered under "MapAreas/KeeperStronghold", the prefab's GameObject name.
        Resources.Register("MapAreas/" + stronghold.name, stronghold.gameObject);

        AddArea("KeeperStronghold_ChampionChallenge", stronghold, new Vector2(0, 0), new Vector2(4, 1), new Vector3(240, 40, 0));
    }

    static Area AddArea(string scene, MapArea mapArea, Vector2 position, Vector2 size, Vector3 spawn)
    {
        var data = new MapData
        {
            SceneName = scene,
            MapArea = mapArea.gameObject,
            Position = position,
            Size = size,
            Doors = new List<DoorEntry>(),
        };
        var area = new Area { Data = data, Spawn = spawn };
        // The same MapData goes into Maps and, through the Area, to BuildArea.
        Maps.Add(data);
        Areas.Add(area);
        return area;
    }
}
