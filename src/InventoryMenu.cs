/*
 * Lists every inventory item in one MenuList, grouped by category, and routes selections. Eggs go
 * through a hatch prompt and then naming, while consumables either open the target selector or are
 * used at once. The list stays locked while a prompt or selector is up, and ReturnFromSubmenu
 * unlocks it. After an item is consumed, the list is rebuilt, the same entry is reselected if any
 * of it remains, and the tooltip is refreshed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI that displays the player's full inventory, where items are grouped into tabs.
/// </summary>
public class InventoryMenu : MonoBehaviour
{
	public tk2dTiledSprite Header;
	public tk2dSlicedSprite Background;
	public ItemTooltip ItemTooltip;
	public MenuList MenuList;
	public Vector2 BorderSize;

	private void Start()
	{
		gameObject.SetActive(false);
	}

	private void Awake()
	{
		MenuList.OnItemHovered = OnItemHovered;
		MenuList.OnSelectionCancelled = OnSelectionCancelled;
        MenuList.OnItemSelected = OnItemSelected;
    }

	public void Open()
	{
        UIController.Instance.ShadeLayer.Show(gameObject);
        FillItems();
        MenuList.Open(true, 0f);
	}

	protected void FillItems()
	{
		// Rebuilds the list from scratch in a fixed category order, with eggs first and equipment
		// last.
		MenuList.Clear();
		AddItemList(PlayerController.Instance.Inventory.Eggs);
        AddItemList(PlayerController.Instance.Inventory.Consumables);
        AddItemList(PlayerController.Instance.Inventory.CombatConsumables);
        AddItemList(PlayerController.Instance.Inventory.CraftMaterials);
        AddItemList(PlayerController.Instance.Inventory.Keys);
        AddItemList(PlayerController.Instance.Inventory.Uniques);
		AddItemList(PlayerController.Instance.Inventory.Equipment);

		// The background fits the list plus the border, and the header is 6 units narrower than
		// the background.
		Background.dimensions = MenuList.TotalSize + BorderSize;
		Header.dimensions = new Vector2(Background.dimensions.x - 6, Header.dimensions.y);
	}

	protected void AddItemList(List<InventoryItem> itemList)
	{
		foreach (InventoryItem item in itemList)
		{
			MenuListItem menuListItem = MenuList.AddDisplayable(item);
			// Items that cannot be used from the inventory are still listed, only shown as
			// disabled.
			menuListItem.SetDisabled(!item.Item.CanUseInInventory());
        }
	}

	public void Close()
	{
        UIController.Instance.ShadeLayer.Hide(gameObject);
        MenuList.Close(true, false);
		ItemTooltip.Close();
		ItemTooltip.gameObject.SetActive(false);
        UIController.Instance.IngameMenu.ReturnFromSubmenu();
	}

	protected void OnSelectionCancelled()
	{
        Close();
	}

	protected void OnItemHovered(MenuListItem item)
	{
		ItemTooltip.Open(((InventoryItem)item.Displayable).Item);
	}

	protected void OnItemSelected(MenuListItem item)
	{
		InventoryItem inventoryItem = (InventoryItem)item.Displayable;
        // Input is locked before any prompt or target selector appears.
        MenuList.SetLocked(true);
        if (inventoryItem.Item is Egg)
        {
            Egg egg = (Egg)inventoryItem.Item;
            Monster monster = egg.Monster.GetComponent<Monster>();
            // Cancelling the prompt only unlocks the list; confirming it calls OnConfirmHatch.
            PopupController.Instance.ShowHatchRequest("Hatch " + monster.Name + " Egg?", "Hatch Egg to receive a " + GameDefines.FormatTextAsInfo(monster.Name) + "?", OnConfirmHatch, ReturnFromSubmenu, monster);
        }
        else if (inventoryItem.Item is Consumable)
        {
            // Need to select a Monster to use the item on
            if (inventoryItem.Consumable.NeedsTarget)
            {
                IngameMenuController.Instance.InventoryTargetSelector.Open(inventoryItem);
            }
            else // Just use the item
            {
                inventoryItem.Consumable.Use();
            }
        }
    }

    /// <summary>
    /// Called by the target selector when it is cancelled or finishes a use. The selected item is
    /// read before FillItems rebuilds the list entries.
    /// </summary>
    public void QuitConsumableAction()
    {
        InventoryItem inventoryItem = (InventoryItem)MenuList.CurrentSelected.Displayable;
        FillItems();
        MenuList.UpdateItemPositions(false);
        ReturnFromSubmenu();
        ItemConsumed(inventoryItem);
    }

    protected void OnConfirmHatch()
    {
        InventoryItem inventoryItem = (InventoryItem)MenuList.CurrentSelected.Displayable;
        inventoryItem.Item.Use();

        // The naming prompt starts with the hatched monster's current name.
        UIController.Instance.NameMenu.Open("Name Monster",  PlayerController.Instance.Monsters.RecentlyAddedMonster.Name, OnConfirmName);
    }

    protected void OnConfirmName(string name)
    {
        PlayerController.Instance.Monsters.RecentlyAddedMonster.Name = name;

        InventoryItem inventoryItem = (InventoryItem)MenuList.CurrentSelected.Displayable;
        // The egg is removed only after the name is confirmed.
        PlayerController.Instance.Inventory.RemoveItem(inventoryItem.Item, 1);
        FillItems();
        MenuList.UpdateItemPositions(false);
        ReturnFromSubmenu();
        ItemConsumed(inventoryItem);
    }

    private void ItemConsumed(InventoryItem inventoryItem)
    {
        // A used-up stack drops out of the list, so the selection is revalidated; otherwise the
        // same item is reselected in the rebuilt list.
        if (inventoryItem.Quantity == 0)
        {
            MenuList.ValidateCurrentSelected();
        }
        else
        {
            MenuList.SelectDisplayable(inventoryItem, false);
        }
        OnItemHovered(MenuList.CurrentSelected);
    }

    public void ReturnFromSubmenu()
    {
        MenuList.SetLocked(false);
    }
}
