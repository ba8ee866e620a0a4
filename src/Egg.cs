/*
 * Item whose name and tooltip come from the Monster component on its prefab. Using it from the
 * inventory adds that prefab to the player's monsters.
 */
using UnityEngine;

public class Egg : BaseItem
{
    public GameObject Monster;

    public override string GetIcon()
    {
        return "icon_egg";
    }

    public override string GetName()
    {
        // Requires a Monster component on the prefab and yields the monster's name followed by "
        // Egg".
        return this.Monster.GetComponent<Monster>().Name + " Egg";
    }

    public override string GetItemType()
    {
        return "Egg";
    }

    public override string GetTooltip()
    {
        return "Consumed to hatch a " + this.Monster.GetComponent<Monster>().Name;
    }

    public override bool CanUseInInventory()
    {
        return true;
    }

    public override void Use()
    {
        PlayerController.Instance.Monsters.AddMonsterByPrefab(this.Monster, false);
    }
}
