/*
 * Shows a modal popup listing text options, sizes it to the widest option, and reports the chosen
 * index through a ConfirmDelegate before closing. Open sets the delegate and cancel flag, rebuilds
 * the MenuList, lays out the background and header, and starts a cinematic state. Close ends that
 * state. Cancelling, when allowed, reports the last option's index.
 */
using System;
using UnityEngine;

public class MultiChoicePopup : MonoBehaviour
{
    public MenuList MenuList;
    public tk2dSlicedSprite Background;
    public tk2dTiledSprite Header;
    public tk2dTextMesh Title;
    
    protected ConfirmDelegate confirmDelegate;
    protected Boolean allowCancel;

    public static MultiChoicePopup Instance
    {
        get
        {
            return UIController.Instance.MultiChoicePopup;
        }
    }

    public void Start()
    {
        // Starts hidden; the item and cancel handlers are wired once here and reused by every
        // Open.
        gameObject.SetActive(false);
        MenuList.OnItemSelected = OnItemSelected;
        MenuList.OnSelectionCancelled = OnSelectionCancelled;
    }

    public void Open(bool allowCancel, ConfirmDelegate confirmDelegate, string title, params string[] options)
    {
        this.allowCancel = allowCancel;
        this.confirmDelegate = confirmDelegate;
        this.Title.text = title;

        MenuList.Clear();

        // 74 is the minimum item width; wider option text widens every item.
        float maxWidth = 74f;
        foreach (string option in options)
        {
            MenuListItem menuItem = MenuList.AddTextItem(option);
            menuItem.SetDisabled(false);

            // Measures using the text mesh of the most recently added item, which is the last
            // displayable one.
            maxWidth = Mathf.Max(maxWidth, MenuList.Lists[0][MenuList.DisplayableItemCount - 1].Text.GetEstimatedMeshBoundsForString(option).size.x);
        }

        for (int i = 0; i < MenuList.DisplayableItemCount; i++)
        {
            // Items get 6 extra width and the expanded state 8, so every row matches the widest
            // option.
            MenuList.Lists[0][i].Background.dimensions = new Vector2(maxWidth + 6f, 16f);
            MenuList.Lists[0][i].ExpandedItemSize = new Vector2(maxWidth + 8f, 18f);
        }

        gameObject.SetActive(true);
        GameController.Instance.GameState.StartCinematic(this);

        Utils.AdjustSizeToMenu(MenuList, Background, Header);
        // The height is 32 plus 18 per option; for three options that is 86.
        Background.dimensions = new Vector2(maxWidth + 20f, 32f + MenuList.DisplayableItemCount * 18.0f);
        // Moves the list down 9 units for each unused slot below MaxItemsPerList, shifting fewer
        // options toward the middle.
        MenuList.RootElement.transform.localPosition = new Vector3(0f, -10f, -0.1f) + Vector3.down * (MenuList.MaxItemsPerList - MenuList.DisplayableItemCount) * 9f;
        Header.dimensions = new Vector2(Background.dimensions.x - 6f, Header.dimensions.y);
        // Raises the header 9 units per option plus 2, keeping it above the list as the background
        // grows.
        Header.transform.localPosition = Header.transform.localPosition.VectorChangeY(MenuList.DisplayableItemCount * 9.0f + 2f);
        
        MenuList.Open();
    }

    public void Close()
    {
        // Pairs with the StartCinematic call in Open, passing this popup as the same owner.
        GameController.Instance.GameState.EndCinematic(this);
        MenuList.Close(true, false);
    }

    protected void OnItemSelected(MenuListItem menuItem)
    {
        if (confirmDelegate != null)
        {
            confirmDelegate(MenuList.CurrentIndex);
        }

        Close();
    }

    protected void OnSelectionCancelled()
    {
        if (allowCancel)
        {
            if (confirmDelegate != null)
            {
                // Cancel reports the last option's index, so callers should place their
                // cancel-like choice last.
                confirmDelegate(MenuList.DisplayableItemCount - 1);
            }
            Close();
        }
    }

    public delegate void ConfirmDelegate(int selectedOption);
}
