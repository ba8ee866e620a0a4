/*
 * A lootbox consumable that needs no target monster. Use asks for confirmation. After 0.1 s,
 * GrantReward picks one random Loot entry, shows it, removes one box, and adds the item. Both the
 * confirm and cancel paths close the inventory's consumable action.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LootBox : Consumable {

    public List<GameObject> Loot;
    public AudioClip SFXGetReward;

    public override bool NeedsTarget {
        get {
            return false;
        }
    }

    public override void Use() {
        PopupController.Instance.ShowRequest(GetName(), "Open " + GameDefines.FormatTextAsInfo(GetName()) + "?", ConfirmOpen, CancelOpen);
    }

    protected void ConfirmOpen() {
        // The timer is attached to the player inventory's game object.
        Timer.StartTimer(PlayerController.Instance.Inventory.gameObject, 0.1f, GrantReward);
    }

    protected void GrantReward() {
        GameObject gObj = Loot[UnityEngine.Random.Range(0, Loot.Count)];
        BaseItem item = gObj.GetComponent<BaseItem>();

        // When the picked entry has no BaseItem, nothing is shown and the box is not removed.
        if (item != null) {
            SFXController.Instance.PlaySFX(SFXGetReward, 0.5f, 1);
            UIController.Instance.PopupController.ShowReceiveItem(item, 1, true, ConfirmReceiveItem);

            // The box is removed only after the reward popup is shown. Confirming that popup ends
            // the consumable action.
            PlayerController.Instance.Inventory.RemoveItem(this, 1);
            PlayerController.Instance.Inventory.AddItem(item, 1);
        }
    }

    protected void ConfirmReceiveItem() {
        UIController.Instance.IngameMenu.Inventory.QuitConsumableAction();
    }

    protected void CancelOpen() {
        UIController.Instance.IngameMenu.Inventory.QuitConsumableAction();
    }
}
