/*
 * Runs the one modal popup, reached through UIController. It shows plain messages, yes/no
 * requests, received-item notices, reward lists and an egg-hatching sequence. Each Show method
 * sets the text, picks which menu is visible, lays out the boxes, stores callbacks and calls Open,
 * which shades the screen and starts a cinematic game state. Input then comes through MenuList
 * (confirm/cancel buttons), through ItemMenuList (rewards), or through Update's keys when no menu
 * is active. Every path ends in Close, which clears all callbacks, so handlers copy the callback
 * before Close and call it afterwards. The sizes and positions captured in Awake are the baseline
 * for every layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupController : MonoBehaviour
{
    public delegate void PopupDelegate();

    public enum States
    {
        Closed,
        Opening,
        Open
    }

    public tk2dTextMesh Header;
    public tk2dTextMesh Description;
    public tk2dTextMesh ItemRarity;
    public tk2dSlicedSprite OuterBox;
    public tk2dSlicedSprite InnerBox;
    public tk2dTiledSprite HeaderBox;
    public ItemTooltip ItemTooltip;
    public MenuList MenuList;
    public MenuListItem ConfirmButton;
    public MenuListItem CancelButton;
    public tk2dSprite Egg;
    public tk2dSprite Monster;
    public tk2dSpriteAnimator MonsterAnimator;
    /// <summary>
    /// Inner box size for the egg layout; the outer box and the header and button positions move by
    /// the difference from the original inner size.
    /// </summary>
    public Vector2 HatchRequestBoxSize;
    /// <summary>
    /// Only its y is used, as the base inner height that the reward list's height is added to.
    /// </summary>
    public Vector2 MinBoxSize;
    public GameObject EggBreaksParticleEffect;
    public MenuList ItemMenuList;
    protected UIOpeningAnim openingAnim;
    protected PopupDelegate confirmDelegate;
    protected PopupDelegate declineDelegate;
    /// <summary>
    /// This field and the four below are captured once in Awake, before any Show call changes them,
    /// and every layout is computed from them.
    /// </summary>
    protected Vector2 originalInnerBoxSize;
    protected Vector2 originalOuterBoxSize;
    protected Vector3 originalHeaderPosition;
    protected Vector3 originalMenuRootPosition;
    protected Vector3 originalItemMenuPosition;
    protected bool isHatching;
    /// <summary>
    /// Holds the caller's confirm callback during a hatch. While it is non-null, pressing Confirm
    /// does not close the popup. FinishHatching moves it into confirmDelegate.
    /// </summary>
    protected PopupDelegate completeHatchingDelegate;
    /// <summary>
    /// How many dots UpdateHatchingText shows next; it runs 1 to 3.
    /// </summary>
    protected int hatchingDotsCount;
    protected Monster hatchMonster;
    /// <summary>
    /// Index of the next egg clone, which sets that clone's depth and starting scale.
    /// </summary>
    protected int cloneCount;
    /// <summary>
    /// When true, Update ignores the confirm/cancel keys, so input must go through a menu.
    /// </summary>
    protected bool isMenuActive;
    protected MenuListItem ItemMenuConfirmButton;
    /// <summary>
    /// In Awake the Opening state is given a 0.2 s timeout that moves it to Open.
    /// </summary>
    protected StateMachine<States> state;
    protected BaseItem displayedItem;
    protected Vector3 ItemRarityOriginPos;

    public static PopupController Instance
    {
        get
        {
            return UIController.Instance.PopupController;
        }
    }

    /// <summary>
    /// Shows no buttons. HideMenu clears isMenuActive before the layout call, so Description sits
    /// at y 0. Either the confirm or the cancel key in Update dismisses the popup and runs
    /// confirmDelegate.
    /// </summary>
    public void ShowMessage(string headline, string message, PopupDelegate confirmDelegate = null)
    {
        Header.text = headline;
        Description.text = message;
        ItemRarity.text = string.Empty;
        HideMenu();
        HideItemMenu();
        SetIsUsingEggPicture(false);
        this.confirmDelegate = confirmDelegate;
        Open();
    }

    public void ShowHatchRequest(string headline, string message, PopupDelegate confirmDelegate, PopupDelegate declineDelegate, Monster monster)
    {
        Header.text = headline;
        Description.text = message;
        // Confirm starts the hatching animation instead of closing. The caller's callback is kept
        // for the "Hatched" message that follows.
        this.confirmDelegate = OnConfirmHatching;
        this.declineDelegate = declineDelegate;
        this.completeHatchingDelegate = confirmDelegate;
        ItemRarity.text = string.Empty;
        // Runs before SetIsUsingEggPicture, which reads isMenuActive.
        UpdateMenu(true);
        HideItemMenu();
        SetIsUsingEggPicture(true);
        Monster.spriteId = monster.GetComponent<tk2dClippedSprite>().spriteId;
        MonsterAnimator.Library = monster.GetComponent<tk2dSpriteAnimator>().Library;
        MonsterAnimator.Play("idle");
        Vector3 monsterPosition = Egg.transform.localPosition;
        // Lifts the monster above the egg by half their height difference, rounded. For example, a
        // 48-tall monster over a 32-tall egg ends up 8 units higher.
        monsterPosition.y = Mathf.Round(monsterPosition.y + (Monster.GetUntrimmedBounds().size.y - Egg.GetUntrimmedBounds().size.y) / 2f);
        Monster.transform.localPosition = monsterPosition;
        hatchMonster = monster;
        Open();
    }

    public void ShowRequest(string headline, string message, PopupDelegate confirmDelegate, PopupDelegate declineDelegate = null)
    {
        Header.text = headline;
        Description.text = message;
        this.confirmDelegate = confirmDelegate;
        this.declineDelegate = declineDelegate;
        ItemRarity.text = string.Empty;
        // Sets isMenuActive before the layout call, so Description goes to y 10 above the buttons.
        // Cancel runs declineDelegate, which may be null.
        UpdateMenu(true);
        HideItemMenu();
        SetIsUsingEggPicture(false);
        Open();
    }

    public void ShowReceiveItem(BaseItem item, int quantity, bool isChest, PopupDelegate confirmDelegate = null)
    {
        string msg = string.Empty;
        Header.text = "Treasure";
        msg = "Obtained ";
        // A quantity of 3 gives "Obtained 3x " and then the highlighted name; a quantity of 1
        // leaves out the count.
        if (quantity > 1)
        {
            msg += quantity + "x ";
        }
        msg += GameDefines.ColorCodeTextHighlight + item.GetName();
        this.confirmDelegate = confirmDelegate;
        Description.text = msg;
        // Once the opening animation finishes, OnOpeningFinished opens the tooltip for this item.
        displayedItem = item;
        ItemRarity.text = string.Empty;
        HideMenu();
        HideItemMenu();
        SetIsUsingEggPicture(false);
        Open();
    }

    public void ShowRewards(List<InventoryItem> commonItems, List<InventoryItem> rareItems, int gold, PopupDelegate confirmDelegate, bool showRarities = true)
    {
        Header.text = "Reward";
        string itemsText = string.Empty;
        ItemMenuList.Clear();
        if (gold > 0)
        {
            MenuListItem ml = ItemMenuList.AddTextItem(gold + GameDefines.FormatTextAsGold("G"));
            ml.SetTextAnchor(TextAnchor.MiddleCenter);
            // ItemRarity is set from its Awake position on both branches, so the 9-unit lift for a
            // missing gold row never adds up over repeated calls.
            ItemRarity.transform.localPosition = ItemRarityOriginPos;
        }
        else
        {
            ItemRarity.transform.localPosition = ItemRarityOriginPos + Vector3.up * 9;
        }
        if (rareItems != null)
        {
            // Lists are added last to first. Each row adds one rarity line to itemsText, so the
            // label count always equals the item row count, rare rows before common ones.
            for (int i = rareItems.Count - 1; i >= 0; i--)
            {
                MenuListItem ml = ItemMenuList.AddDisplayable(rareItems[i]);
                ml.SetTextAnchor(TextAnchor.MiddleLeft);
                itemsText = Utils.AddNewLine(itemsText, GameDefines.FormatTextAsInfo("rare"));
            }
        }
        for (int i = commonItems.Count - 1; i >= 0; i--)
        {
            MenuListItem ml = ItemMenuList.AddDisplayable(commonItems[i]);
            ml.SetTextAnchor(TextAnchor.MiddleLeft);
            itemsText = Utils.AddNewLine(itemsText, GameDefines.FormatTextAsGray("common"));
        }
        ItemMenuConfirmButton = ItemMenuList.AddTextItem("Continue");
        ItemMenuConfirmButton.SetTextAnchor(TextAnchor.MiddleCenter);
        // A null argument keeps whatever confirmDelegate is already set; after a Close that is
        // null.
        if (confirmDelegate != null)
        {
            this.confirmDelegate = confirmDelegate;
        }
        HideMenu();
        ItemMenuList.Open();
        ItemMenuList.SelectByIndex(ItemMenuList.DisplayableItemCount - 1, false);
        SetIsUsingEggPicture(false);
        isMenuActive = true;
        Description.text = string.Empty;
        ItemRarity.text = itemsText;
        ItemRarity.gameObject.SetActive(showRarities);
        // SetIsUsingEggPicture(false) has just reset the boxes to the baseline, and this overrides
        // the height only. For example, original inner height 100, MinBoxSize.y 40 and list height
        // 90 give inner height 130. The outer box keeps its original margin and the header rises
        // (130 - 100) / 2 = 15.
        Vector2 margin = originalOuterBoxSize - originalInnerBoxSize;
        InnerBox.dimensions = new Vector2(InnerBox.dimensions.x, MinBoxSize.y + ItemMenuList.CurrentSize.y);
        OuterBox.dimensions = InnerBox.dimensions + margin;
        HeaderBox.transform.localPosition = Utils.VectorChangeY(originalHeaderPosition, originalHeaderPosition.y + (InnerBox.dimensions.y - originalInnerBoxSize.y) / 2);
        // Moves the list down by half the height difference between TotalSize and CurrentSize; 120
        // against 90 moves it 15 units down.
        Vector3 updatedItemMenuPosition = originalItemMenuPosition + Vector3.down * ((ItemMenuList.TotalSize - ItemMenuList.CurrentSize).y / 2);
        if (!showRarities)
        {
            updatedItemMenuPosition.x = 0f;
        }
        ItemMenuList.transform.localPosition = updatedItemMenuPosition;
        Open();
    }

    /// <summary>
    /// Only the Continue row closes the popup; choosing an item row does nothing. The callback is
    /// copied first because Close nulls it.
    /// </summary>
    protected void OnItemMenuListSelected(MenuListItem item)
    {
        if (item == ItemMenuConfirmButton)
        {
            SFXController.Instance.PlaySFX(SFXController.Instance.SFXMenuConfirm);
            PopupDelegate confirmDelegate = this.confirmDelegate;
            Close();
            if (confirmDelegate != null)
            {
                confirmDelegate();
            }
        }
    }

    /// <summary>
    /// Item rows open the tooltip; the gold and Continue rows are not InventoryItems, so they close
    /// it.
    /// </summary>
    protected void OnItemMenuListHovered(MenuListItem item)
    {
        InventoryItem inventoryItem = item.Displayable as InventoryItem;
        if (inventoryItem != null)
        {
            ItemTooltip.Open(inventoryItem.Item);
        }
        else
        {
            ItemTooltip.Close();
        }
    }

    /// <summary>
    /// Enters Opening; after 0.2 s OnOpeningFinished switches to Open. Update accepts keys in both
    /// states. StartCinematic(this) is matched by EndCinematic(this) in Close.
    /// </summary>
    protected void Open()
    {
        state.SetState(States.Opening);
        UIController.Instance.ShadeLayer.Show(gameObject);
        gameObject.SetActive(true);
        openingAnim.Open();
        GameController.Instance.GameState.StartCinematic(this);
    }

    /// <summary>
    /// Clears every callback and the hatch monster, so any handler that needs one must copy it
    /// before calling this.
    /// </summary>
    protected void Close()
    {
        state.SetState(States.Closed);
        confirmDelegate = null;
        declineDelegate = null;
        completeHatchingDelegate = null;
        hatchMonster = null;
        ItemRarity.text = string.Empty;
        UIController.Instance.ShadeLayer.Hide(gameObject);
        ItemTooltip.Close();
        ItemTooltip.gameObject.SetActive(false);
        openingAnim.Close(false);
        GameController.Instance.GameState.EndCinematic(this);
        displayedItem = null;
        MenuList.Close(true);
        ItemMenuList.Close(true);
    }

    /// <summary>
    /// Two buttons sit at x -40 and +40; a lone confirm button is centred. Making Cancel
    /// unselectable also makes OnMenuSelectionCancelled run confirmDelegate instead of
    /// declineDelegate.
    /// </summary>
    protected void UpdateMenu(bool hasCancelButton)
    {
        isMenuActive = true;
        CancelButton.IsSelectable = hasCancelButton;
        CancelButton.gameObject.SetActive(hasCancelButton);
        ConfirmButton.gameObject.SetActive(true);
        if (hasCancelButton)
        {
            ConfirmButton.transform.localPosition = new Vector3(-40f, 0f, -0.1f);
            CancelButton.transform.localPosition = new Vector3(40f, 0f, -0.1f);
        }
        else
        {
            ConfirmButton.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        }
        MenuList.Open();
    }

    /// <summary>
    /// Only hides the buttons and hands input to Update's keys; MenuList itself is not closed here.
    /// </summary>
    protected void HideMenu()
    {
        isMenuActive = false;
        CancelButton.gameObject.SetActive(false);
        ConfirmButton.gameObject.SetActive(false);
    }

    protected void HideItemMenu()
    {
        ItemMenuList.gameObject.SetActive(false);
    }

    /// <summary>
    /// The egg layout grows the inner box to HatchRequestBoxSize and the outer box by the same
    /// difference, raises the header and lowers the buttons by half of it. For example, an inner
    /// height going from 60 to 120 gives a margin of 60: the header moves up 30, the buttons down
    /// 30, and Description goes to y 10 - 30 = -20. The other branch restores the baseline.
    /// </summary>
    protected void SetIsUsingEggPicture(bool isUsingEgg)
    {
        Egg.gameObject.SetActive(isUsingEgg);
        Monster.gameObject.SetActive(isUsingEgg);
        if (isUsingEgg)
        {
            // OnConfirmHatching tweens from these starting colours: the monster fully transparent,
            // the egg gray.
            Monster.color = GameDefines.WhiteZeroA;
            Egg.color = GameDefines.Gray;
            Vector2 margin = HatchRequestBoxSize - originalInnerBoxSize;
            InnerBox.dimensions = HatchRequestBoxSize;
            OuterBox.dimensions = originalOuterBoxSize + margin;
            HeaderBox.transform.localPosition = Utils.VectorChangeY(originalHeaderPosition, originalHeaderPosition.y + margin.y / 2);
            MenuList.RootElement.transform.localPosition = Utils.VectorChangeY(originalMenuRootPosition, originalMenuRootPosition.y - margin.y / 2);
            Description.transform.localPosition = new Vector3(0f, 10f - (margin.y / 2), -0.1f);
        }
        else
        {
            OuterBox.dimensions = originalOuterBoxSize;
            InnerBox.dimensions = originalInnerBoxSize;
            HeaderBox.transform.localPosition = originalHeaderPosition;
            MenuList.RootElement.transform.localPosition = originalMenuRootPosition;
            if (isMenuActive)
            {
                Description.transform.localPosition = new Vector3(0f, 10f, -0.1f);
            }
            else
            {
                Description.transform.localPosition = new Vector3(0f, 0f, -0.1f);
            }
        }
    }

    protected void OnMenuItemSelected(MenuListItem item)
    {
        if (item == ConfirmButton)
        {
            // Closed before the handler runs, so a popup the handler opens stays open; a hatch
            // request stays open for its hatching.
            PopupDelegate confirmDelegate = this.confirmDelegate;
            // FinishHatching has nulled completeHatchingDelegate, so Confirm on the final
            // "Hatched" message does close.
            if (completeHatchingDelegate == null)
            {
                Close();
            }
            if (confirmDelegate != null)
            {
                confirmDelegate();
            }
        }
        else
        {
            OnMenuSelectionCancelled();
        }
    }

    /// <summary>
    /// When Cancel is not selectable (a single-button popup), cancelling acts as confirm. Otherwise
    /// declineDelegate runs, and for an unhatched egg the caller's completion callback is dropped.
    /// The handler is chosen before Close clears the fields and called after it.
    /// </summary>
    protected void OnMenuSelectionCancelled()
    {
        PopupDelegate handlerDelegate = null;
        if (!CancelButton.IsSelectable)
        {
            if (confirmDelegate != null)
            {
                handlerDelegate = confirmDelegate;
            }
        }
        else if (declineDelegate != null)
        {
            handlerDelegate = declineDelegate;
        }
        Close();
        if (handlerDelegate != null)
        {
            handlerDelegate();
        }
    }

    /// <summary>
    /// Timeline: the egg brightens from 0.5 s for 0.75 s, then fades out. Dots appear at 0.6, 1.2
    /// and 1.8 s, and the egg breaks at 1.25 s. The monster fades in from 1.35 s for 0.5 s, then
    /// goes to gray. FinishHatching runs at 2.5 s. isMenuActive stays true from UpdateMenu, so
    /// Update's keys cannot dismiss the popup meanwhile.
    /// </summary>
    protected void OnConfirmHatching()
    {
        MenuList.Close(false);
        MenuList.RootElement.gameObject.SetActive(false);
        ColorTween.StartTween(Egg.gameObject, GameDefines.Gray, GameDefines.White, 0.75f, ColorTween.Type.Linear, 0.5f, false, 0);
        ColorTween.QueueTween(Egg.gameObject, GameDefines.White, GameDefines.WhiteZeroA, 0.1f, ColorTween.Type.Linear, 0.1f, false, 0);
        ColorTween.StartTween(Monster.gameObject, GameDefines.WhiteZeroA, GameDefines.White, 0.5f, ColorTween.Type.Linear, 1.35f, false, 0);
        ColorTween.QueueTween(Monster.gameObject, GameDefines.White, GameDefines.Gray, 0.75f, ColorTween.Type.Linear, 0, false, 0);
        isHatching = true;
        hatchingDotsCount = 1;
        Description.text = string.Empty;
        Timer.StartTimer(gameObject, 0.6f, UpdateHatchingText);
        Timer.StartTimer(gameObject, 1.25f, PlayEggBreakEffect);
        Timer.StartTimer(gameObject, 2.5f, FinishHatching);
        cloneCount = 0;
        // Five clones start at once with indexes 0 to 4.
        for (int i = 0; i < 5; i++)
        {
            StartClone();
        }
    }

    protected void PlayEggBreakEffect()
    {
        GameObject particle = Object.Instantiate(EggBreaksParticleEffect);
        particle.transform.position = Egg.transform.position;
        particle.AddComponent<ParticleAutoDestroyer>();
        SFXController.Instance.PlaySFX(SFXController.Instance.SFXEggBreaks);
    }

    /// <summary>
    /// Clone n sits at z offset 0.09 - 0.01n (0.09 down to 0.05) and scales between 2 + n and 1
    /// over 1 s. It fades to a quarter alpha over 1.5 s and is destroyed after 1.5 s.
    /// </summary>
    void StartClone()
    {
        GameObject cloneObject = new GameObject();
        tk2dSprite cloneSprite = cloneObject.AddComponent<tk2dSprite>();
        cloneSprite.SetSprite(Egg.Collection, Egg.spriteId);
        cloneObject.transform.SetParent(Egg.transform.parent, false);
        cloneObject.transform.localPosition = Egg.transform.localPosition + new Vector3(0, 0, 0.09f - 0.01f * cloneCount);
        Vector3 endScale = (Vector3)(Vector2.one * (2 + cloneCount));
        ColorTween.StartTween(cloneObject, GameDefines.GrayZeroA, GameDefines.GrayAlpha(0.25f), 1.5f, ColorTween.Type.Linear, 0f, false, 0);
        ScaleTween.StartTween(cloneObject, endScale, Vector2.one, 1, ScaleTween.Type.Accelerated, 0);
        cloneObject.AddComponent<AutoDestroyer>().DestroyTimer = 1.5f;
        cloneCount++;
    }

    protected void UpdateHatchingText()
    {
        // A count of 1 gives ".", 2 gives ". ." and 3 gives ". . .". Rescheduling stops once the
        // count reaches 4, so there are three updates 0.6 s apart.
        var textBuilder = ".";
        for (int i = 1; i < hatchingDotsCount; ++i)
        {
            textBuilder = textBuilder + " .";
        }
        Description.text = textBuilder;
        hatchingDotsCount++;
        if (hatchingDotsCount < 4)
        {
            Timer.StartTimer(gameObject, 0.6f, UpdateHatchingText);
        }
    }

    protected void FinishHatching()
    {
        isHatching = false;
        // The caller's callback becomes the confirm action of the result message.
        // UpdateMenu(false) makes Cancel unselectable, so cancelling also runs it.
        confirmDelegate = completeHatchingDelegate;
        completeHatchingDelegate = null;
        MenuList.RootElement.gameObject.SetActive(true);
        UpdateMenu(false);
        MenuList.Open();
        Description.text = "Hatched a " + GameDefines.FormatTextAsInfo(hatchMonster.Name) + "!";
    }

    /// <summary>
    /// Captures the layout baseline before any Show method resizes or moves anything.
    /// </summary>
    void Awake()
    {
        ItemTooltip.gameObject.SetActive(true);
        state = new StateMachine<States>();
        state.GetState(States.Opening).StateDefaultDuration = 0.2f;
        state.GetState(States.Opening).TimeoutFunction = OnOpeningFinished;
        originalInnerBoxSize = InnerBox.dimensions;
        originalOuterBoxSize = OuterBox.dimensions;
        originalHeaderPosition = HeaderBox.transform.localPosition;
        originalMenuRootPosition = MenuList.RootElement.transform.localPosition;
        originalItemMenuPosition = ItemMenuList.transform.localPosition;
        ItemRarityOriginPos = ItemRarity.transform.localPosition;
    }

    /// <summary>
    /// Hides the popup until the first Show call and connects both menus' callbacks.
    /// </summary>
    void Start()
    {
        openingAnim = GetComponent<UIOpeningAnim>();
        gameObject.SetActive(false);
        MenuList.OnItemSelected = OnMenuItemSelected;
        MenuList.OnSelectionCancelled = OnMenuSelectionCancelled;
        MenuList.AddMenuItem(ConfirmButton);
        MenuList.AddMenuItem(CancelButton);
        ItemMenuList.OnItemSelected = OnItemMenuListSelected;
        ItemMenuList.OnItemHovered = OnItemMenuListHovered;
    }

    void ChangeSize(Vector2 innerBoxSize)
    {
    }

    void Update()
    {
        state.Update();
        // Keys count only while no menu is active, cinematic input is allowed and the popup is
        // opening or open. Confirm and Cancel both run confirmDelegate.
        if (!isMenuActive && GameController.Instance.GameState.IsInputAllowed(GameStateManager.GameStates.Cinematic) &&
            (state.IsState(States.Open) || state.IsState(States.Opening)))
        {
            if (InputController.Instance.GetKeyDown(EInputType.JumpConfirm) || InputController.Instance.GetKeyDown(EInputType.Cancel))
            {
                PopupDelegate confirmDelegate = this.confirmDelegate;
                Close();
                if (confirmDelegate != null)
                {
                    confirmDelegate();
                }
            }
        }
    }

    /// <summary>
    /// Runs 0.2 s after Open; a received item's tooltip appears only from here on.
    /// </summary>
    void OnOpeningFinished()
    {
        state.SetState(States.Open);
        if (displayedItem != null)
        {
            ItemTooltip.Open(displayedItem);
        }
    }
}
