/*
 * Equipment upgrade screen. UpdateMenuList lists the upgradable pieces worn by the player's active
 * and inactive monsters, then upgradable pieces in the inventory. It disables any whose material
 * requirements the inventory can't meet. Hovering shows tooltips for the current and upgraded item
 * and lists the materials with held counts. Selecting locks the list and asks for confirmation
 * through MultiChoicePopup. On Ok the upgrade goes through the owning monster's equipment or by
 * swapping inventory items, the materials are removed, and the list and hover view are rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeMenu : MonoBehaviour
{
   public MenuList ItemList;
   public MenuList MaterialList;
   public ItemTooltip ItemTooltip;
   public ItemTooltip UpgradeTooltip;
   public tk2dSlicedSprite Background;
   public tk2dTiledSprite Header;
   public tk2dSlicedSprite MaterialBackground;
   public tk2dTiledSprite MaterialHeader;
   public List<tk2dSprite> Arrows;
   public GameObject ArrowContainer;

	// MonoBehaviour
	void Start()
   {
      gameObject.SetActive(false);
      ItemList.OnItemHovered = OnItemHovered;
      // Cancelling out of the item list closes the whole menu.
      ItemList.OnSelectionCancelled = Close;
      ItemList.OnItemSelected = OnItemSelected;
	}

   public void Open()
   {
      UpdateMenuList();
      ItemList.Open();
      // Only the material list's opening animation runs here; OnItemHovered fills its contents.
      MaterialList.OpeningAnim.Open();
      gameObject.SetActive(true);
      GameStateManager.Instance.StartCinematic(this);

      foreach (tk2dSprite arrow in Arrows)
      {
         arrow.GetComponent<PositionTween>().enabled = true;
      }
   }


   private void UpdateMenuList()
   {
      ItemList.Clear();
      foreach (Monster monster in PlayerController.Instance.Monsters.Active)
      {
         DisplayMonsterEquipment(monster);
      }

      foreach (Monster monster in PlayerController.Instance.Monsters.Inactive)
      {
         DisplayMonsterEquipment(monster);
      }

      // Inventory
      foreach (InventoryItem item in PlayerController.Instance.Inventory.Equipment)
      {
         // Inventory entries have no owner, so their portrait is hidden and their info text shown;
         // worn pieces in DisplayEquipment get the reverse.
         if (item.Equipment.UpgradesTo != null)
         {
            MenuListItem menuItem = ItemList.AddDisplayable(item);
            menuItem.GetComponent<UpgradeMenuItem>().SetOwner(null);
            menuItem.InfoText.gameObject.SetActive(true);
            UpdateMenuItemAvailability(item.Equipment, menuItem);
         }
      }

      Background.dimensions = new Vector2(ItemList.TotalSize.x + 10, Background.dimensions.y);
      Header.dimensions = new Vector2(Background.dimensions.x - 6, Header.dimensions.y);
   }

   /// <summary>
   /// Disables the entry as soon as one required material is short; e.g. needing 3 of a material
   /// with 2 held disables it. An empty UpgradeMaterials list leaves it enabled.
   /// </summary>
   protected void UpdateMenuItemAvailability(Equipment equipment, MenuListItem menuItem)
   {
      foreach (ItemQuantity materialRequirement in equipment.UpgradeMaterials)
      {
         // Check availability of all items
         if (PlayerController.Instance.Inventory.GetItemQuantity(materialRequirement.Item.GetComponent<BaseItem>()) < materialRequirement.Quantity)
         {
            menuItem.SetDisabled(true);
            return;
         }
      }

      menuItem.SetDisabled(false);
   }
   
   public void Close()
   {
      ItemList.Close();
      GameStateManager.Instance.EndCinematic(this);
      ItemTooltip.Close();
      UpgradeTooltip.Close();
      MaterialList.OpeningAnim.Close(false);
   }

   protected void DisplayMonsterEquipment(Monster monster)
   {
      // Only the weapon and the three accessory slots are listed; an empty or non-upgradable slot
      // adds nothing.
      DisplayEquipment(monster, monster.Equipment.GetEquipment(EquipmentManager.EquipmentSlot.Weapon));
      DisplayEquipment(monster, monster.Equipment.GetEquipment(EquipmentManager.EquipmentSlot.Accessorie1));
      DisplayEquipment(monster, monster.Equipment.GetEquipment(EquipmentManager.EquipmentSlot.Accessorie2));
      DisplayEquipment(monster, monster.Equipment.GetEquipment(EquipmentManager.EquipmentSlot.Accessorie3));
   }

   protected void DisplayEquipment(Monster monster, Equipment equipment)
   {
      if (equipment != null && equipment.UpgradesTo != null)
      {
         MenuListItem menuItem = ItemList.AddDisplayable(equipment);
         menuItem.GetComponent<UpgradeMenuItem>().SetOwner(monster);
         menuItem.InfoText.gameObject.SetActive(false);
         UpdateMenuItemAvailability(equipment, menuItem);
      }
   }

   protected void OnItemSelected(MenuListItem menuItem)
   {
      // Stays locked until the popup answers; ConfirmedUpgradePopup unlocks it for either choice.
      ItemList.SetLocked(true);

      MultiChoicePopup.Instance.Open(true, ConfirmedUpgradePopup, "Upgrade?", new string[] { "Ok", "Cancel" });
   }

   protected void ConfirmedUpgradePopup(int index)
   {
      ItemList.SetLocked(false);
      // Index 0 is the first button, Ok; any other index only unlocks the list.
      if (index == 0)
      {
         // The callback gets only the button index, so the list's current selection is taken as
         // the item to upgrade.
         MenuListItem hoveredItem = ItemList.CurrentSelected;
         Equipment owned = null;
         InventoryItem inventoryItem = null;
         
         // An Equipment entry is worn by the monster stored on its UpgradeMenuItem. Otherwise it
         // is an inventory entry, and one copy is swapped for the UpgradesTo item.
         if ((owned = hoveredItem.Displayable as Equipment) != null)
         {
            Monster monster = hoveredItem.GetComponent<UpgradeMenuItem>().Monster;
            monster.Equipment.UpgradeEquipment(owned);
         }
         else
         {
            inventoryItem = hoveredItem.Displayable as InventoryItem;
            owned = inventoryItem.Equipment;
            PlayerController.Instance.Inventory.RemoveItem(inventoryItem.Item, 1); 
            PlayerController.Instance.Inventory.AddItem(inventoryItem.Equipment.UpgradesTo.GetComponent<Equipment>(), 1); 
         }
      
         // Materials are charged by the requirement list of owned, the item that was selected.
         foreach (ItemQuantity materialRequirement in owned.UpgradeMaterials)
         {
            PlayerController.Instance.Inventory.RemoveItem(materialRequirement.Item.GetComponent<BaseItem>(), materialRequirement.Quantity); 
         }

         // Rebuild, reposition and revalidate before hovering again, so the hover view reads the
         // list after the upgrade; CurrentSelected may then be null.
         UpdateMenuList();
         ItemList.UpdateItemPositions();
         ItemList.ValidateCurrentSelected();

         OnItemHovered(ItemList.CurrentSelected);
      }
   }

   protected void OnItemHovered(MenuListItem menuItem)
   {
      // Nothing is left to select once the last upgradable item is upgraded.
      if (menuItem == null)
      {
         ItemTooltip.Close();
         UpgradeTooltip.Close();
         MaterialList.Clear();
         MaterialList.OpeningAnim.Close(false);
         return;
      }

      // Inventory entries wrap the equipment, and worn ones are the Equipment itself; either way
      // it ends up in item.
      InventoryItem inventoryItem = menuItem.Displayable as InventoryItem;
      Equipment item = menuItem.Displayable as Equipment;

      if (inventoryItem != null)
      {
         item = inventoryItem.Equipment;
      }

      if (item != null)
      {
         ItemTooltip.Open(item);
         // The Equipment component on UpgradesTo is the upgraded item, shown beside the current
         // one.
         UpgradeTooltip.Open(item.UpgradesTo.GetComponent<Equipment>());

         // Move the arrow based on if a description/stats exist
         if (ItemTooltip.DescriptionWeapon.text != string.Empty)
         {
            ArrowContainer.transform.localPosition = Utils.VectorChangeY(ArrowContainer.transform.localPosition, 24);
         }
         else
         {
            ArrowContainer.transform.localPosition = Utils.VectorChangeY(ArrowContainer.transform.localPosition, 30);
         }
      }

      MaterialList.Clear();
      foreach (ItemQuantity itemQuantity in item.UpgradeMaterials)
      {
         MenuListItem listItem = MaterialList.AddDisplayable(itemQuantity.Item.GetComponent<BaseItem>());
         listItem.InfoText.gameObject.SetActive(true);

         int quantity = PlayerController.Instance.Inventory.GetItemQuantity(itemQuantity.Item.GetComponent<BaseItem>());
         // Text reads required/held; e.g. needing 3 with 2 held shows 3/2, with the held count in
         // red.
         if (quantity >= itemQuantity.Quantity)
         {
            listItem.InfoText.text = itemQuantity.Quantity + "/" + quantity;
         }
         else 
         {
            listItem.InfoText.text = itemQuantity.Quantity + "/" + GameDefines.FormatTextAsRed(quantity.ToString());
         }
      }

      Utils.AdjustSizeToMenu(MaterialList, MaterialBackground, MaterialHeader);
      MaterialList.UpdateItemPositions();
   }
}
