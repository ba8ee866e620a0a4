/*
 * Draws one minimap cell for a map tile. The background is tinted with the area color, and an
 * inner sprite at half brightness is shrunk by one unit on each side that lies on the map's outer
 * edge. Only door markers for visible doors on this cell are shown, and the teleporter marker
 * appears when the map's teleporter sits here.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinimapTileView : MonoBehaviour
{    
    public tk2dTiledSprite Background;
    public tk2dTiledSprite InnerSprite;
    public GameObject Teleporter;    
    /// <summary>
    /// Indexed by the integer value of a door's Direction, so the list order must match that enum.
    /// </summary>
    public List<tk2dTiledSprite> Doors;

    public void DisplayTile(MinimapEntry entry, int posX, int posY)
    {
        gameObject.SetActive(true);

        Vector2 dims = Background.dimensions;
        Vector3 center = new Vector3(-dims.x / 2f, -dims.y / 2f, -0.1f);

        Teleporter.SetActive(entry.MapData.HasTeleporter && entry.MapData.TeleporterPos.x == posX && entry.MapData.TeleporterPos.y == posY);

        if (posX == 0)
        {
            // On the left or bottom edge the inner sprite moves one unit inward and loses one unit
            // of size. On the right or top edge it only loses size. For an 8x8 background on a 1x1
            // map, dims becomes 6x6 and center becomes (-3, -3).
            center.x++;
            dims.x--;
        }
        if (posY == 0)
        {
            center.y++;
            dims.y--;
        }
        if (posX == entry.MapData.Size.x - 1)
        {
            dims.x--;
        }
        if (posY == entry.MapData.Size.y - 1)
        {
            dims.y--;
        }

        InnerSprite.transform.localPosition = center;
        InnerSprite.dimensions = dims;

        foreach (var door in Doors)
        {
            door.gameObject.SetActive(false);
        }

        foreach (DoorEntry door in entry.MapData.Doors)
        {
            if (door.Invisible || door.Position.x != posX || door.Position.y != posY)
                continue;

            Doors[(int)door.Direction].gameObject.SetActive(true);
        }

        Color areaColor = entry.MapArea.MinimapColor;
        // The three-argument Color constructor sets alpha to 1, so the inner color is opaque even
        // if the area color is not.
        Color innerColor = new Color(areaColor.r * 0.5f, areaColor.g * 0.5f, areaColor.b * 0.5f);

        Background.color = areaColor;
        InnerSprite.color = innerColor;
        foreach (var door in Doors)
        {
            door.color = innerColor;
        }

        transform.localPosition = transform.localPosition.VectorChangeZ(-0.1f + entry.MapArea.ZOffset);
    }

    private void Start()
    {
	
    }

    private void Update()
    {
	
    }
}
