/*
 * Lists the player's combat consumables during combat, shows an item tooltip on hover and hands
 * the chosen item's effect action to the combat controller. Open refills the list, rewires its
 * three callbacks and sizes the frame to fit. Cancelling tells the controller first and then
 * closes the menu.
 */
using UnityEngine;

public class CombatItemMenu : MonoBehaviour {

    public tk2dTiledSprite Header;
    public tk2dSlicedSprite Background;
    public MenuList MenuList;

    public Vector2 BorderSize;

    public bool IsOpen { get; protected set; }

    void Start() {
        this.gameObject.SetActive(false);
    }

    public void Open() {
        IsOpen = true;
        MenuList.Clear();
        foreach (var item in PlayerController.Instance.Inventory.CombatConsumables) {
            MenuList.AddDisplayable(item);
        }
        MenuList.Open();

        MenuList.OnItemHovered = OnItemHovered;
        MenuList.OnSelectionCancelled = OnSelectionCancelled;
        MenuList.OnItemSelected = OnItemSelected;

        // Sized after the items are added so TotalSize covers them; the header is kept 6 units
        // narrower than the background.
        Background.dimensions = MenuList.TotalSize + BorderSize;
        Header.dimensions = new Vector2(Background.dimensions.x - 6f, Header.dimensions.y);
    }

    public void Close() {
        IsOpen = false;
        MenuList.Close();
        CombatUIController.Instance.ItemTooltip.Close();
    }

    protected void OnSelectionCancelled() {
        CombatController.Instance.CancelItemSelection();
        Close();
    }

    protected void OnItemHovered(MenuListItem item) {
        CombatUIController.Instance.ItemTooltip.Open(((InventoryItem)item.Displayable).Item);
    }

    protected void OnItemSelected(MenuListItem item) {
        var inventoryItem = (InventoryItem)item.Displayable;
        // Locks the list once an item is picked; nothing in this class unlocks it.
        MenuList.SetLocked(true);
        CombatController.Instance.SelectAction(inventoryItem.CombatConsumable.EffectAction.GetComponent<BaseAction>());
    }
}
