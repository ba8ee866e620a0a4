using UnityEngine;

/// <summary>
/// An item the SelectionView can frame: its sprite gives the bounds, the target position the arrow point.
/// </summary>
public interface ISelectionViewSelectable
{
    tk2dBaseSprite GetBoundingSprite();

    Vector3 GetTargetPosition();
}
