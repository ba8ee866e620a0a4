/*
 * Shows the explored minimap and, when opened for teleporting, lets the player pick a teleporter
 * to travel to. Open builds a tile view for each explored cell that lacks one, stores it on its
 * minimap entry and registers any teleporter on it; Clear destroys these tiles. In teleport mode,
 * the teleporters are kept in two lists sorted by map x and y, and the arrow keys step through
 * them with wrap-around. Confirming either returns to exploring or starts a scene change. Update
 * reacts only while the menu is open and the game state allows menu input.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapMenu : MonoBehaviour
{
    public tk2dTiledSprite PlayerDot;
    public Vector2 TileSize = new Vector2(8, 8);
    public MinimapTileView TilePrefab;
    public UIOpeningAnim OpeningAnim;
    public GameObject Root;

    protected List<MinimapTileView> tiles;
    /// <summary>
    /// Starts at (1000, 1000), the same value that ResetPlayerPosition restores.
    /// </summary>
    protected Vector2 playerPosition = new Vector2(1000, 1000);
    protected bool isOpen;
    /// <summary>
    /// The same teleporters are held in two orders: one for left/right input and one for up/down
    /// input.
    /// </summary>
    protected List<TeleportSelectable> teleportsHorizontalSorted = new List<TeleportSelectable>();
    protected List<TeleportSelectable> teleportsVerticalSorted = new List<TeleportSelectable>();
    protected SelectionView selectionView;
    protected TeleportSelectable CurrentlySelectedTeleport;
    /// <summary>
    /// The teleporter the player stands on when a teleport opening begins.
    /// </summary>
    protected TeleportSelectable StartTeleport;
    protected bool isTeleporting;

    public void ResetPlayerPosition()
    {
        playerPosition = new Vector2(1000, 1000);
    }

    private void Awake()
    {
        // SelectionView is added in code, and its Init runs in Start.
        selectionView = gameObject.AddComponent<SelectionView>();
    }

    private void Start()
    {
        gameObject.SetActive(false);
        selectionView.Init();
        tiles = new List<MinimapTileView>();
    }

    public void Open(bool isTeleporting = false)
    {
        gameObject.SetActive(true);
        OpeningAnim.Open();
        isOpen = true;
        this.isTeleporting = isTeleporting;

        UIController.Instance.AreaTitle.Hide();

        // Pulses the dot's alpha between 0.25 and 0.75 over one second, endlessly.
        ColorTween.StartTween(PlayerDot.gameObject, new Color(.5f, .5f, .5f, 0.25f), new Color(.5f, .5f, .5f, .75f), 1f, ColorTween.Type.PulseEndless); 

        // The player position inside the current entry plus the entry's map offset gives map
        // coordinates, which are scaled by TileSize. The dot uses z -1, while tiles use 0.
        Vector2 mapPlayerPosition = PlayerController.Instance.Minimap.PlayerPosition + PlayerController.Instance.Minimap.CurrentEntry.Position;
        PlayerDot.transform.localPosition = new Vector3(mapPlayerPosition.x * TileSize.x, mapPlayerPosition.y * TileSize.y, -1);
        
        foreach (MinimapEntry entry in PlayerController.Instance.Minimap.Entries)
        {
            for (int i = 0; i < entry.Explored.Length; i++)
            {
                // Only cells without a view get one, so reopening builds only newly explored
                // tiles. After Clear destroys the tiles, Unity compares the destroyed views equal
                // to null, so they are rebuilt.
                if (entry.Explored[i] && entry.MinimapTileViews[i] == null)
                {
                    GameObject go = Instantiate(TilePrefab.gameObject);
                    MinimapTileView tile = go.GetComponent<MinimapTileView>();
                    entry.MinimapTileViews[i] = tile;
                    go.transform.SetParent(Root.transform, false);

                    // Cells are stored row by row. With a map 10 wide, i = 23 gives x = 3 and y =
                    // 2, drawn at ((entry x + 3) * 8, (entry y + 2) * 8) with the default
                    // TileSize.
                    int x = i % (int)entry.MapData.Size.x;
                    int y = i / (int)entry.MapData.Size.x;

                    Vector3 pos = new Vector3((entry.Position.x + x) * TileSize.x, (entry.Position.y + y) * TileSize.y, 0);
                    go.transform.localPosition = pos;

                    tiles.Add(tile);

                    tile.DisplayTile(entry, x, y);
                    // A teleporter is registered only when its tile is first built, so each one
                    // appears once in both lists until Clear.
                    if (entry.MapData.HasTeleporter && entry.MapData.TeleporterPos.x == x && entry.MapData.TeleporterPos.y == y)
                    {
                        TeleportSelectable teleport = tile.Teleporter.GetComponent<TeleportSelectable>();
                        teleport.MinimapEntry = entry;
                        teleportsHorizontalSorted.Add(teleport);
                        teleportsVerticalSorted.Add(teleport);
                    }
                }
            }
        }

        if (isTeleporting)
        {
            // The start teleporter is the first one in the current entry whose position matches
            // the player's position there.
            foreach (TeleportSelectable teleport in teleportsHorizontalSorted)
            {
                if (teleport.MinimapEntry == PlayerController.Instance.Minimap.CurrentEntry)
                {
                    if (teleport.MinimapEntry.MapData.TeleporterPos.x == PlayerController.Instance.Minimap.PlayerPosition.x)
                    {
                        if (teleport.MinimapEntry.MapData.TeleporterPos.y == PlayerController.Instance.Minimap.PlayerPosition.y)
                        {
                            StartTeleport = teleport;
                            break;
                        }
                    }
                }
            }

            // Sorted by global position: the entry offset plus the teleporter position within the
            // entry.
            teleportsHorizontalSorted.Sort((x, y) => (x.MinimapEntry.Position.x + x.MinimapEntry.MapData.TeleporterPos.x).CompareTo(y.MinimapEntry.Position.x + y.MinimapEntry.MapData.TeleporterPos.x));
            teleportsVerticalSorted.Sort((x, y) => (x.MinimapEntry.Position.y + x.MinimapEntry.MapData.TeleporterPos.y).CompareTo(y.MinimapEntry.Position.y + y.MinimapEntry.MapData.TeleporterPos.y));
            // Selected without animation, so the marker starts on the player's teleporter.
            SelectNewTeleport(StartTeleport, false);
        }
        else
        {
            // The plain map view shows no selection marker.
            selectionView.SetEnabled(false);
        }
    }
    
    public void Close()
    {
        OpeningAnim.Close(true);
        isOpen = false;
    }

    public void Clear()
    {
        foreach (MinimapTileView tile in tiles)
        {
            Destroy(tile.gameObject);
        }
        tiles.Clear();
        teleportsHorizontalSorted.Clear();
        teleportsVerticalSorted.Clear();
    }

    private void Update()
    {
        if (!isOpen || !GameStateManager.Instance.IsInputAllowed(GameStateManager.GameStates.IngameMenu))
            return;

        // In teleport mode, cancel goes straight back to exploring; otherwise it returns to the
        // in-game menu.
        if (InputController.Instance.GetKeyDown(EInputType.Cancel))
        {
            Close();
            if (isTeleporting)
            {
                GameStateManager.Instance.SetState(GameStateManager.GameStates.Exploring, 0f);
            }
            else
            {
                UIController.Instance.IngameMenu.ReturnFromSubmenu();
            }
        }

        if (isTeleporting)
        {
            if (InputController.Instance.GetKeyDownContinuous(EInputType.Down))
            {
                // Down steps to the previous teleporter in vertical order and wraps around: with 4
                // teleporters, index 0 goes to 3.
                int index = teleportsVerticalSorted.IndexOf(CurrentlySelectedTeleport) - 1;
                if (index < 0)
                {
                    index = teleportsVerticalSorted.Count - 1;
                }
                SelectNewTeleport(teleportsVerticalSorted[index]);
            }
            else if (InputController.Instance.GetKeyDownContinuous(EInputType.Up))
            {
                // Up steps forward and wraps by modulo: index 3 of 4 gives (3 + 1) % 4 = 0.
                int index = (teleportsVerticalSorted.IndexOf(CurrentlySelectedTeleport) + 1) % teleportsVerticalSorted.Count;
                SelectNewTeleport(teleportsVerticalSorted[index]);
            }
            if (InputController.Instance.GetKeyDownContinuous(EInputType.Left))
            {
                // Left and right work the same way, using horizontal order.
                int index = teleportsHorizontalSorted.IndexOf(CurrentlySelectedTeleport) - 1;
                if (index < 0)
                {
                    index = teleportsHorizontalSorted.Count - 1;
                }
                SelectNewTeleport(teleportsHorizontalSorted[index]);
            }
            else if (InputController.Instance.GetKeyDownContinuous(EInputType.Right))
            {
                int index = (teleportsHorizontalSorted.IndexOf(CurrentlySelectedTeleport) + 1) % teleportsHorizontalSorted.Count;
                SelectNewTeleport(teleportsHorizontalSorted[index]);
            }
            if (InputController.Instance.GetKeyDown(EInputType.JumpConfirm))
            {
                // Confirming the teleporter already in use travels nowhere: it plays the cancel
                // sound and returns to exploring.
                if (CurrentlySelectedTeleport == StartTeleport)
                {
                    SFXController.Instance.PlaySFX(SFXController.Instance.SFXMenuCancel, 1f, 1f);
                    Close();
                    GameStateManager.Instance.SetState(GameStateManager.GameStates.Exploring, 0f);
                }
                else
                {
                    // Otherwise, fades to black over 0.2 seconds and loads the chosen entry's
                    // scene as a teleport, passing the player's current position.
                    OverlayController.Instance.StartFadeOut(Color.black, 0.2f);
                    Close();
                    GameController.Instance.StartSceneChange(CurrentlySelectedTeleport.MinimapEntry.MapData.SceneName, PlayerController.Instance.transform.position, GameController.SceneChangeType.Teleport, 0.2f);
                }
            }
        }
    }

    private void SelectNewTeleport(TeleportSelectable entry, bool animate = true)
    {
        CurrentlySelectedTeleport = entry;
        selectionView.SetTarget(entry, animate);
    }
}
