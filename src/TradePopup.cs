/*
 * Quantity picker for one trade. Open sets the item, the direction and the maximum. While its own
 * MenuList is selecting, Update blinks the arrows and steps Quantity with left and right, wrapping
 * between 1 and the maximum. Confirm moves gold by GetItemPrice and inventory by Quantity.
 * Confirm, the cancel item or cancelling the list all end in Close, which tells TradeMenu to
 * refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradePopup : MonoBehaviour
{
   public MenuList MenuList;
   public MenuListItem ConfirmItem;
   public MenuListItem CancelItem;
   public tk2dTextMesh QuantityText;
   public tk2dTextMesh TotalPrice;
   public tk2dSprite Icon;
   public tk2dTextMesh ItemName;
   public List<tk2dSprite> Arrows;

   protected int maxQuantity;

   protected BaseItem Item;
   protected int Quantity;
   protected bool Sell;
   protected float dTimeAcc;

	// MonoBehaviour
	void Start()
   {
      gameObject.SetActive(false);
      // Handlers are assigned, not added, so they replace any earlier ones on this list.
      MenuList.OnItemSelected = OnItemSelected;
      MenuList.OnSelectionCancelled = OnSelectionCancelled;

      MenuList.AddMenuItem(ConfirmItem);
      MenuList.AddMenuItem(CancelItem);
	}

   void Update()
   {
      if (!MenuList.IsSelecting)
      {
         return;
      }
      
      dTimeAcc += Time.deltaTime;
      foreach (tk2dSprite arrow in Arrows)
      {
         // Toggles every quarter second: gray on even quarters, darker on odd ones.
         arrow.color = ((int)(dTimeAcc * 4) % 2 == 0) ? Color.gray : new Color(0.35f, 0.35f, 0.35f);
      }

      if (InputController.Instance.GetKeyDownContinuous(EInputType.Left))
      {
         Quantity--;
         // Stepping below 1 wraps to the maximum; e.g. with a maximum of 5, 1 goes to 5.
         if (Quantity == 0)
         {
            Quantity = maxQuantity;
         }
         SetQuantity();
         SFXController.Instance.PlaySFX(SFXController.Instance.SFXMenuNavigate);
      }
      else if (InputController.Instance.GetKeyDownContinuous(EInputType.Right))
      {
         Quantity++;
         // Stepping past the maximum wraps to 1; e.g. 5 goes to 1.
         if (Quantity > maxQuantity)
         {
            Quantity = 1;
         }
         SetQuantity();
         SFXController.Instance.PlaySFX(SFXController.Instance.SFXMenuNavigate);
      }
   }

   public void Open(BaseItem item, bool sell, int maxQuantity)
   {
      this.maxQuantity = maxQuantity;
      Item = item;
      Sell = sell;

      MenuList.Open();

      // Each opening starts at quantity 1, after maxQuantity is set above.
      Quantity = 1;
      SetQuantity();

      ConfirmItem.Text.text = sell ? "Sell" : "Buy";
      Icon.SetSprite(item.GetIcon());
      ItemName.text = item.GetName();
   }

   public void Close()
   {
      MenuList.Close();
      // Notifies the trade menu through UIController so it unlocks and rebuilds its list.
      UIController.Instance.TradeMenu.TradePopupClosed();
   }

   private void SetQuantity()
   {
      QuantityText.text = "x " + Quantity;
      TotalPrice.text = "= " + GetItemPrice() + GameDefines.FormatTextAsGold("G");
   }

   private int GetItemPrice()
   {
      float sellMultiplier = (Sell) ? 0.5f : 1f;
      // Sell total is rounded down from half price times quantity, as the trade list rounds its
      // half price, e.g. price 15 x 3 selling gives 22.5, rounded down to 22.
      return Mathf.FloorToInt(sellMultiplier * Item.Price * Quantity);
   }

   // functions ------
   private void OnItemSelected(MenuListItem menuItem)
   {
      if (menuItem == ConfirmItem)
      {
         if (Sell)
         {
            // GetItemPrice is already the total for Quantity, so gold changes once for the whole
            // trade.
            PlayerController.Instance.Gold += GetItemPrice();
            PlayerController.Instance.Inventory.RemoveItem(Item, Quantity);
         }
         else
         {
            PlayerController.Instance.Gold -= GetItemPrice();
            PlayerController.Instance.Inventory.AddItem(Item, Quantity);
         }

         SFXController.Instance.PlaySFX(SFXController.Instance.SFXBuySell, 0.7f);
      }
      else
      {
         SFXController.Instance.PlaySFX(SFXController.Instance.SFXMenuCancel);
      }
      
      Close();
   }

   private void OnSelectionCancelled()
   {
      SFXController.Instance.PlaySFX(SFXController.Instance.SFXMenuCancel);
      Close();
   }
}
