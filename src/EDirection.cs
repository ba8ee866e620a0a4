/// <summary>
/// Door directions. MinimapTileView indexes its Doors list with the int value, so the list follows this order.
/// </summary>
public enum EDirection
{
    Right,
    Left,
    Top,
    Bottom
}
