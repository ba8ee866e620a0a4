/*
 * Adds Quantity of the item's BaseItem to the player's inventory, shows the receive popup and
 * refreshes minimap keys.
 */
using UnityEngine;

[System.Serializable]
public class GrantItemsAction : ScriptAction
{
	public GameObject Item;
	public int Quantity = 1;
	public override void StartNode(ScriptImpulse impulse)
	{
		BaseItem item = Item.GetComponent<BaseItem>();
		if (item != null)
		{
			PlayerController.Instance.Inventory.AddItem(item, Quantity);
			// Finish runs from the popup's close callback, so the script waits until the player
			// dismisses it.
			PopupController.Instance.ShowReceiveItem(Item.GetComponent<BaseItem>(), Quantity, false, OnPopupClosed);
			
			UIController.Instance.Minimap.UpdateKeys();
		}
	}

	protected void OnPopupClosed()
	{
		Finish();
	}
}
