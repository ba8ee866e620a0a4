/*
 * Persistent game root that holds the other controllers, sets up new-game and test data, and runs
 * scene changes. Levels load additively on top of MainScene, and CurrentSceneName names the level
 * to unload next. A change runs StartSceneChange, which stores target and origin and enters
 * PreparingChangeScene, then ChangeScene, which swaps the levels; OnSceneLoaded finishes according
 * to ChangeType by placing the player, updating minimap and camera and saving. Debug builds add
 * cheat keys in Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;

public class GameController : MonoBehaviour
{
    public enum SceneChangeType
    {
        Undefined,
        ToStartScene,
        ToTestStartScene,
        Transition,
        Teleport,
        ScriptedSceneChange,
        LoadGame,
        ToMainMenu,
    }

    public static int GameVersionMajor;
    public static int GameVersionMinor = 1;
    public static int GameVersionPatch = 1;

    public static bool IsTestVersion;

    /// <summary>
    /// AudioController.PlayBGM returns without playing when this is true.
    /// </summary>
    public static bool DisableAudio = false;

    /// <summary>
    /// Assigned in Awake, so the GameController that woke last is the one returned.
    /// </summary>
    public static GameController Instance { get; set; }

    // Set from other scene on game close
    public static string CameFromScene { get; set; }

    public CombatController Combat { get; private set; }
    public GameStateManager GameState { get; private set; }
    public GameObject PlayerStartMonster;
    public List<GameObject> PlayerTestMonsters;
    public List<GameObject> PlayerMonsterTestEquipment;

    public CameraController Camera;
    public AudioController Audio;
    public SFXController SFX;
    public GameObject DummyMonster;
    public Prefabs Prefabs;
    public List<GameObject> CheatItems;

    public ProgressManager ProgressManager;
    public WorldData WorldData;
    public ScriptOwner GlobalScript;

    public SaveGameManager SaveGameManager;

    public InputManager InputManager;

    public int PlayerTestLevel = 10;

    /// <summary>
    /// Iterated in OnSceneLoaded and emptied in UnloadCurrentScene when the level goes away.
    /// </summary>
    public List<Transition> Transions { get; private set; }
    public List<Door> Doors { get; private set; }
    public InputController InputController { get; private set; }

    /// <summary>
    /// Each one's GameObject is destroyed when the current level is unloaded.
    /// </summary>
    public List<Monster> EnemiesSpawned { get; set; }
    public string CurrentSceneName { get; set; }
    public bool IsStoryMode { get; set; }

    /// <summary>
    /// Exit position in map space, compared in OnSceneLoaded with each transition to pick where the
    /// player reappears.
    /// </summary>
    protected Vector2 originPosition;

    protected string targetScene = string.Empty;

    public SceneChangeType ChangeType { get; set; }

    private void Awake()
    {
        Instance = this;
        EnemiesSpawned = new List<Monster>();
        Combat = GetComponent<CombatController>();
        GameState = GetComponent<GameStateManager>();
        InputController = GetComponent<InputController>();
        Transions = new List<Transition>();
        Doors = new List<Door>();
        // From here on OnSceneLoaded runs on every scene load, including the additive level loads.
        SceneManager.sceneLoaded += OnSceneLoaded;
        Debug.Log("Graphics Device: " + SystemInfo.graphicsDeviceName);
    }
    

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        Cursor.visible = false;

        // Only in MainScene: a recorded CameFromScene is loaded as the level, with test data
        // unless it is MainMenu; with none recorded, the champion challenge scene is loaded with
        // test data.
        if (SceneManager.GetActiveScene().name == "MainScene")
        {
            if(CameFromScene != null)
            {
                if(CameFromScene != "MainMenu")
                {
                    ChangeType = SceneChangeType.ToTestStartScene;
                    InitPlayerTestSetup();
                }
                CurrentSceneName = CameFromScene;
                SceneManager.LoadScene(CameFromScene, LoadSceneMode.Additive);
            }
            else
            {
                ChangeType = SceneChangeType.ToTestStartScene;
                CurrentSceneName = "KeeperStronghold_ChampionChallenge";
                SceneManager.LoadScene(CurrentSceneName, LoadSceneMode.Additive);
                InitPlayerTestSetup();
            }
        }
    }

    public void LoadStartingArea()
    {
        IsStoryMode = true;
        // All player data is cleared before the start monster and 100 gold are given.
        InitPlayerStartSetup();
        ChangeType = SceneChangeType.ToStartScene;
        CurrentSceneName = "MountainPath_Intro";
        SceneManager.LoadScene(CurrentSceneName, LoadSceneMode.Additive);
        AudioController.Instance.PlayLevelBGM(AudioController.Instance.Intro);
    }

    public void InitPlayerStartSetup()
    {
        ClearPlayerData();
        PlayerController.Instance.Gold = 100;
        PlayerController.Instance.Monsters.AddMonsterByPrefab(PlayerStartMonster, loadingSaveGame: false);
        PlayerController.Instance.Inventory.InitStartSetup();
    }

    public void ClearPlayerData(bool addDefaultValues = true)
    {
        PlayerController.Instance.Clear();
        ProgressManager.Instance.Clear(addDefaultValues);
        UIController.Instance.IngameMenu.Map.Clear();
    }

    protected void InitPlayerTestSetup()
    {
        // Cache object references for easier loading in the future
        WorldData.BuildReferenceablesCache();

        PlayerController.Instance.Inventory.InitStartSetup();
        PlayerController.Instance.Gold = 2500;
        ProgressManager.Instance.Clear(true);
        SaveGameManager.FillChampionScores();

        // Each test monster gets PlayerTestLevel and ExpNeeded * i / 3 experience, so the first
        // gets none, the second a third and the third two thirds; the third also becomes Familiar.
        // Equipment entries pair with monsters by index and go to the weapon slot, so monsters
        // past the end of that list stay unequipped.
        for (int i = 0; i < PlayerTestMonsters.Count; i++)
        {
            Monster newMonster = PlayerController.Instance.Monsters.AddMonsterByPrefab(PlayerTestMonsters[i], loadingSaveGame: false);
            if(i == 2)
            {
                PlayerController.Instance.Monsters.Familiar = newMonster;
            }
            newMonster.SetLevel(PlayerTestLevel);
            newMonster.AddExp(newMonster.ExpNeeded * i / 3);
            
            if (i < PlayerMonsterTestEquipment.Count)
            {
                newMonster.Equipment.Equip(PlayerMonsterTestEquipment[i].GetComponent<Equipment>(), EquipmentManager.EquipmentSlot.Weapon);
            }
        }
        
    }
    
    private void Update()
    {
        if(Debug.isDebugBuild)
        {
            if (GameState.State.IsState(GameStateManager.GameStates.Exploring) && Input.GetKeyDown(KeyCode.P))
            {
                PlayerController.Instance.Monsters.Active.Clear();
                for (int i = 0; i < Constants.ACTIVE_MONSTER_COUNT; i++)
                {

                    Monster newMonster = PlayerController.Instance.Monsters.AddMonsterByPrefab(DummyMonster, loadingSaveGame: false);
                    newMonster.SetLevel(PlayerTestLevel);
                }
            }
            if (Input.GetKeyDown(KeyCode.I))
            {
                foreach (GameObject item in CheatItems)
                {
                    BaseItem cheatItem = item.GetComponent<BaseItem>();
                    if (cheatItem != null)
                    {
                        PlayerController.Instance.Inventory.AddItem(cheatItem, 1);
                    }
                }
            }
            
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                LoadMapData();
            }
        }
    }

    private void LoadMapData()
    {
        // Every map in WorldData is loaded into the minimap and marked fully explored.
        foreach (MapData map in WorldData.Maps)
        {
            MinimapEntry mapEntry = PlayerController.Instance.Minimap.LoadMapData(map);
            mapEntry.ExploreAll();
        }

        UIController.Instance.Minimap.ResetPlayerPosition();
    }

    public void StartSceneChange(string targetScene, Vector2 originPosition, SceneChangeType changeType, float timer)
    {
        this.targetScene = targetScene;
        this.originPosition = originPosition;
        GameState.SetState(GameStateManager.GameStates.PreparingChangeScene, timer);
        // OnSceneLoaded reads the stored ChangeType to choose how to finish the change.
        ChangeType = changeType;
    }

    // Called after time of starting the scene change OR after fade, independent from load completion
    public void ChangeScene()
    {
        // Unloading must come before CurrentSceneName is overwritten, since UnloadCurrentScene
        // unloads the scene by that name.
        UnloadCurrentScene();
        PlayerController.Instance.EndTransition();
        CurrentSceneName = targetScene;
        SceneManager.LoadScene(targetScene, LoadSceneMode.Additive);
        GameState.SetState(GameStateManager.GameStates.ChangingScene, 0f);
        GameState.ClearCinematicSources();
    }

    public void UnloadCurrentScene()
    {
        Transions.Clear();
        Doors.Clear();
        foreach (Monster monster in EnemiesSpawned)
        {
            Destroy(monster.gameObject);
        }
        EnemiesSpawned.Clear();
        // The unload is asynchronous, so the old level can still be present while the new one
        // starts loading.
        SceneManager.UnloadSceneAsync(CurrentSceneName);
    }

    protected void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The player arrives through the loaded level's transition that lies closest to the exit
        // position.
        if (ChangeType == SceneChangeType.Transition)
        {
            GameObject.FindWithTag("MapSettings").GetComponent<MapSettings>().UpdateMinimap();
            foreach (Door door in Doors)
            {
                door.CheckIfDoorWasOpened();
            }


            Transition correspondingTransition = null;

            float minDistance = float.MaxValue;

            foreach (Transition transition in Transions)
            {
                Vector2 transitionPosition = transition.transform.position;
                // A transition at (480, 160) becomes (0.5, 0), to which the current minimap
                // entry's position is added.
                transitionPosition.x = transitionPosition.x / 480f - 0.5f;
                transitionPosition.y = transitionPosition.y / 320f - 0.5f;

                // Using minimap for own map position since that one is currently already set
                transitionPosition += PlayerController.Instance.Minimap.CurrentEntry.Position;
                float dist = Vector2.Distance(originPosition, transitionPosition);


                if (dist < minDistance)
                {
                    correspondingTransition = transition;
                    minDistance = dist;
                }
            }
            // Dont check exact door
            if (correspondingTransition != null)
            {
                correspondingTransition.AppearAfterSceneChange();
                GameState.SetState(GameStateManager.GameStates.Exploring, 0f);
                UIController.Instance.Minimap.UpdateKeys();
            }

            UIController.Instance.AreaTitle.Show();
            SaveGameManager.SaveGame();
            UIController.Instance.Minimap.ResetPlayerPosition();
        }

        else if (ChangeType == SceneChangeType.Teleport)
        {
            GameObject.FindWithTag("MapSettings").GetComponent<MapSettings>().UpdateMinimap();

            // Expects an object tagged Teleporter in the loaded level.
            GameObject teleporterObject = GameObject.FindWithTag("Teleporter");
            Teleporter teleporter = teleporterObject.GetComponent<Teleporter>();
            teleporter.AppearAfterSceneChange();

            GameState.SetState(GameStateManager.GameStates.Exploring, 0f);
            
            UIController.Instance.Minimap.UpdateKeys();
            UIController.Instance.AreaTitle.Show();

            SaveGameManager.SaveGame();
        }

        else if (ChangeType == SceneChangeType.ToTestStartScene || ChangeType == SceneChangeType.ToStartScene || ChangeType == SceneChangeType.ScriptedSceneChange)
        {
            GameObject sourceMapGameObject = GameObject.FindWithTag("MapSettings");
            if (sourceMapGameObject != null)
            {
                MapSettings sourceMap = sourceMapGameObject.GetComponent<MapSettings>();
                // The player goes to the MapSettings position, then to the IntroScript position if
                // one exists, which wins because it is set later; z is set to 0.
                PlayerController.Instance.transform.position = sourceMap.transform.position.VectorChangeZ(0f);

                sourceMap.UpdateMinimap();
            }

           
            GameObject introScript = GameObject.FindWithTag("IntroScript");
            if (introScript != null)
            {
                PlayerController.Instance.transform.position = introScript.transform.position.VectorChangeZ(0f);
            }

            if (ChangeType == SceneChangeType.ToStartScene)
            {
                // A new game leaves the player object inactive after placing it.
                PlayerController.Instance.gameObject.SetActive(false);
            }
            CameraController.Instance.AssignMap();
            GameState.SetState(GameStateManager.GameStates.Exploring, 0f);

            CameraController.Instance.FocusPlayer();
            OverlayController.Instance.StartFadeIn(Color.black, 2f);
        }
        else if (ChangeType == SceneChangeType.LoadGame)
        {
            CameraController.Instance.AssignMap();
            GameState.SetState(GameStateManager.GameStates.Exploring, 0f);

            CameraController.Instance.FocusPlayer();

            GameObject.FindWithTag("MapSettings").GetComponent<MapSettings>().UpdateMinimap();
            UIController.Instance.Minimap.Show();
            UIController.Instance.Minimap.UpdateKeys();
            UIController.Instance.AreaTitle.Show();
            OverlayController.Instance.StartFadeIn(Color.black, 2f);

        }
        else if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            CameFromScene = SceneManager.GetActiveScene().name;

            SceneManager.LoadScene("MainScene");
        }
    }
}
