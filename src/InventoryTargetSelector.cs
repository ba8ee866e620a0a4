/*
 * Lets the player choose which active monster receives a consumable. Open stores the item and
 * shows six monster panels in three lists; panels for empty slots are unselectable, and monsters
 * the item cannot affect are disabled. Food is applied at once, one unit per pick, with the header
 * and tooltip refreshed; other consumables ask for confirmation first. Cancelling closes the
 * selector and has the inventory rebuild its list.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryTargetSelector : MonoBehaviour
{
	public List<MonsterSummary> Summaries;
	public MenuList MenuList;
    public FoodTooltip FoodTooltip;
	public tk2dTextMesh Header;
	public AudioClip SFXUseItem;


	protected InventoryItem inventoryItem;

	public void Open(InventoryItem inventoryItem)
	{
        this.inventoryItem = inventoryItem;
		gameObject.SetActive(true);
		UpdateSummaries();
        MenuList.Open(true, 0f);
        UIController.Instance.ShadeLayer.Show(gameObject);
        UpdateHeader();
    }

	private void UpdateHeader()
	{
		// For example, an item named Berry with quantity 3 reads Berry x3.
		Header.text = inventoryItem.Item.GetName() + " x" + inventoryItem.Quantity;
	}

	public void UpdateSummaries()
	{
		for (int i = 0; i < Summaries.Count; i++)
		{
			Monster monster = PlayerController.Instance.Monsters.GetActiveMonster(i);
			Summaries[i].SetMonster(monster, false);
			Summaries[i].MenuItem.IsSelectable = (monster != null);
			// Empty slots are never marked disabled, only unselectable.
			Summaries[i].SetDisabled(monster != null && !inventoryItem.Consumable.CanBeUsedOnMonster(monster));
		}
	}

	public void Close()
	{
		MenuList.Close(true, false);
		FoodTooltip.Close();
        UIController.Instance.ShadeLayer.Hide(gameObject);
        Timer.StartTimer(gameObject, 0.1f, CloseFinished);
	}

	protected void CloseFinished()
	{
		foreach (MonsterSummary monsterSummary in Summaries)
		{
			monsterSummary.Close();
		}
	}

	private void Awake()
	{
		MenuList.OnItemSelected = OnItemSelected;
		MenuList.OnItemHovered = OnItemHovered;
		MenuList.OnSelectionCancelled = OnSelectionCancelled;
	}

	private void Start()
	{
        // Panels 0 and 3 share list 0, panels 1 and 4 share list 1, and panels 2 and 5 share list
        // 2.
        MenuList.AddMenuItem(Summaries[0].MenuItem, 0);
        MenuList.AddMenuItem(Summaries[1].MenuItem, 1);
        MenuList.AddMenuItem(Summaries[2].MenuItem, 2);
        MenuList.AddMenuItem(Summaries[3].MenuItem, 0);
        MenuList.AddMenuItem(Summaries[4].MenuItem, 1);
        MenuList.AddMenuItem(Summaries[5].MenuItem, 2);
        gameObject.SetActive(false);
	}

	private void OnItemSelected(MenuListItem item)
	{
		// Picking with an empty stack only plays the cancel sound.
		if (inventoryItem.Quantity > 0)
		{
			MonsterSummary summary = item.GetComponent<MonsterSummary>();
			if (inventoryItem.Item is Food)
			{
				inventoryItem.Consumable.Use(summary.Monster);
				PlayerController.Instance.Inventory.RemoveItem(inventoryItem.Item, 1);
				if (inventoryItem.Food != null)
				{
                    MonsterSummary sum = item.GetComponent<MonsterSummary>();
                    sum.SetMonster(summary.Monster, false);
                    FoodTooltip.Open(sum.Monster);
                    UpdateHeader();
					SFXController.Instance.PlaySFX(SFXUseItem, 1f, 1f);
				}
            }
            else
			{
				MenuList.SetLocked(true);
				PopupController.Instance.ShowRequest("Confirmation", "use " + GameDefines.FormatTextAsInfo(inventoryItem.Item.GetName()) + "?", ConfirmUseConsumable, CancelUseConsumable);
                SFXController.Instance.PlaySFX(SFXController.Instance.SFXMenuConfirm, 1f, 1f);
            }
        }
		else
		{
			SFXController.Instance.PlaySFX(SFXController.Instance.SFXMenuCancel, 1f, 1f);
		}
	}

	private void ConfirmUseConsumable()
	{
		// The popup callback has no item argument, so the target is read from the current
		// selection.
		MonsterSummary summary = MenuList.CurrentSelected.GetComponent<MonsterSummary>();
		inventoryItem.Consumable.Use(summary.Monster);
		PlayerController.Instance.Inventory.RemoveItem(inventoryItem.Item, 1);
		MenuList.SetLocked(false);
        // After use, the selector closes just as on cancel, returning to the inventory.
        OnSelectionCancelled();
		SFXController.Instance.PlaySFX(SFXUseItem, 1f, 1f);
	}

	private void CancelUseConsumable()
	{
        MenuList.SetLocked(false);
    }

	private void OnItemHovered(MenuListItem item)
	{
		if (inventoryItem.Food != null)
		{
			MonsterSummary summary = item.GetComponent<MonsterSummary>();
			FoodTooltip.Open(summary.Monster);
		}
    }

    private void OnSelectionCancelled()
	{
		Close();
		// Has the inventory rebuild its list and reselect the item, so the new quantity shows.
		IngameMenuController.Instance.Inventory.QuitConsumableAction();
	}
}
