using UnityEngine;

/// <summary>
/// An item prefab (holding a BaseItem) and how many of it.
/// </summary>
[System.Serializable]
public class ItemQuantity
{
    public GameObject Item;
    public int Quantity;
}
