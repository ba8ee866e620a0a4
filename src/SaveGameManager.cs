/*
 * Writes and reads save games. SaveGame fills a SaveGameData with the scene name, game version and
 * whatever PlayerController and ProgressManager add, then writes it with a BinaryFormatter to a
 * per-slot file under the user's personal folder. LoadSaveGame resets player data, restores both
 * managers from an already read SaveGameData, loads the saved scene additively and then upgrades
 * data from older versions. CreateBinaryFormatter installs surrogates so that vectors become
 * floats and items, monsters and maps become IDs or scene names resolved against the current
 * WorldData.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveGameManager : MonoBehaviour
{
    /// <summary>
    /// Champions credited by FillChampionScores when upgrading older saves.
    /// </summary>
    public Monster Minitaur;
    public Monster MechGolem;
    public Monster Monk;

    /// <summary>
    /// Zero-based; the file name uses slot + 1, so slot 0 writes Savegame1.dat.
    /// </summary>
    public int SaveGameSlot { get; set; }

    public static SaveGameManager Instance
    {
        get
        {
            return GameController.Instance.SaveGameManager;
        }
    }

    public void SaveGame()
    {
        // Created before the try, so an exception here is not caught by the handlers below.
        BinaryFormatter bf = CreateBinaryFormatter();

        try
        {
            string myDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string pathName = Path.Combine(myDocuments, "My Games\\Monster Sanctuary\\Savegame" + (SaveGameSlot + 1) + ".dat");
            if (!Directory.Exists(Path.GetDirectoryName(pathName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(pathName));
            }

            // File.Create overwrites any existing save in the slot. The stream is closed even when
            // building or serializing the data throws, because the inner catch absorbs the
            // exception.
            FileStream file = File.Create(pathName);
            if (file != null)
            {
                try
                {
                    SaveGameData saveData = new SaveGameData();
                    saveData.CurrentSceneName = GameController.Instance.CurrentSceneName;
                    saveData.GameVersionMajor = GameController.GameVersionMajor;
                    saveData.GameVersionMinor = GameController.GameVersionMinor;
                    saveData.GameVersionPatch = GameController.GameVersionPatch;

                    PlayerController.Instance.SaveGame(saveData);
                    GameController.Instance.ProgressManager.SaveGame(saveData);

                    bf.Serialize(file, saveData);
                }
                catch (Exception e)
                {
                    Debug.Log("InitSavegames exception: " + e);
                }

                file.Close();
            }
        }
        catch (Exception e)
        {
            // Failures in resolving the path or creating the file are only logged, and SaveGame
            // returns normally.
            Debug.Log("InitSavegames exception: " + e);
        }
    }

    public void LoadSaveGame(SaveGameData saveData, int saveGameSlot)
    {
        GameController.Instance.IsStoryMode = true;
        // Order matters: player data is cleared before the managers are filled from saveData.
        // Since SceneManager.LoadScene completes on the next frame, the upgrades below still run
        // before the new scene starts.
        GameController.Instance.ClearPlayerData(false);
        SaveGameSlot = saveGameSlot;

        GameController.Instance.ChangeType = GameController.SceneChangeType.LoadGame;

        ProgressManager.Instance.LoadGame(saveData);
        PlayerController.Instance.LoadGame(saveData);

        UIController.Instance.Minimap.ResetPlayerPosition();

        GameController.Instance.CurrentSceneName = saveData.CurrentSceneName;
        SceneManager.LoadScene(GameController.Instance.CurrentSceneName, LoadSceneMode.Additive);

        // Inclusive check: a save at exactly 0.0.1 or older rebuilds champion records from story
        // flags.
        if(IsVersionOrOlder(saveData, 0, 0, 1))
        {
            FillChampionScores();
        }

        if(IsVersionOrOlder(saveData, 0, 0, 5) && ProgressManager.Instance.MonsterArmy.Count > MonsterArmyMenu.MaxArmySize)
        {
            // Drops entries past MaxArmySize. For example, with a limit of 10 and 12 entries,
            // RemoveRange(10, 2) removes the last two.
            ProgressManager.Instance.MonsterArmy.RemoveRange(MonsterArmyMenu.MaxArmySize, ProgressManager.Instance.MonsterArmy.Count - MonsterArmyMenu.MaxArmySize);
        }
    }

    public void FillChampionScores()
    {
        // Clears MonsterDatabase and then credits champions with score 1 from story flags.
        // MinitaurChampion credits both Minitaur and Monk and sets MinitaurChampionDefeated, while
        // VisitedOldBuran credits MechGolem. Each newly credited champion also raises
        // ChampionsKilled.
        ProgressManager.Instance.MonsterDatabase.Clear();
        if (ProgressManager.Instance.GetBool("MinitaurChampion"))
        {
            ProgressManager.Instance.ChampionKilled(Minitaur, 1);
            ProgressManager.Instance.ChampionKilled(Monk, 1);
            ProgressManager.Instance.SetBool("MinitaurChampionDefeated", true);
        }
        if (ProgressManager.Instance.GetBool("VisitedOldBuran"))
        {
            ProgressManager.Instance.ChampionKilled(MechGolem, 1);
        }
    }

    private bool IsVersionOrOlder(SaveGameData data, int major, int minor, int patch)
    {
        // Compares major, then minor, then patch, returning true when the save is at or below the
        // given version. A save at 0.0.3 against 0.0.5 ties on major and minor, and patch 3 ≤ 5,
        // so it returns true. A save at 0.1.0 against 0.0.5 fails on minor 1 > 0 and returns
        // false.
        if(data.GameVersionMajor > major)
        {
            return false;
        }
        else if(data.GameVersionMajor == major)
        {
            if(data.GameVersionMinor > minor)
            {
                return false;
            }
            else if(data.GameVersionMinor == minor)
            {
                if(data.GameVersionPatch > patch)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public BinaryFormatter CreateBinaryFormatter()
    {
        // The surrogates capture GameController's current WorldData when the formatter is built,
        // so that data must be in place beforehand. One Referenceable surrogate is registered
        // separately for each concrete type because the selector looks up the exact runtime type.
        var bf = new BinaryFormatter();

        var ss = new SurrogateSelector();
        var vector3SS = new Vector3SerializationSurrogate();
        var vector2SS = new Vector2SerializationSurrogate();

        var referenceableSS = new ReferenceableSerializationSurrogate();
        var mapdataSS = new MapDataSerializationSurrogate();

        // set worldData
        referenceableSS.WorldData = GameController.Instance.WorldData;
        mapdataSS.WorldData = GameController.Instance.WorldData;

        ss.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), vector3SS);
        ss.AddSurrogate(typeof(Vector2), new StreamingContext(StreamingContextStates.All), vector2SS);
        ss.AddSurrogate(typeof(CombatConsumable), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(Equipment), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(EquipmentAddBuff), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(KeyItem), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(Consumable), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(Egg), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(UniqueItem), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(CraftMaterial), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(Food), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(SkillResetter), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(LootBox), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(LevelBadge), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(Monster), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(BaseItem), new StreamingContext(StreamingContextStates.All), referenceableSS);
        ss.AddSurrogate(typeof(MapData), new StreamingContext(StreamingContextStates.All), mapdataSS);

        bf.SurrogateSelector = ss;

        return bf;
    }
}
