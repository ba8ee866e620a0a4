/*
 * Item usable from the inventory that, by default, needs a target, accepts any monster, does
 * nothing when used, and shows its Description as its tooltip.
 */
using UnityEngine;

public class Consumable : BaseItem
{
    public string Description;
    public string Icon = "icon_potion";

    public virtual bool NeedsTarget 
    {
        get
        {
            return true;
        }
    }

    public virtual bool CanBeUsedOnMonster(Monster monster)
    {
        return true;
    }

    public virtual void Use(Monster monster)
    {
    }

    public override bool CanUseInInventory()
    {
        return true;
    }

    public override string GetIcon()
    {
        return this.Icon;
    }

    public override string GetItemType()
    {
        return "Consumable";
    }

    public override string GetTooltip()
    {
        return this.Description;
    }
}
