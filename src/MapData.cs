/*
 * Serializable record of one map area on the minimap: its offset within the area, size, scene
 * name, doors and teleporter.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapData
{
    public Vector2 Position;
    public GameObject MapArea;
    [ReadOnly]
    public Vector2 Size;
    [ReadOnly]
    public string SceneName;
    [ReadOnly]
    public List<DoorEntry> Doors;
    public bool HasTeleporter;
    [ReadOnly]
    public Vector2 TeleporterPos;

    public Vector2 GetFullPosition()
    {
        return MapArea.GetComponent<MapArea>().MinimapOffset + Position;
    }

    /// <summary>
    /// Half-open box test: with a full position of (10, 5) and a size of (3, 2), x from 10 up to
    /// but not including 13 and y from 5 up to but not including 7 count as inside.
    /// </summary>
    public bool Contains(Vector2 position)
    {
        Vector2 pos = this.GetFullPosition();
        return position.x >= pos.x && position.x < pos.x + Size.x && position.y >= pos.y && position.y < pos.y + Size.y;
    }
}
