/*
 * A key item with a fixed icon and the "Key" type. Its tooltip names Area's MapArea, so Area must
 * have one.
 */
using UnityEngine;

public class KeyItem : BaseItem {
    public GameObject Area;

    public override string GetIcon() {
        return "icon_key";
    }

    public override string GetItemType() {
        return "Key";
    }

    public override string GetTooltip() {
        return "Opens a door in the " + Area.GetComponent<MapArea>().Name + " area";
    }
}
