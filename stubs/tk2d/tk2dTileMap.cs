// Stand-in for the 2D toolkit's tile map: a grid's size and origin, with no tiles painted.
using UnityEngine;

public class tk2dTileMap : MonoBehaviour
{
    public tk2dTileMapData data = new tk2dTileMapData();
    public int width;
    public int height;
    public tk2dSpriteCollectionData SpriteCollectionInst;

    // No tile is painted: the areas' walls are box colliders, so every position reads as empty (-1).
    public int GetTileIdAtPosition(Vector3 position, int layer)
    {
        return -1;
    }
}

[System.Serializable]
public class tk2dTileMapData
{
    public Vector3 tileOrigin;
}
