using UnityEngine;

/// <summary>
/// Party screen box with the keeper's name, gold and keeper rank.
/// </summary>
public class PlayerSummary : MonoBehaviour
{
    public tk2dTextMesh Name;
    public tk2dTextMesh Gold;
    public tk2dTextMesh Rank;

    public void UpdateData()
    {
        PlayerController player = PlayerController.Instance;
        Name.text = player.PlayerName;
        Gold.text = player.Gold + GameDefines.FormatTextAsGold("G");
        Rank.text = player.Rank.GetKeeperRankName(player.Rank.GetKeeperRank());
    }
}
