/*
 * Crafting material item with a fixed craftable icon and a multi-line, editor-set description that
 * serves as its tooltip.
 */
using UnityEngine;

public class CraftMaterial : BaseItem
{
    [TextArea(2, 5)]
    public string Description;

    public override string GetIcon()
    {
        return "icon_craftable";
    }

    public override string GetItemType()
    {
        return "Craft Material";
    }

    public override string GetTooltip()
    {
        return this.Description;
    }
}
