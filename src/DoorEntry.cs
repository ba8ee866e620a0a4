using UnityEngine;

/// <summary>
/// A door of a map on the minimap: the tile it sits on (inside the map) and the side it opens to.
/// </summary>
[System.Serializable]
public class DoorEntry
{
    public EDirection Direction;
    public bool Invisible;
    public Vector2 Position;
}
