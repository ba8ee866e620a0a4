/*
 * An inventory entry that pairs a BaseItem with a quantity and can be shown in menu lists. Each
 * typed property casts Item with `as` and returns null when Item is another kind, so callers test
 * the kind with a null check. The info text is "x" plus Quantity, such as "x3". GetName and
 * GetIcon need Item to be set.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItem : IMenuListDisplayable {

    public BaseItem Item { get; set; }
    public int Quantity { get; set; }

    public Equipment Equipment {
        get {
            return Item as Equipment;
        }
    }

    public UniqueItem Unique {
        get {
            return Item as UniqueItem;
        }
    }

    public Egg Egg {
        get {
            return Item as Egg;
        }
    }

    public CombatConsumable CombatConsumable {
        get {
            return Item as CombatConsumable;
        }
    }

    public Consumable Consumable {
        get {
            return Item as Consumable;
        }
    }

    public Food Food {
        get {
            return Item as Food;
        }
    }

    #region IMenuListDisplayable implementation

    public string GetName() {
        return Item.GetName();
    }

    public string GetIcon() {
        return Item.GetIcon();
    }
	
    public string GetInfoText() {
        return "x" + Quantity;
    }
	
    public string GetIconInfo() {
        return string.Empty;
    }

    #endregion
}
