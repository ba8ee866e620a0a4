/*
 * This tracks, per scene, which screen-sized cells of a map the player has explored and which
 * interactables there were activated, with one MinimapEntry per scene. LoadMapData returns a
 * scene's entry or creates it. Update marks the player's cell in CurrentEntry while exploring.
 * Entries are serializable and saved whole, except their tile views, which are rebuilt empty after
 * loading.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MinimapEntry
{
    protected List<int> InteractableActivated;

    /// <summary>
    /// Not serialized, so InitTileViews must recreate this array after an entry is loaded.
    /// </summary>
    [System.NonSerialized]
    private MinimapTileView[] minimapTileViews;

    public MapData MapData
    {
        get;
        protected set;
    }

    public MapArea MapArea
    {
        get
        {
            return this.MapData.MapArea.GetComponent<MapArea>();
        }
    }

    public Vector2 Position
    {
        get
        {
            // The map's place on the overall minimap is the area's offset plus the map's own
            // position.
            return this.MapArea.MinimapOffset + this.MapData.Position;
        }
    }

    public bool[] Explored
    {
        get;
        protected set;
    }

    public MinimapTileView[] MinimapTileViews
    {
        get { return minimapTileViews; }
    }

    public void Init(MapData mapData)
    {
        this.MapData = mapData;
        // Holds one flag per cell in row-major order; a 3 by 2 map has 6 flags.
        this.Explored = new bool[(int)this.MapData.Size.x * (int)this.MapData.Size.y];
        InteractableActivated = new List<int>();
        InitTileViews();
    }

    public void InitTileViews()
    {
        minimapTileViews = new MinimapTileView[(int)this.MapData.Size.x * (int)this.MapData.Size.y];
    }

    public bool IsExplored(int x, int y)
    {
        return Explored[GetIndex(x, y)];
    }

    public void SetExplored(Vector2 pos)
    {
        Explored[GetIndex((int)pos.x, (int)pos.y)] = true;
    }

    public void ExploreAll()
    {
        for (int i = 0; i < Explored.Length; ++i)
        {
            Explored[i] = true;
        }
    }

    /// <summary>
    /// Index is width times y plus x, so cell (1,1) of a 3-wide map is 4; callers must pass cells
    /// inside Size, which Update ensures by clamping.
    /// </summary>
    protected int GetIndex(int x, int y)
    {
        return (int)this.MapData.Size.x * y + x;
    }

    public void ActivateInteractable(int ID)
    {
        // A duplicate ID is only logged, and the list is left unchanged.
        if (InteractableActivated.Contains(ID))
        {
            Debug.LogWarning("Tried to activate Interactable of ID that was already activated! " + ID);
        }
        else
        {
            this.InteractableActivated.Add(ID);
        }
    }

    public bool IsInteractableActivated(int ID)
    {
        return InteractableActivated.Contains(ID);
    }
}

public class MinimapManager : MonoBehaviour
{
    public MinimapEntry CurrentEntry { get; set; }
    public Vector2 PlayerPosition { get; protected set; }

    public List<MinimapEntry> Entries
    {
        get;
        protected set;
    }

    public MinimapEntry GetMapEntry(string scene)
    {
        foreach (MinimapEntry entry in Entries)
        {
            if (entry.MapData.SceneName == scene)
            {
                return entry;
            }
        }
        return null;
    }

    public MinimapEntry CreateMinimapEntry(MapData data)
    {
        MinimapEntry newEntry = new MinimapEntry();
        newEntry.Init(data);
        Entries.Add(newEntry);
        return newEntry;
    }
    
    public void Clear()
    {
        Entries.Clear();
    }

	private void Start()
	{
        // Entries exists only after Start, so other scripts must not call into this manager before
        // then.
        Entries = new List<MinimapEntry>();
    }
	
	public void Update()
	{
        if (CurrentEntry != null && GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Exploring))
        {
            Vector2 pos = PlayerController.Instance.transform.position;
            // Each cell covers 480 by 320 world units: a player at (1000, 700) is in cell (2, 2),
            // clamped into the map's size.
            pos.x = Mathf.Clamp((int)(pos.x / 480f), 0, CurrentEntry.MapData.Size.x - 1);
            pos.y = Mathf.Clamp((int)(pos.y / 320f), 0, CurrentEntry.MapData.Size.y - 1);

            PlayerPosition = pos;
            CurrentEntry.SetExplored(pos);
        }
	}

    public MinimapEntry LoadMapData(MapData data)
    {
        // Matches by SceneName like GetMapEntry but creates a missing entry, which keeps one entry
        // per scene.
        foreach (MinimapEntry entry in Entries)
        {
            if (entry.MapData.SceneName == data.SceneName)
            {
                return entry;
            }
        }
        return CreateMinimapEntry(data);
    }

    public void SaveGame(SaveGameData saveGameData)
    {
        saveGameData.MinimapEntries.AddRange(Entries);
    }

    public void LoadGame(SaveGameData saveGameData)
    {
        // Loaded entries are appended, and each gets a fresh tile view array since those were not
        // serialized.
        Entries.AddRange(saveGameData.MinimapEntries);

        foreach (MinimapEntry entry in Entries)
        {
            entry.InitTileViews();
        }
    }
}
