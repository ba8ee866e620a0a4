/*
 * Serializable player position, facing, water flag and gold.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerSaveGameData
{
    public Vector3 Position;
    public int Direction;
    public int IsInWater;
    public int Gold;
}
