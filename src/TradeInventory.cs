/*
 * A data-only component: a list of trade item objects and a required EKeeperRank.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradeInventory : MonoBehaviour {
    public EKeeperRank RequiredRank;
    public List<GameObject> TradeItems;
}
