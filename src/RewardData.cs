/*
 * Serializable record of a points threshold, a quantity and reward objects.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RewardData
{
    public int PointsRequired;
    public int Quantity;
    public List<GameObject> Rewards;
}
