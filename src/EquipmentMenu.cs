/*
 * Shows one monster's stats and equipment slots and lets the player equip, swap, unequip and
 * preview items. The slot entries in MenuList match equipment slots by index. Selecting a slot
 * locks that list and fills InventoryEquipment with items that fit the slot. Hovering an item
 * there previews stat changes by equipping it for a moment and then putting the old item back.
 * Selecting it swaps it with the equipped item through the player's inventory. The left and right
 * monster keys cycle through the party, Interact unequips the highlighted slot, and cancelling
 * closes the menu and hands control back to the in-game menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentMenu : MonoBehaviour
{

    /// <summary>
    /// The monster last passed to SelectMonster.
    /// </summary>
    public Monster      CurrentMonster { get { return monster;} }

    public BaseStatsView BaseStatsView;

    public tk2dSprite   Monster;
    public tk2dSpriteAnimator MonsterAnimator;
    public tk2dTextMesh Level;

    public MenuList         MenuList;

    public MenuList         InventoryEquipment;
    public ItemTooltip      ItemTooltip;

    public tk2dTiledSprite  InventoryHeader;
    /// <summary>
    /// Added to the inventory list's total size to size its background and header.
    /// </summary>
    public Vector2          InventoryBorderSize;

    public GameObject       UnequipButton;

    public UIOpeningAnim    OpeningAnim;

    // Equipment
    public List<MenuListItem>   InventoryItems;

    public tk2dTextMesh     CurrentAttack;
    public tk2dTextMesh     CurrentMagic;
    public tk2dTextMesh     CurrentDefense;
    public tk2dTextMesh     CurrentHealth;
    public tk2dTextMesh     CurrentMana;
    public tk2dTextMesh     CurrentCritChance;
    public tk2dTextMesh     CurrentCritDmg;
    public tk2dTextMesh     CurrentManaRegen;
    public tk2dTextMesh     CurrentDamageReduction;


    public tk2dTextMesh     PreviewAttack;
    public tk2dTextMesh     PreviewMagic;
    public tk2dTextMesh     PreviewDefense;
    public tk2dTextMesh     PreviewHealth;
    public tk2dTextMesh     PreviewMana;
    public tk2dTextMesh     PreviewCritChance;
    public tk2dTextMesh     PreviewCritDmg;
    public tk2dTextMesh     PreviewManaRegen;
    public tk2dTextMesh     PreviewDamageReduction;

    private Monster         monster;
    /// <summary>
    /// Captured in Awake; OpenInventoryMenu offsets the list sideways from this point.
    /// </summary>
    private Vector3         originalInventoryPos;
    private MonsterVisuals  monsterVisuals;

    /// <summary>
    /// Update ignores input unless this is true.
    /// </summary>
    private bool            isOpen;

    public void Open(Monster monster)
    {
        UIController.Instance.ShadeLayer.Show(gameObject);

        OpeningAnim.Open();

        SelectMonster(monster);
        // Null hides every preview label, so no stale deltas show on opening.
        SelectPreviewIem(null, EquipmentManager.EquipmentSlot.Weapon);
        gameObject.SetActive(true);

        isOpen   = true;
        MenuList.Open(true, 0.03f);
    }

    public void Close()
    {
        UIController.Instance.ShadeLayer.Hide(gameObject);
        OpeningAnim.Close(false);

        ItemTooltip.Close();
        isOpen   = false;
        ItemTooltip.gameObject.SetActive(false);

        // Undoes the monsterVisuals.Init done in SelectMonster.
        monsterVisuals.Disable();
    }

    public void EquipNewItem(InventoryItem equipment, EquipmentManager.EquipmentSlot slot)
    {
        // Equip returns whatever was in the slot, possibly null. One copy of the new item leaves
        // the inventory and the old item goes back in.
        Equipment oldItem           = monster.Equipment.Equip(equipment.Equipment, slot);
        PlayerController.Instance.Inventory.RemoveItem(equipment.Equipment, 1);

        if (oldItem != null)
        {
            PlayerController.Instance.Inventory.AddItem(oldItem, 1);
        }

        // Re-run to refresh the stats and slot entries after the swap.
        SelectMonster(monster);
    }

    private void SelectMonster(Monster monster)
    {
        this.monster                            = monster;

        BaseStatsView.DisplayBaseStats(monster);

        Level.text                              = "Lvl " + monster.Level;

        CurrentAttack.text                      = monster.CurrentStats.attack.ToString();
        CurrentMagic.text                       = monster.CurrentStats.magic.ToString();
        CurrentDefense.text                     = monster.CurrentStats.defense.ToString();
        CurrentHealth.text                      = monster.CurrentStats.health.ToString();
        CurrentMana.text                        = monster.CurrentStats.mana.ToString();
        // Crit values are fractions shown as percent without rounding, so 0.125 shows "12.5%".
        // Damage reduction below is rounded, so 0.237 shows "24%".
        CurrentCritChance.text                  = (monster.CurrentStats.critChance * 100) + "%";
        CurrentCritDmg.text                     = (monster.CurrentStats.critDamage * 100) + "%";
        CurrentManaRegen.text                   = monster.ManaRegeneration.ToString();
        CurrentDamageReduction.text             = Mathf.RoundToInt(monster.GetDamageReduction() * 100).ToString() + "%";

        Monster.spriteId                        = monster.Sprite.spriteId;
        MonsterAnimator.Library                 = monster.Animator.Library;
        MonsterAnimator.Play("idle");
        monsterVisuals.Init(monster);

        // Equipment
        for (int i = 0; i < monster.Equipment.Equipment.Length; i++)
        {
            InventoryItems[i].SetDisplayable(monster.Equipment.Equipment[i]);
        }
    }

    /// <summary>
    /// With an item, reads every stat, equips the item, reads them again, shows the differences and
    /// re-equips the displaced item. The monster's equipment ends unchanged and the inventory is
    /// never touched. With null, hides all preview labels.
    /// </summary>
    public void SelectPreviewIem(Equipment equipment, EquipmentManager.EquipmentSlot slot)
    {
        if (equipment != null)
        {
            int curAtk = monster.CurrentStats.attack;
            int curMag = monster.CurrentStats.magic;
            int curDef = monster.CurrentStats.defense;
            int curHp = monster.CurrentStats.health;
            int curMana = monster.CurrentStats.mana;
            float curCrit = monster.CurrentStats.critChance;
            float curCritDmg = monster.CurrentStats.critDamage;
            int curManaRegen = monster.ManaRegeneration;
            float curDamageReduction = monster.GetDamageReduction();
            // Holds the displaced item; it must be restored at the end or the preview would really
            // equip the item.
            Equipment curEquipment = monster.Equipment.Equip(equipment, slot);
            int newAtk = monster.CurrentStats.attack;
            int newMag = monster.CurrentStats.magic;
            int newDef = monster.CurrentStats.defense;
            int newHp = monster.CurrentStats.health;
            int newMana = monster.CurrentStats.mana;
            float newCrit = monster.CurrentStats.critChance;
            float newCritDmg = monster.CurrentStats.critDamage;
            int newManaRegen = monster.ManaRegeneration;
            float newDamageReduction = monster.GetDamageReduction();

            // The int stats widen to float for PreviewValue.
            PreviewValue(PreviewAttack, curAtk, newAtk, false);
            PreviewValue(PreviewMagic, curMag, newMag, false);
            PreviewValue(PreviewDefense, curDef, newDef, false);
            PreviewValue(PreviewHealth, curHp, newHp, false);
            PreviewValue(PreviewMana, curMana, newMana, false);
            PreviewValue(PreviewCritChance, curCrit, newCrit, true);
            PreviewValue(PreviewCritDmg, curCritDmg, newCritDmg, true);
            PreviewValue(PreviewManaRegen, curManaRegen, newManaRegen, false);
            PreviewValue(PreviewDamageReduction, curDamageReduction, newDamageReduction, true);

            monster.Equipment.Equip(curEquipment, slot);
        }
        else
        {
            PreviewAttack.gameObject.SetActive(false);
            PreviewMagic.gameObject.SetActive(false);
            PreviewDefense.gameObject.SetActive(false);
            PreviewHealth.gameObject.SetActive(false);
            PreviewMana.gameObject.SetActive(false);
            PreviewCritChance.gameObject.SetActive(false);
            PreviewCritDmg.gameObject.SetActive(false);
            PreviewManaRegen.gameObject.SetActive(false);
            PreviewDamageReduction.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the label when the values are equal. A gain shows green with a leading "+". A loss
    /// shows red and carries the minus sign from the negative difference. Percent values are scaled
    /// and rounded, so crit 0.10 to 0.15 shows "+5%"; others show the raw difference, so attack 12
    /// to 9 shows "-3".
    /// </summary>
    private void PreviewValue(tk2dTextMesh text, float oldValue, float newValue, bool percent)
    {
        if (oldValue != newValue)
        {
            text.gameObject.SetActive(true);
            if (newValue > oldValue)
            {
                text.text = "+";
                text.color = new Color(0.2f, 0.45f, 0);
            }
            else
            {
                text.text = string.Empty;
                text.color = new Color(0.5f, 0.18f, 0.08f);
            }
            if (percent)
            {
                text.text += Mathf.RoundToInt((newValue - oldValue) * 100) + "%";
            }
            else
            {
                text.text += (newValue - oldValue).ToString();
            }
        }
        else
        {
            text.gameObject.SetActive(false);
        }
    }

    private void Awake()
    {
        InventoryEquipment.gameObject.SetActive(true);
        ItemTooltip.gameObject.SetActive(true);

        MenuList.OnItemSelected = OnItemSelected;
        MenuList.OnSelectionCancelled = OnSelectionCancelled;
        MenuList.OnItemHovered = OnItemHovered;

        InventoryEquipment.OnItemHovered = OnInventoryItemHovered;
        InventoryEquipment.OnItemSelected = OnInventoryItemSelected;
        InventoryEquipment.OnSelectionCancelled = CloseInventoryMenu;
        

        // Added once here; SelectMonster's Init and Close's Disable reuse it.
        monsterVisuals = Monster.gameObject.AddComponent<MonsterVisuals>();
        originalInventoryPos = InventoryEquipment.transform.localPosition;

    }

    void Start()
    {
        // Each slot item is added once; the menu then hides until Open reactivates it.
        for (int i = 0; i < InventoryItems.Count; i++)
        {
            MenuList.AddMenuItem(InventoryItems[i]);
        }

        gameObject.SetActive(false);
    }

    private void Update()
    {
        // Input only counts when the game state allows in-game menu input and this menu is open.
        if (!GameStateManager.Instance.IsInputAllowed(GameStateManager.GameStates.IngameMenu) || !isOpen)
        {
            return;
        }

        if (InputController.Instance.GetKeyDown(EInputType.LeftMonster))
        {
            SwitchMonster(-1);
        }
        else if (InputController.Instance.GetKeyDown(EInputType.RightMonster))
        {
            SwitchMonster(1);
        }
        else if (InputController.Instance.GetKeyDown(EInputType.Interact))
        {
            // Unequips the highlighted slot only when it holds an item. The slot is cleared with
            // Equip(null), the item goes back to the inventory and the view is refreshed.
            if (MenuList.IsSelecting && MenuList.CurrentSelected.Displayable != null)
            {
                Equipment oldEq     = (Equipment) MenuList.CurrentSelected.Displayable;
                monster.Equipment.Equip(null, GetCurrentSlot());
                if (oldEq != null)
                {
                    PlayerController.Instance.Inventory.AddItem(oldEq, 1);
                }

                SelectMonster(monster);
                UnequipButton.gameObject.SetActive(false);
            }
            
        }
    }

    private void SwitchMonster(int dir)
    {
        // Moves to the previous or next party monster for a dir of -1 or 1. It then clears the
        // preview, unlocks the slots, highlights the first slot and closes the inventory list if
        // it was open.
        SelectMonster(PlayerController.Instance.Monsters.GetNextMonster(monster, dir));
        SelectPreviewIem(null, EquipmentManager.EquipmentSlot.Weapon);
        MenuList.SetLocked(false);
        MenuList.SelectByIndex(0);

        if (InventoryEquipment.IsSelecting)
        {
            CloseInventoryMenu();
        }

        SFXController.Instance.PlaySFX(SFXController.Instance.SFXMonsterTurn);
    }

    private void OnItemSelected(MenuListItem item)
    {
        MenuList.SetLocked(true);
        OpenInventoryMenu();
    }

    private void OnInventoryItemSelected(MenuListItem item)
    {
        EquipNewItem((InventoryItem)item.Displayable, GetCurrentSlot());
        CloseInventoryMenu();
    }

    private EquipmentManager.EquipmentSlot GetCurrentSlot()
    {
        // Relies on the MenuList order matching the slot enum order.
        return (EquipmentManager.EquipmentSlot)MenuList.CurrentIndex;
    }

    /// <summary>
    /// Rebuilds the list from the inventory each time. The weapon slot lists only weapons, always
    /// enabled. Other slots list all non-weapons, disabled where HasAccessoryTypeEquipped reports a
    /// match for that slot.
    /// </summary>
    private void OpenInventoryMenu()
    {
        InventoryEquipment.Clear();
        InventoryManager manager    = PlayerController.Instance.Inventory;
        for (int i = 0; i < manager.Equipment.Count; i++)
        {
            InventoryItem item      = manager.Equipment[i];
            if (GetCurrentSlot() == EquipmentManager.EquipmentSlot.Weapon)
            {
                if (item.Equipment.Type == Equipment.EquipmentType.Weapon)
                {
                    MenuListItem invItem    = InventoryEquipment.AddDisplayable(item);
                    invItem.SetDisabled(false);
                }
            }
            else
            {
                if (item.Equipment.Type != Equipment.EquipmentType.Weapon)
                {                   
                    MenuListItem invItem        = InventoryEquipment.AddDisplayable(item);
                    invItem.SetDisabled(monster.Equipment.HasAccessoryTypeEquipped(GetCurrentSlot(), item.Equipment));
                }
            }
        }

        

        // With no matching items nothing is selected, so no entry gets highlighted.
        if (InventoryEquipment.DisplayableItemCount > 0)
        {
            InventoryEquipment.SetSelecting(true, 0.1f);
            InventoryEquipment.SelectByIndex(0);
        }
        else
        {
            InventoryEquipment.SelectNothing();
        }

        tk2dSlicedSprite background = InventoryEquipment.GetComponent<tk2dSlicedSprite>();
        // The background is the content plus the border, and the header is 6 narrower. For
        // example, a total x of 100 and a border x of 12 give 112 and 106.
        background.dimensions       = InventoryEquipment.TotalSize + InventoryBorderSize;
        InventoryHeader.dimensions  = new Vector2(InventoryEquipment.TotalSize.x + InventoryBorderSize.x - 6, InventoryHeader.dimensions.y);

        // Shifts right by half a shrunk item width for each active entry after the first. Three
        // entries 20 wide shift it 20 to the right.
        InventoryEquipment.SetPosition(originalInventoryPos + Vector3.right * (InventoryEquipment.ActiveListCount - 1) * InventoryEquipment.MenuListItemPrefab.ShrinkedItemSize.x / 2);

        InventoryEquipment.Open(true);
    }


    private void CloseInventoryMenu()
    {
        // Returns control to the slot list and clears any preview left from hovering.
        InventoryEquipment.Close(true, false);
        MenuList.SetLocked(false);
        SelectPreviewIem(null, EquipmentManager.EquipmentSlot.Weapon);

        // update item tooltip to reflect hovering of 'normal' equipment slots
        ItemTooltip.Open((BaseItem)MenuList.CurrentSelected.Displayable);
    }

    /// <summary>
    /// After closing, ReturnFromSubmenu unlocks the summary list or the base menu list.
    /// </summary>
    private void OnSelectionCancelled()
    {
        Close();
        UIController.Instance.IngameMenu.ReturnFromSubmenu();
        MenuList.SetSelecting(false, 0);
    }

    private void OnItemHovered(MenuListItem item)
    {
        ItemTooltip.Open((BaseItem)item.Displayable);
        // The unequip hint shows only over a filled slot.
        UnequipButton.gameObject.SetActive(item.Displayable != null);
    }

    private void OnInventoryItemHovered(MenuListItem item)
    {
        // Hovering an empty entry clears the preview and the tooltip.
        if (item.Displayable != null)
        {
            Equipment equipment     = ((InventoryItem)item.Displayable).Equipment;
            SelectPreviewIem(equipment, GetCurrentSlot());
            ItemTooltip.Open(equipment);          
        }
        else
        {
            SelectPreviewIem(null, GetCurrentSlot());
            ItemTooltip.Open(null);
        }
    }

}
