/*
 * This owns the player's monsters: up to six in Active, which is the party, and the rest in
 * Inactive. All of them are parented under one persistent PlayerMonsters object.
 * AddMonsterByPrefab instantiates, levels, equips and places each new monster, and in a new story
 * game it marks the first one as Familiar. LoadGame rebuilds both lists through the same method
 * with loadingSaveGame set. Familiar is held by reference and saved as one combined index.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterManager : MonoBehaviour
{
    public GameObject DefaultWeapon;
    
    public List<Monster> Active
    {
        get;
        private set;
    }

    public List<Monster> Inactive
    {
        get;
        private set;
    }

    public Monster Familiar { get; set; }
    public int TotalCount
    {
        get
        {
            return Active.Count + Inactive.Count;
        }
    }

    public Monster RecentlyAddedMonster { get; protected set; }

    protected GameObject MonsterRoot;

    private void Awake()
    {
        Active = new List<Monster>();
        Inactive = new List<Monster>();

        // The root survives scene loads, and every monster is parented under it, so the roster
        // outlives scene changes.
        MonsterRoot = new GameObject("PlayerMonsters");
        DontDestroyOnLoad(MonsterRoot);
    }
    
    /// <summary>
    /// Starts at 1, so an empty roster reports level 1.
    /// </summary>
    public int GetHighestMonsterLevel()
    {
        int maxLevel = 1;
        foreach (Monster monster in Active)
        {
            if (monster.Level > maxLevel)
            {
                maxLevel = monster.Level;
            }
        }
        foreach (Monster monster in Inactive)
        {
            if (monster.Level > maxLevel)
            {
                maxLevel = monster.Level;
            }
        }

        return maxLevel;
    }

    public Monster AddMonsterByPrefab(GameObject monsterPrefab, bool loadingSaveGame = false)
    {
        GameObject monsterGO = GameObject.Instantiate(monsterPrefab);

        Monster monster = monsterGO.GetComponent<Monster>();
        monster.BelongsToPlayer = true;
        // A new monster takes the lower of its StartLevel and the best owned level: StartLevel 10
        // with a best of 7 gives 7.
        monster.SetLevel( Mathf.Min(GetHighestMonsterLevel(), monster.StartLevel) );
        monster.Equipment.Equip(DefaultWeapon.GetComponent<Equipment>(), EquipmentManager.EquipmentSlot.Weapon);
        monster.SkillManager.InitSkills(!loadingSaveGame);
        monster.transform.SetParent(MonsterRoot.transform, false);

        // In a new story game, the first monster added to an empty party becomes the Familiar.
        if (!loadingSaveGame && GameController.Instance.IsStoryMode && Active.Count == 0)
        {
            Familiar = monster;
        }

        // In story mode, the second monster goes to the front and the third into slot 1: adding A,
        // B and C gives [B,C,A]. Loading skips this so saved order is kept.
        if (Active.Count == 1 && GameController.Instance.IsStoryMode && !loadingSaveGame)
        {
            Active.Insert(0, monster);
        }
        else if (Active.Count == 2 && GameController.Instance.IsStoryMode && !loadingSaveGame)
        {
            Active.Insert(1, monster);
        }
        else if (Active.Count < 6)
        {
            Active.Add(monster);
        }
        else
        {
            Inactive.Add(monster);
        }

        monsterGO.SetActive(false);
        RecentlyAddedMonster = monster;

        // Called on every add, including adds made during LoadGame.
        ProgressManager.Instance.HatchMonster(monster);

        return monster;
    }

    public void Remove(Monster monster)
    {
        // Removing from the party promotes the first Inactive monster to the end of Active; the
        // GameObject is not destroyed here.
        if (Active.Contains(monster))
        {
            Active.Remove(monster);

            if (Inactive.Count > 0)
            {
                Active.Add(Inactive[0]);
                Inactive.RemoveAt(0);
            }
        }
        else
        {
            Inactive.Remove(monster);
        }
    }

    public void Clear()
    {
        foreach (Monster monster in Active)
        {
            Destroy(monster.gameObject);
        }
        foreach (Monster monster in Inactive)
        {
            Destroy(monster.gameObject);
        }
        Active.Clear();
        Inactive.Clear();
    }

    public Monster GetActiveMonster(int index)
    {
        // An index past the end yields null.
        if (index < Active.Count)
            return Active[index];

        return null;
    }
	
    private void Update()
	{
        
	}

    public Monster GetNextMonster(Monster current, int dir)
    {
        // Steps by dir with wraparound: with 4 active, +1 from index 3 gives 0 and -1 from 0 gives
        // 3.
        int index = Active.IndexOf(current) + dir;
        if (index < 0)
            index = Active.Count - 1;

        if (index >= Active.Count)
            index = 0;

        return Active[index];
    }
    
    public void SaveGame(SaveGameData saveGameData)
    {
        foreach (Monster monster in Active)
        {
            MonsterSaveGameData monsterSaveGameData = new MonsterSaveGameData();
            monster.SaveGame(monsterSaveGameData);
            saveGameData.ActiveMonster.Add(monsterSaveGameData);
        }

        foreach (Monster monster in Inactive)
        {
            MonsterSaveGameData monsterSaveGameData = new MonsterSaveGameData();
            monster.SaveGame(monsterSaveGameData);
            saveGameData.InactiveMonster.Add(monsterSaveGameData);
        }

        // The familiar's index is saved as one number: 0 to 5 for Active, 6 and up for Inactive,
        // -1 for none.
        saveGameData.FamiliarIndex = Active.IndexOf(Familiar);
        if (saveGameData.FamiliarIndex == -1 && Familiar != null)
        {
            saveGameData.FamiliarIndex = Inactive.IndexOf(Familiar) + 6;
        }
    }

    public void LoadGame(SaveGameData saveGameData)
    {
        Active.Clear();
        Inactive.Clear();

        foreach (MonsterSaveGameData monsterSaveGameData in saveGameData.ActiveMonster)
        {
            // With loadingSaveGame true, nothing becomes Familiar and the story-mode reordering is
            // skipped, so monsters are appended in saved order.
            Monster monster = AddMonsterByPrefab(GameController.Instance.WorldData.GetReferenceable<Monster>(monsterSaveGameData.ID).gameObject, true);
            monster.LoadGame(monsterSaveGameData);
        }
        foreach (MonsterSaveGameData monsterSaveGameData in saveGameData.InactiveMonster)
        {
            Monster monster = AddMonsterByPrefab(GameController.Instance.WorldData.GetReferenceable<Monster>(monsterSaveGameData.ID).gameObject, true);
            monster.LoadGame(monsterSaveGameData);
        }

        if (saveGameData.FamiliarIndex >= 6)
        {
            // A saved index of 8 decodes to Inactive[2].
            Familiar = Inactive[saveGameData.FamiliarIndex - 6];
        }
        else if (saveGameData.FamiliarIndex >= 0)
        {
            Familiar = Active[saveGameData.FamiliarIndex];
        }
        else
        {
            Familiar = null;
        }
    }
}
