/*
 * Exposes a selectable teleporter target's bounding sprite, its world position, and an attached
 * minimap entry.
 */
using UnityEngine;

public class TeleportSelectable : MonoBehaviour, ISelectionViewSelectable
{
    public tk2dBaseSprite BoundingSprite;

    public MinimapEntry MinimapEntry
    {
        get;
        set;
    }

    public tk2dBaseSprite GetBoundingSprite()
    {
        return BoundingSprite;
    }

    public Vector3 GetTargetPosition()
    {
        return transform.position;
    }
}
