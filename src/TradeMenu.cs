/*
 * Buy and sell screen, opened with a trader object and a direction. Selling fills MenuList from
 * the player's four inventory categories. Buying fills it from the trader's TradeInventory
 * components whose rank requirement the player meets. A chosen item goes to TradePopup with a
 * quantity cap while the list is locked. When the popup closes it calls TradePopupClosed, which
 * unlocks the list and rebuilds it and the gold display; Open starts and Close ends a
 * GameStateManager cinematic for this menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class TradeMenu : MonoBehaviour
{
   public MenuList MenuList;
   public TradePopup TradePopup;
   public ItemTooltip ItemTooltip;
   public tk2dTiledSprite Header;
   public tk2dTextMesh Title;
   public tk2dTextMesh Gold;
   public tk2dSlicedSprite Background;

   protected bool sell;
   protected GameObject trader;

	// MonoBehaviour
	void Start()
   {
      gameObject.SetActive(false);
      MenuList.OnItemHovered += OnItemHovered;
      MenuList.OnItemSelected += OnItemSelected;
      MenuList.OnSelectionCancelled += OnSelectionCancelled;
   }


   /// <summary>
   /// Activates the popup object so that its Start can run, which wires its own list and then
   /// deactivates it again.
   /// </summary>
   void Awake()
	{
      TradePopup.gameObject.SetActive(true);
	}

   public void Open(GameObject trader, bool sell)
   {
      this.sell = sell;
      this.trader = trader;

      Title.text = sell ? "Sell" : "Buy";

      UpdateMenuList();

      UpdateGold();
      MenuList.Open(true);

      gameObject.SetActive(true);
      GameStateManager.Instance.StartCinematic(this);
   }

   private void UpdateMenuList()
   {
      MenuList.Clear();
      if (sell)
      {
         FillSellItems(PlayerController.Instance.Inventory.Equipment);
         FillSellItems(PlayerController.Instance.Inventory.Consumables);
         FillSellItems(PlayerController.Instance.Inventory.CombatConsumables);
         FillSellItems(PlayerController.Instance.Inventory.CraftMaterials);
      }
      else
      {
         TradeInventory[] tradeInventories = trader.GetComponents<TradeInventory>();

         // Components are visited from last to first, and each whose RequiredRank is at most the
         // player's keeper rank adds all its items.
         for (int i = tradeInventories.Length - 1; i >= 0 ; --i)
         {
            if (tradeInventories[i].RequiredRank <= PlayerController.Instance.Rank.GetKeeperRank())
            {
               foreach (GameObject tradeItem in tradeInventories[i].TradeItems)
               {
                  BaseItem item = tradeItem.GetComponent<BaseItem>();
                  MenuListItem menuItem = MenuList.AddDisplayable(item);
                  // Only a price above the player's gold disables an item; a price equal to the
                  // gold stays selectable.
                  menuItem.SetDisabled(item.Price > PlayerController.Instance.Gold);
               }
            }
         }
      }

      // The background follows the list's width plus 10, and the header is 6 narrower than the
      // background.
      Background.dimensions = new Vector2(MenuList.TotalSize.x + 10, Background.dimensions.y);
      Header.dimensions = new Vector2(Background.dimensions.x - 6, Header.dimensions.y);
   }

   private void FillSellItems(List<InventoryItem> itemList)
   {
      foreach (InventoryItem item in itemList)
      {
         MenuListItem menuItem = MenuList.AddDisplayable(item);
         menuItem.SetDisabled(false);
         // Shows the stack size and half the unit price, divided as integers; e.g. price 15 shows
         // 7.
         menuItem.InfoText.text = "x" + item.Quantity + " - " + (item.Item.Price / 2) + GameDefines.FormatTextAsGold("G");
      }
   }

   public void Close()
   {
      MenuList.Close();
      GameStateManager.Instance.EndCinematic(this);
      ItemTooltip.Close();
   }

   /// <summary>
   /// Called from TradePopup.Close. The list is rebuilt so bought or sold quantities show, before
   /// the selection is validated against it.
   /// </summary>
   public void TradePopupClosed()
   {
      MenuList.SetLocked(false);
      UpdateMenuList();
      MenuList.ValidateCurrentSelected();
      UpdateGold();
   }

   // functions ====================
   protected void OnItemSelected(MenuListItem menuItem)
   {
      // Keeps the list from taking input while the popup is open; TradePopupClosed unlocks it.
      MenuList.SetLocked(true);
      if (sell)
      {
         InventoryItem item = menuItem.Displayable as InventoryItem;
         TradePopup.Open(item.Item, sell, item.Quantity);
      }
      else
      {
         BaseItem item = menuItem.Displayable as BaseItem;
         // The buy cap is how many the player can afford, at most 99; e.g. 250 gold at price 30
         // gives 8.
         TradePopup.Open(item, sell, Mathf.Min(99, PlayerController.Instance.Gold / item.Price ));
      }
      
   }

   protected void OnItemHovered(MenuListItem menuItem)
   {
      // Buy entries are BaseItem components, and sell entries wrap one in an InventoryItem, so the
      // second cast unwraps it.
      BaseItem item = menuItem.Displayable as BaseItem;
      if (item == null)
      {
         item = (menuItem.Displayable as InventoryItem).Item;
      }
      ItemTooltip.Open(item);
   }

   protected void OnSelectionCancelled()
   {
      Close();
   }

   protected void UpdateGold()
   {
      Gold.text = PlayerController.Instance.Gold + GameDefines.FormatTextAsGold("G");
   }
}
