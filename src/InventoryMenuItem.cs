/*
 * Menu entry showing one inventory stack's icon, name and quantity, so a quantity of 3 is shown as
 * *3; passing null hides the name and icon.
 */
using UnityEngine;

public class InventoryMenuItem : MenuListItem
{
    public InventoryItem Item { get; protected set; }

    public void SetItem(InventoryItem item)
    {
        Item = item;
        if (item != null)
        {
            icon.SetSprite(item.Item.GetIcon());
            text.text = item.Item.GetName();
            infoText.text = "*" + item.Quantity;
        }
        text.gameObject.SetActive(item != null);
        icon.gameObject.SetActive(item != null);
    }

    /// <summary>
    /// Keeps its own height but takes the parent's x.
    /// </summary>
    public override Vector3 GetTargetPosition()
    {
        Vector3 pos = transform.position;
        pos.x = transform.parent.transform.position.x;
        return pos;
    }

}
