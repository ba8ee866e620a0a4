/*
 * Serializable root of one save file: version numbers, scene, player state, inventory, active and
 * inactive monsters, minimap entries, physics state and all ProgressManager data. Collections
 * start empty so the save code can append to them directly. The three version integers, not
 * GameVersion, drive the upgrade checks on load.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class SaveGameData
{
    public String GameVersion = String.Empty;
    public int GameVersionMajor;
    public int GameVersionMinor;
    public int GameVersionPatch;
    public String CurrentSceneName;
    public Vector3 Position;
    public int Direction;
    public bool IsInWater;
    public int Gold;
    public String PlayerName;
    public List<InventoryItem> Inventory = new List<InventoryItem>();
    public List<MonsterSaveGameData> ActiveMonster = new List<MonsterSaveGameData>();
    public List<MonsterSaveGameData> InactiveMonster = new List<MonsterSaveGameData>();
    public List<MinimapEntry> MinimapEntries = new List<MinimapEntry>();
    public Vector2 Velocity;
    public PlayerPhysics.CollisionInfo CollisionInfo;
    public int FamiliarIndex;
    public List<String> ProgressionBools = new List<String>();
    /// <summary>
    /// Keys must be unique, since both SaveGame and LoadGame copy entries with Add.
    /// </summary>
    public Dictionary<String, int> ProgressionInts = new Dictionary<String, int>();
    public List<EncounterData> RecentEncounters = new List<EncounterData>();
    public int ChampionsKilled;
    public List<ChampionScore> ChampionScores = new List<ChampionScore>();
    public List<MonsterData> MonsterDatabase = new List<MonsterData>();
    public List<MonsterArmyEntry> MonsterArmy = new List<MonsterArmyEntry>();
    public int MonsterArmyRewardsClaimed;
    public int DisplayedMonsterArmyStrength;
}
