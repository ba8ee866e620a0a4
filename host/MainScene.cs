// The MainScene builder: the game controller with its helpers, the camera, the player and the UI.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public static partial class Scenes
{
    /// <summary>
    /// Builds the persistent MainScene objects from the finished Content. First comes a
    /// GameController carrying the combat, state, input and targeting components, then its child
    /// helpers (input, audio, SFX, prefabs, progress, world data, saves, global script), and last
    /// the camera, the player and the UI. The game takes new copies of Content's lists, so adding
    /// to a scene's list leaves Content unchanged, though the prefabs in them are shared.
    /// Content.Build must have run first.
    /// </summary>
    public const int LayerGround = 8;
    public const int LayerInteract = 9;
    public const int LayerPlayer = 10;

    static void BuildMainScene()
    {
        var game = Make.Go("GameController").AddComponent<GameController>();
        game.gameObject.AddComponent<CombatController>();
        game.gameObject.AddComponent<GameStateManager>();
        game.gameObject.AddComponent<InputController>();
        game.gameObject.AddComponent<TargetSelector>();
        var combat = game.GetComponent<CombatController>();
        combat.ComboMeter = game.gameObject.AddComponent<ComboMeter>();
        // Attack, Items and Enemy Info, in the order BuildCombatContent added them.
        combat.DefaultActions = new List<GameObject>(Content.DefaultActions);
        Make.Set(combat, "HealthBarPrefab", Content.HealthBar);
        Make.Set(combat, "ChampionHealthBarPrefab", Content.ChampionHealthBar);

        game.PlayerStartMonster = Content.StartMonster;
        game.PlayerTestMonsters = new List<GameObject>(Content.TestMonsters);
        game.PlayerMonsterTestEquipment = new List<GameObject>(Content.TestEquipment);
        game.DummyMonster = Content.DummyMonster;
        game.CheatItems = new List<GameObject>(Content.CheatItems);

        game.InputManager = Make.Go("InputManager", game).AddComponent<Rewired.InputManager>();
        game.Audio = BuildAudio(game);
        game.SFX = BuildSFX(game);
        game.Prefabs = Make.Go("Prefabs", game).AddComponent<Prefabs>();
        game.Prefabs.SelectionArrow = Content.SelectionArrow;
        // Needs BuildCombatContent to have recorded the combat prefabs.
        Content.FillCombatPrefabs(game.Prefabs);
        game.ProgressManager = Make.Go("ProgressManager", game).AddComponent<ProgressManager>();
        game.WorldData = Make.Go("WorldData", game).AddComponent<WorldData>();
        game.WorldData.Maps = new List<MapData>(Content.Maps);
        game.WorldData.Referenceables = new List<Referenceable>(Content.Referenceables);
        // The counter starts at the count, which equals the highest ID Add gave out.
        game.WorldData.ReferenceableCounter = Content.Referenceables.Count;
        game.SaveGameManager = Make.Go("SaveGameManager", game).AddComponent<SaveGameManager>();
        Content.SetSaveChampions(game.SaveGameManager);
        game.GlobalScript = Make.Go("GlobalScript", game).AddComponent<ScriptOwner>();

        game.Camera = BuildCamera();
        BuildPlayer();
        BuildUI();
    }

    static AudioController BuildAudio(GameController game)
    {
        var audio = Make.Go("Audio", game).AddComponent<AudioController>();
        audio.Intro = Make.Clip("Intro");
        audio.MainTheme = Make.Clip("MainTheme");
        Make.Set(audio, "combat", Make.Clip("Combat"));
        Make.Set(audio, "boss", Make.Clip("Boss"));
        Make.Set(audio, "victory", Make.Clip("Victory"));
        Make.Set(audio, "combatIntroDuration", 8f);
        Make.Set(audio, "combatLoopDuration", 60f);
        Make.Set(audio, "audioSourcePrimary", audio.gameObject.AddComponent<AudioSource>());
        Make.Set(audio, "audioSourceSecondary", audio.gameObject.AddComponent<AudioSource>());
        Make.Set(audio, "primaryPlaying", Snapshot("PrimaryPlaying"));
        Make.Set(audio, "secondaryPlaying", Snapshot("SecondaryPlaying"));
        return audio;
    }

    static AudioMixerSnapshot Snapshot(string name)
    {
        return new AudioMixerSnapshot { name = name };
    }

    static SFXController BuildSFX(GameController game)
    {
        var sfx = Make.Go("SFX", game).AddComponent<SFXController>();
        Make.Set(sfx, "source", sfx.gameObject.AddComponent<AudioSource>());
        // Every public AudioClip field gets a clip named after the field without its first three
        // characters, so a field SFXJump asks for "Jump". A field name shorter than three
        // characters makes Substring throw.
        foreach (var field in typeof(SFXController).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(sfx, Make.Clip(field.Name.Substring(3)));
            }
        }
        return sfx;
    }

    static CameraController BuildCamera()
    {
        var container = Make.Go("CamContainer");
        var go = Make.Go("Camera", container.transform);
        go.tag = "MainCamera";
        go.AddComponent<tk2dCamera>();
        go.AddComponent<CameraBlurTween>();
        var camera = go.AddComponent<CameraController>();
        // The camera is a child of the container, and the controller keeps both.
        camera.CamContainer = container;
        return camera;
    }

    static void BuildPlayer()
    {
        var go = Make.Go("Player");
        go.tag = "Player";
        go.layer = LayerPlayer;
        go.AddComponent<tk2dSprite>();
        var animator = go.AddComponent<tk2dSpriteAnimator>();
        animator.Library = Content.HeroAnimations;
        animator.playAutomatically = true;
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(12, 24);
        var physics = go.AddComponent<PlayerPhysics>();
        // 1 << 8 = 256: the player collides only with the ground layer, where the floor and walls
        // sit.
        physics.CollisionMask = 1 << LayerGround;
        go.AddComponent<MonsterManager>().DefaultWeapon = Content.DefaultWeapon;
        go.AddComponent<PlayerStateManager>();
        var player = go.AddComponent<PlayerController>();
        player.Physics = physics;
        player.Inventory = go.AddComponent<InventoryManager>();
        // A copy holding the Small Potion.
        player.Inventory.StartingItems = new List<GameObject>(Content.StartingItems);
        player.Minimap = go.AddComponent<MinimapManager>();
        player.Rank = go.AddComponent<KeeperRank>();
        player.FollowerClass = Content.Follower;
        // 1 << 9 = 512: only the interact layer, such as the imp encounter.
        Make.Set(player, "interactMask", (LayerMask)(1 << LayerInteract));

        // The hint sits 24 above the player's origin, and the buff info 30 above it.
        player.InteractHint = Make.Go("InteractHint", go.transform, 0, 24, false);
        player.InteractButtonView = ButtonView(player.InteractHint.transform, EInputType.Interact);
        player.InteractButtonText = Make.Text(player.InteractHint.transform, "Text", 12, 0, "Interact");
        player.BuffInfo = Make.Go("BuffInfo", go.transform, 0, 30);
    }

    /// <summary>
    /// A key hint: the key's name in a box (keyboard) or a pad button sprite.
    /// </summary>
    static ButtonView ButtonView(Transform parent, EInputType input)
    {
        var view = Make.Go("Button", parent).AddComponent<ButtonView>();
        view.InputType = input;
        view.Button = Make.Sprite<tk2dSprite>(view, "Pad");
        view.Key = Make.Sliced(view, "Key", 16, 14);
        view.KeyName = Make.Text(view, "KeyName", 0, 0);
        return view;
    }
}
