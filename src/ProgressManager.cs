/*
 * Holds story progress for the current game: named flags, named integers, recently solved
 * encounters, champion scores, per-monster records and the monster army. Awake creates every
 * collection. Clear empties them and can seed default integers. SaveGame and LoadGame copy the
 * same fields to and from a SaveGameData. LoadGame appends rather than replaces, so it expects an
 * emptied manager; a saved integer key that is already present makes Dictionary.Add throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct EncounterData
{
    public string MapName;
    public int EncounterId;

    public EncounterData(string mapName, int encounterId)
    {
        MapName = mapName;
        EncounterId = encounterId;
    }
}

public class ProgressManager : MonoBehaviour
{
    /// <summary>
    /// Once this many encounters are stored, each new one drops the oldest.
    /// </summary>
    public static int MaxRecentEncounter = 8;

    /// <summary>
    /// A flag is true exactly when its name is in this list; SetBool adds a name only when it is
    /// absent.
    /// </summary>
    protected List<string> Bools;
    protected Dictionary<string, int> Ints;
    /// <summary>
    /// Newest first, capped by MaxRecentEncounter.
    /// </summary>
    protected List<EncounterData> RecentEncounters;

    public static ProgressManager Instance
    {
        get
        {
            // Resolved through GameController on every access rather than cached.
            return GameController.Instance.ProgressManager;
        }
    }

    public int ChampionsKilled { get; set; }

    public List<ChampionScore> ChampionScores { get; set; }

    public List<MonsterData> MonsterDatabase { get; set; }

    public List<MonsterArmyEntry> MonsterArmy { get; set; }

    public int MonsterArmyRewardsClaimed { get; set; }

    public int DisplayedMonsterArmyStrength {get;set;}

    public void Awake()
    {
        Bools = new List<string>();
        Ints = new Dictionary<string, int>();
        ChampionScores = new List<ChampionScore>();
        MonsterDatabase = new List<MonsterData>();
        RecentEncounters = new List<EncounterData>();
        MonsterArmy = new List<MonsterArmyEntry>();
    }

    public void Clear(bool addDefaultValues = true)
    {
        Bools.Clear();
        Ints.Clear();
        RecentEncounters.Clear();
        ChampionScores.Clear();
        MonsterDatabase.Clear();
        MonsterArmy.Clear();
        ChampionsKilled = 0;
        MonsterArmyRewardsClaimed = 0;
        DisplayedMonsterArmyStrength = 0;

        // default values
        // blue cave platforming
        if (addDefaultValues)
        {
            Ints.Add("BlueCavePlatform1", 3);
            Ints.Add("BlueCavePlatform2", 2);
            Ints.Add("BlueCavePlatform3", 1);
        }
    }

    public void AddExpMonsterArmy(int experience)
    {
        for (int i = 0; i < MonsterArmy.Count; i++)
        {
            MonsterArmyEntry data = MonsterArmy[i];

            // Entries at level 15 gain nothing, and an entry at level 14 can still reach 15.
            if (data.Level < 15)
            {
                data.Experience += experience;

                int neededExp = Monster.CalculateNeededExperience(data.Level);
                // Needs strictly more than the requirement and gives at most one level per call.
                // For example, with 90 experience, a gain of 20 and a need of 100, the entry ends
                // at level +1 with 10 left over. Any surplus stays until a later call.
                if (data.Experience > neededExp)
                {
                    data.Experience -= neededExp;
                    data.Level++;
                }

                // The modified copy is written back at the same index.
                MonsterArmy[i] = data;
            }
        }
    }

    public void AddRecentlySolvedEncounter(string mapName, int encounterId)
    {
        // When full, the last entry, which is the oldest, is removed before the new one goes to
        // the front. With 8 stored, a ninth call removes index 7 first, so the count stays 8.
        // Duplicates are not checked.
        if (RecentEncounters.Count >= MaxRecentEncounter)
        {
            RecentEncounters.RemoveAt(RecentEncounters.Count - 1);
        }
        RecentEncounters.Insert(0, new EncounterData(mapName, encounterId));
    }

    public bool ContainsRecentEncounter(string mapName, int encounterId)
    {
        foreach (var encounter in RecentEncounters)
        {
            if (encounter.MapName == mapName && encounter.EncounterId == encounterId)
            {
                return true;
            }
        }

        return false;
    }

    public void SetBool(string name, bool value = true)
    {
        // Setting true twice keeps a single entry; setting false removes the name if present.
        if (value)
        {
            if (!Bools.Contains(name))
            {
                Bools.Add(name);
            }
        }
        else
        {
            Bools.Remove(name);
        }
    }

    public void SetInt(string name, int value)
    {
        if (!Ints.ContainsKey(name))
        {
            Ints.Add(name, value);
        }
        else
        {
            Ints[name] = value;
        }
    }

    public bool GetBool(string name)
    {
        return Bools.Contains(name);
    }

    public int GetInt(string name)
    {
        // Unknown names read as 0.
        if (Ints.ContainsKey(name))
        {
            return Ints[name];
        }

        return 0;
    }

    public int GetChampionScore(Monster champion)
    {
        for (int i = 0; i < ChampionScores.Count; i++)
        {
            if (ChampionScores[i].ChampionId == champion.ID)
            {
                return ChampionScores[i].Score;
            }
        }

        // A champion with no recorded score reports 1, not 0.
        return 1;
    }

    public bool WasChampionKilled(Monster champion)
    {
        for (int i = 0; i < ChampionScores.Count; i++)
        {
            // A champion counts as killed exactly when it has a score entry.
            if (ChampionScores[i].ChampionId == champion.ID)
            {
                return true;
            }
        }

        return false;
    }

    public void ChampionKilled(Monster champion, int score)
    {
        bool exists = false;
        for (int i = 0; i < ChampionScores.Count; i++)
        {
            var entry = ChampionScores[i];
            if (entry.ChampionId == champion.ID)
            {
                // Keeps the best score; killing the same champion with 3 and then 2 leaves 3.
                entry.Score = Mathf.Max(ChampionScores[i].Score, score);
                ChampionScores[i] = entry;
                exists = true;

                break;
            }
        }

        if (!exists)
        {
            // Counts only first kills, so repeat kills never raise ChampionsKilled.
            ChampionsKilled++;
            ChampionScore data = new ChampionScore()
            {
                ChampionId = champion.ID,
                Score = score
            };

            ChampionScores.Add(data);
        }
    }

    private int GetMonsterDataIndex(Monster monster)
    {
        // Always returns a valid index: a missing record is created with the monster's ID and an
        // empty received-items list.
        for (int i = 0; i < MonsterDatabase.Count; i++)
        {
            if (MonsterDatabase[i].MonsterId == monster.ID)
            {
                return i;
            }
        }

        var newData = new MonsterData();
        newData.MonsterId = monster.ID;
        newData.ReceivedItems = new List<BaseItem>();
        MonsterDatabase.Add(newData);

        return MonsterDatabase.Count - 1;
    }

    public void EncounteredMonster(Monster monster)
    {
        // Called only to make sure a record exists; the index is discarded.
        GetMonsterDataIndex(monster);
    }


    public void ReceiveItemFromMonster(Monster monster, BaseItem item)
    {
        int index = GetMonsterDataIndex(monster);
        // Each item is recorded once per monster.
        if (!MonsterDatabase[index].ReceivedItems.Contains(item))
        {
            MonsterDatabase[index].ReceivedItems.Add(item);
        }
    }

    public void HatchMonster(Monster monster)
    {
        int index = GetMonsterDataIndex(monster);

        var data = MonsterDatabase[index];
        data.Hatched = true;
        // The updated copy must be written back for Hatched to persist in the list.
        MonsterDatabase[index] = data;
    }

    public void SaveGame(SaveGameData saveGameData)
    {
        // Appends to saveGameData's collections, so it should be a fresh instance; a key already
        // in ProgressionInts makes Add throw.
        saveGameData.ProgressionBools.AddRange(Bools);
        foreach (var entry in Ints)
        {
            saveGameData.ProgressionInts.Add(entry.Key, entry.Value);
        }

        saveGameData.RecentEncounters.AddRange(RecentEncounters);
        saveGameData.ChampionsKilled = ChampionsKilled;
        saveGameData.ChampionScores.AddRange(ChampionScores);
        saveGameData.MonsterDatabase.AddRange(MonsterDatabase);
        saveGameData.MonsterArmy.AddRange(MonsterArmy);
        saveGameData.MonsterArmyRewardsClaimed = MonsterArmyRewardsClaimed;
        saveGameData.DisplayedMonsterArmyStrength = DisplayedMonsterArmyStrength;
    }

    public void LoadGame(SaveGameData saveGameData)
    {
        Bools.AddRange(saveGameData.ProgressionBools);
        foreach (var entry in saveGameData.ProgressionInts)
        {
            Ints.Add(entry.Key, entry.Value);
        }

        RecentEncounters.AddRange(saveGameData.RecentEncounters);
        ChampionsKilled = saveGameData.ChampionsKilled;
        // These three collections are skipped when the save holds null for them; the other fields
        // are copied directly.
        if (saveGameData.ChampionScores != null)
        {
            ChampionScores.AddRange(saveGameData.ChampionScores);
        }
        if (saveGameData.MonsterDatabase != null)
        {
            MonsterDatabase.AddRange(saveGameData.MonsterDatabase);
        }
        if (saveGameData.MonsterArmy != null)
        {
            MonsterArmy.AddRange(saveGameData.MonsterArmy);
        }
        MonsterArmyRewardsClaimed = saveGameData.MonsterArmyRewardsClaimed;
        DisplayedMonsterArmyStrength = saveGameData.DisplayedMonsterArmyStrength;
    }
}
