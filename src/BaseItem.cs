/*
 * Base item shown in menu lists, supplying icon, name, type, price text and tooltip defaults that
 * subclasses override. By default an item can't be used from the inventory, and using it does
 * nothing.
 */
using UnityEngine;

public class BaseItem : Referenceable, IMenuListDisplayable
{
    public string Name;
    public int Price;

    public virtual string GetIcon()
    {
        return "icon_weapon";
    }

    public virtual string GetName()
    {
        return this.Name;
    }

    public virtual string GetItemType()
    {
        return "undefined";
    }

    /// <summary>
    /// Appends a gold-formatted "G" to the price, so a Price of 50 reads as "50" plus that suffix.
    /// </summary>
    public string GetInfoText()
    {
        return (this.Price.ToString() + GameDefines.FormatTextAsGold("G"));
    }

    public string GetIconInfo()
    {
        return string.Empty;
    }

    public virtual string GetTooltip()
    {
        return string.Empty;
    }

    public virtual bool CanUseInInventory()
    {
        return false;
    }

    public virtual void Use()
    {
    }
}
