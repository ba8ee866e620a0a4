/// <summary>
/// Ids of unique items; it holds only the high jump boots.
/// </summary>
public enum EUniqueItemId
{
    HighJumpBoots
}
