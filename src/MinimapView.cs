/*
 * Shows a Width by Height window of minimap cells centered on the player. Start builds one tile
 * view per cell around the origin, and Update redraws only when the player's absolute map position
 * changes. On a redraw, every tile is hidden, then explored cells of every map entry inside the
 * window are drawn. Hide and Show slide the panel 150 units right of its start position or back.
 * UpdateKeys shows the key count for the current map's area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MinimapView : MonoBehaviour
{
    public tk2dTiledSprite Background;
    public tk2dTiledSprite PlayerDot;
    public tk2dTextMesh KeyAmount;

    public MinimapTileView TilePrefab;

    public int Width = 9;
    public int Height = 7;
    public Vector2 TileSize = new Vector2(8f, 8f);

    protected List<MinimapTileView> tiles;
    /// <summary>
    /// (1000, 1000) acts as a sentinel that differs from the real position, forcing a full redraw
    /// on the next Update; ResetPlayerPosition restores it.
    /// </summary>
    protected Vector2 playerPosition = new Vector2(1000, 1000);
    protected Vector3 initialPosition;

    public void ResetPlayerPosition()
    {
        this.playerPosition = new Vector2(1000, 1000);
    }

    private void Start()
    {
        initialPosition = transform.localPosition;
        // The extra unit on each axis leaves room for the border around the tile grid.
        Background.dimensions = new Vector2(Width * TileSize.x + 1, Height * TileSize.y + 1);

        tiles = new List<MinimapTileView>();
        for(int y = 0; y < Height; ++y)
        {
            for(int x = 0; x < Width; ++x)
            {
                GameObject instance = Instantiate(TilePrefab.gameObject);
                MinimapTileView tile = instance.GetComponent<MinimapTileView>();
                
                instance.transform.SetParent(transform, false);
                Vector3 pos;
                // Integer division centers the grid. With Width 9, x runs from -4 to 4 tiles, so
                // the center tile sits at the origin.
                pos.x = (x - Width / 2) * TileSize.x;
                pos.y = (y - Height / 2) * TileSize.y;
                pos.z = -0.1f;
                instance.transform.localPosition = pos;

                tiles.Add(tile);
            }
        }

        ColorTween.StartTween(PlayerDot.gameObject, new Color(0.5f, 0.5f, 0.5f, 0.25f), new Color(0.5f, 0.5f, 0.5f, 0.75f), 1f, ColorTween.Type.PulseEndless, 0f);
        if (GameController.Instance.GameState.State.IsState(GameStateManager.GameStates.MainMenu))
        {
            // The minimap starts off screen while on the main menu.
            transform.localPosition = initialPosition + Vector3.right * 150f;
        }
    }

    public void Hide(bool animate = true)
    {
        if (animate)
        {
            PositionTween.StartTween(gameObject, initialPosition, initialPosition + Vector3.right * 150f, 0.2f, PositionTween.Type.Linear, 0f);
        }
        else
        {
            transform.localPosition = initialPosition + Vector3.right * 150f;
        }
    }

    public void Show()
    {
        PositionTween.StartTween(gameObject, initialPosition + Vector3.right * 150f, initialPosition, 0.2f, PositionTween.Type.Linear, 0f);
    }

    /// <summary>
    /// Turns centered coordinates back into a list index, reversing the layout in Start. With Width
    /// 9 and Height 7, (-2, -2) maps to (2, 1), giving index 1 * 9 + 2 = 11.
    /// </summary>
    protected int GetIndex(int x, int y)
    {
        x += Width / 2;
        y += Height / 2;

        return y * Width + x;
    }

    private void Update()
    {
        if (GameController.Instance == null)
            return;

        MinimapManager minimap = PlayerController.Instance.Minimap;
        if (minimap.CurrentEntry == null)
        {
            return;
        }

        // Absolute player cell: the entry's world position plus the player's position inside it.
        Vector2 offset = minimap.PlayerPosition + minimap.CurrentEntry.Position;
        if (playerPosition != offset)
        {
            playerPosition = offset;
            foreach (var tile in tiles)
            {
                tile.gameObject.SetActive(false);
            }
            foreach (MinimapEntry entry in minimap.Entries)
            {
                // A coarse bounding-box test skips entries entirely outside the window before the
                // per-cell loops.
                if (entry.Position.x + entry.MapData.Size.x < playerPosition.x - Width / 2 || 
                    entry.Position.x  > playerPosition.x + Width / 2 ||
                    entry.Position.y + entry.MapData.Size.y < playerPosition.y - Height / 2 || 
                    entry.Position.y > playerPosition.y + Height / 2)
                {
                    continue;
                }

                for(int x = 0; x < entry.MapData.Size.x; ++x)
                {
                    // Cell position relative to the player. With the player at (10, 5), an entry
                    // at (8, 3) puts its cell (0, 0) at (-2, -2), which lands at index 11.
                    int tileX = (int)entry.Position.x + x - (int)playerPosition.x;
                    if (tileX < -Width / 2 || tileX > Width / 2)
                        continue;

                    for(int y = 0; y < entry.MapData.Size.y; ++y)
                    {
                        int tileY = (int)entry.Position.y + y - (int)playerPosition.y;
                        if (tileY < -Height / 2 || tileY > Height / 2)
                            continue;
                        
                        int index = GetIndex(tileX, tileY);
                        MinimapTileView tile = tiles[index];

                        // Unexplored cells are left hidden from the reset above.
                        if (!entry.IsExplored(x, y)) continue;
                        tile.DisplayTile(entry, x, y);
                    }
                }
            }
        }
    }

    public void UpdateKeys()
    {
        // Looks up the current map through the object tagged MapSettings; the count shown is for
        // that map's area.
        GameObject go = GameObject.FindWithTag("MapSettings");
        MapSettings settings = go.GetComponent<MapSettings>();
        
        InventoryItem key = PlayerController.Instance.Inventory.GetKey(settings.MapData.MapArea);
        if (key != null)
        {
            KeyAmount.text = key.Quantity.ToString();
        }
        else
        {
            KeyAmount.text = "0";
        }
    }
}
