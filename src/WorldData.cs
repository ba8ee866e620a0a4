/*
 * Holds the world's map list and its referenceable objects. BuildReferenceablesCache must fill the
 * ID cache before GetReferenceable can find anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldData : MonoBehaviour
{
    public List<MapData> Maps;

    [ReadOnly]
    public int ScriptNodeCounter;

    public int ReferenceableCounter;
    public List<Referenceable> Referenceables = new List<Referenceable>();

    protected Dictionary<int, Referenceable> ReferenceableCache = new Dictionary<int, Referenceable>();

    public T GetReferenceable<T>(int id) where T : Referenceable
    {
        // Null when the ID is missing or the object isn't of type T.
        return GetReferenceable(id) as T;
    }

    public Referenceable GetReferenceable(int id)
    {
        if (this.ReferenceableCache.ContainsKey(id))
        {
            return this.ReferenceableCache[id];
        }

        Debug.LogWarning("Couldn't find referenceable with ID: " + id);
        return null;
    }

    public void BuildReferenceablesCache()
    {
        // Fills the cache only when it is empty, so later calls add nothing; two entries with the
        // same ID make Dictionary.Add throw.
        if (this.ReferenceableCache.Count == 0)
        {
            foreach (Referenceable node in this.Referenceables)
            {
                this.ReferenceableCache.Add(node.ID, node);
            }
        }
    }

    public MapData GetMapDataBySceneName(string sceneName)
    {
        // Returns the first map whose SceneName matches, or null if none does.
        foreach (MapData data in this.Maps)
        {
            if (data.SceneName == sceneName)
            {
                return data;
            }
        }

        return null;
    }
}
