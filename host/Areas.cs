// The area scenes: map settings (the player's spawn), tile map (camera bounds), and the ground to walk on.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Lays out one area scene from its Area record: a MapSettings object at the spawn point
    /// holding the map and world data, a tile map sized to the area's cells, and a floor and two
    /// side walls on the ground layer. The area's own Build callback runs last, once those exist.
    /// </summary>
    public const float CellWidth = 480f;
    const float CellHeight = 320f;

    static void BuildArea(Area area)
    {
        // Sizes come in cells: a 4 x 1 area is 1920 x 320, so the tile map gets 1920 / 16 by 320 /
        // 16, that is 120 x 20.
        float width = area.Data.Size.x * CellWidth;
        float height = area.Data.Size.y * CellHeight;

        var settings = Make.Go("MapSettings", null, area.Spawn.x, area.Spawn.y).AddComponent<MapSettings>();
        settings.gameObject.tag = "MapSettings";
        settings.MapData = area.Data;
        settings.WorldData = GameController.Instance != null ? GameController.Instance.WorldData : null;

        var map = Make.Go("TileMap").AddComponent<tk2dTileMap>();
        map.gameObject.tag = "Tilemap";
        map.width = (int)(width / 16);
        map.height = (int)(height / 16);
        map.SpriteCollectionInst = map.gameObject.AddComponent<tk2dSpriteCollectionData>();

        // The floor covers y 0 to 16 across the full width, and each wall stands just outside
        // 0..width.
        Wall("Floor", width / 2, 8, width, 16);
        Wall("LeftWall", -8, height / 2, 16, height);
        Wall("RightWall", width + 8, height / 2, 16, height);
        area.Build?.Invoke();
    }

    static BoxCollider2D Wall(string name, float x, float y, float width, float height)
    {
        var go = Make.Go(name, null, x, y);
        go.layer = LayerGround;
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }
}
