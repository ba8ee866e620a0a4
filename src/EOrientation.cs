/// <summary>
/// A point on a monster's sprite bounds: the centre or the middle of an edge; callers mirror x by the monster's Direction.
/// </summary>
public enum EOrientation
{
    Center,
    Top,
    Bottom,
    Left,
    Right
}
