/// <summary>
/// Keeper ranks in rising order from 0; KeeperRank steps through them with +1 and -1.
/// </summary>
public enum EKeeperRank
{
    KeeperAspirant,
    KeeperNovice,
    KeeperSeeker,
    KeeperLancer,
    KeeperRanger,
    KeeperKnight,
    KeeperDragoon,
    KeeperMaster
}
