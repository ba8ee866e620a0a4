/*
 * Static helpers: Vector3 copies with one axis replaced, newline string joining, easing curves,
 * tk2d portrait clipping and menu sizing, scene lookups, a downward ground raycast and stat
 * display names.
 */
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Vector3 is a struct passed by value, so the caller's vector is unchanged; use the returned
    /// copy.
    /// </summary>
    public static Vector3 VectorChangeX(this Vector3 vec, float newX)
    {
        vec.x = newX;
        return vec;
    }

    public static Vector3 VectorChangeY(this Vector3 vec, float newY)
    {
        vec.y = newY;
        return vec;
    }

    public static Vector3 VectorChangeZ(this Vector3 vec, float newZ)
    {
        vec.z = newZ;
        return vec;
    }

    public static string AddNewLine(string original, string newText)
    {
        // A null original is not equal to string.Empty, so it still gets a newline and the result
        // starts with one.
        if (original != string.Empty)
        {
            original += "\n";
        }
        original += newText;

        return original;
    }

    public static float InterpolateMovement(float percent, EMovementType movementType)
    {
        switch (movementType)
        {
        case EMovementType.Linear:
            return percent;
        case EMovementType.Accelerated:
            return percent * percent;
        case EMovementType.Decelerated:
            // At percent 0.5, Accelerated gives 0.25 and Decelerated 0.75; any other movement type
            // falls back to linear.
            return 1 - Mathf.Pow(1 - percent, 2);
        }
        return percent;        
    }

    public static void SetPortraitRect(tk2dClippedSprite sprite, Vector2 portraitOffset, float direction)
    {
        //roundings needed to match right pixels
        float pixelHeight = 8;
        float pixelWidth = 30;
        Rect r = new Rect();
        Bounds bounds = sprite.GetUntrimmedBounds();
        // The int cast truncates the size difference and the division by 2 is integer division,
        // keeping the clip on whole pixels. Example: height 21 gives 13/2 = 6, so r.y is 6/21 and
        // r.height is 8/21.
        r.y = ((int)(bounds.size.y - pixelHeight) / 2 + portraitOffset.y) / bounds.size.y;
        r.height = pixelHeight / bounds.size.y;
        // Sprites no wider than 30 are not clipped horizontally.
        if (bounds.size.x > pixelWidth)
        {
            r.x = ((int)(bounds.size.x - pixelWidth) / 2 + portraitOffset.x) / bounds.size.x;
            r.width = pixelWidth / bounds.size.x;
        }
        else
        {
            r.x = 0;
            r.width = 1;
        }
        sprite.ClipRect = r;
        // The sprite is shifted against the offset, with x flipped by direction, and odd heights
        // get one extra unit upward.
        sprite.transform.localPosition = new Vector3(-portraitOffset.x * direction, -portraitOffset.y + bounds.size.y % 2, -0.2f);
    }

    public static bool IsPrefab(GameObject go)
    {
        // An object outside any loaded scene has a null scene name, which is how a prefab asset is
        // recognized here.
        return go.scene.name == null;
    }

    public static void AdjustSizeToMenu(MenuList menuList, tk2dSlicedSprite background, tk2dTiledSprite header)
    {
        background.dimensions = menuList.CurrentSize + new Vector2(12, 33);
        // Each row short of MaxItemsPerList moves the root down by half an item height, rounded.
        // Example: 2 missing rows with item height 16 move it down 16, to y -26.
        menuList.RootElement.transform.localPosition = new Vector3(0, -10, -0.1f) + Vector3.down * Mathf.Max(menuList.MaxItemsPerList - menuList.DisplayableItemCount, 0) * Mathf.RoundToInt(menuList.MenuItemPrefab.GetComponent<MenuListItem>().ExpandedItemSize.y / 2);

        header.dimensions = new Vector2(background.dimensions.x - 6, header.dimensions.y);
        header.transform.localPosition = VectorChangeY(header.transform.localPosition, Mathf.RoundToInt(menuList.CurrentSize.y / 2) + 2);
    }

    public static WorldData GetWorldData()
    {
        // Returns the value from the first object found holding MapSettings, GameController or
        // ScriptedScene, checked in that order on each object; returns null if there is none.
        Object[] allObjects = Object.FindObjectsOfType (typeof(GameObject));
        foreach (Object obj in allObjects) 
        {
            GameObject go = (GameObject) obj;
            if (go.GetComponent<MapSettings>() != null)
            {
                return go.GetComponent<MapSettings>().WorldData;
            }
            else if (go.GetComponent<GameController>() != null)
            {
                return go.GetComponent<GameController>().WorldData;          
            }
            else if (go.GetComponent<ScriptedScene>() != null)
            {
                return go.GetComponent<ScriptedScene>().WorldData;          
            }
        }
        return null;
    }

    public static RaycastHit2D CheckForGround(Vector3 position, float upOffset = 0f)
    {
        // Casts 256 units down from the position raised by upOffset, against the player's
        // collision mask, so PlayerController.Instance must exist.
        return Physics2D.Raycast(position + Vector3.up * upOffset, Vector2.down, 256, PlayerController.Instance.Physics.CollisionMask);
    }

    public static string GetStatName (EStat stat)
    {
        switch (stat) 
        {
        case EStat.Attack:
            return "Attack";
        case EStat.Magic:
            return "Magic";
        case EStat.Defense:
            return "Defense";
        case EStat.Health:
            return "Health";
        case EStat.Mana:
            return "Mana";
        case EStat.CritChance:
            return "Crit Chance";
        case EStat.CritDamage:
            return "Crit Damage";
        case EStat.ManaRegen:
            return "Mana Regeneration";
        }

        // Stats that are not listed get an empty string.
        return string.Empty;
    }
}
