/*
 * An item whose icon and tooltip come straight from its Icon and Description fields. It reports
 * the type "Unique" and carries an EUniqueItemId.
 */
using UnityEngine;

public class UniqueItem : BaseItem {

    public string Icon;
    public EUniqueItemId ItemID;

    [TextArea(2, 5)]
    public string Description;

    public override string GetIcon() {
        return Icon;
    }

    public override string GetItemType() {
        return "Unique";
    }

    public override string GetTooltip() {
        return Description;
    }
}
