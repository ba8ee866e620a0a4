// Stand-in for the 2D toolkit's tile map: tile ids per layer on a grid, filled by the start program with SetTile.
using System.Collections.Generic;
using UnityEngine;

public class tk2dTileMap : MonoBehaviour
{
    public tk2dTileMapData data = new tk2dTileMapData();
    public int width;
    public int height;
    public tk2dSpriteCollectionData SpriteCollectionInst;

    private Dictionary<int, int[]> layers = new Dictionary<int, int[]>();

    // Sets tile (x, y) of a layer to a sprite id of SpriteCollectionInst; -1 empties it.
    public void SetTile(int x, int y, int layer, int tileId)
    {
        int[] tiles;
        if (!layers.TryGetValue(layer, out tiles))
        {
            tiles = new int[width * height];
            for (int i = 0; i < tiles.Length; i++)
            {
                tiles[i] = -1;
            }
            layers[layer] = tiles;
        }
        tiles[y * width + x] = tileId;
    }

    // Tile id under a world position, -1 when empty or outside the map.
    public int GetTileIdAtPosition(Vector3 position, int layer)
    {
        int[] tiles;
        if (!layers.TryGetValue(layer, out tiles))
        {
            return -1;
        }
        Vector3 local = position - transform.position - data.tileOrigin;
        int x = (int)System.Math.Floor(local.x / data.tileSize.x);
        int y = (int)System.Math.Floor(local.y / data.tileSize.y);
        if (x < 0 || y < 0 || x >= width || y >= height)
        {
            return -1;
        }
        return tiles[y * width + x];
    }
}

[System.Serializable]
public class tk2dTileMapData
{
    public Vector3 tileOrigin;
    // World units per tile; the camera code assumes 16.
    public Vector3 tileSize = new Vector3(16f, 16f, 0f);
}
