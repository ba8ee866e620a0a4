/*
 * Name entry built on a MenuList: Start adds the 52 letters plus Delete and Done, and cancelling
 * deletes the last letter. Open stores the title, starting name and callback, then shows the list.
 * Letters are appended up to MaxLength, and Done with a non-empty name closes the menu before
 * handing the name to the callback. UpdateName redraws the name after every change.
 */
using UnityEngine;

/// <summary>
/// Name entry: letters are picked from a MenuList grid; Delete or cancel removes the last one, Done
/// hands the name back.
/// </summary>
public class NameMenu : MonoBehaviour
{
    public delegate void NameConfirmedFunction(string name);

    public const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
    public const string DeleteText = "Delete";
    public const string DoneText = "Done";

    public MenuList MenuList;
    public tk2dTextMesh Title;
    public tk2dTextMesh NameText;
    public int MaxLength = 12;

    protected string currentName = string.Empty;
    protected NameConfirmedFunction confirmedCallback;

    public bool IsOpen { get; protected set; }

    public void Open(string title, string defaultName, NameConfirmedFunction callback)
    {
        confirmedCallback = callback;
        currentName = defaultName;
        Title.text = title;
        UpdateName();
        IsOpen = true;
        gameObject.SetActive(true);
        MenuList.Open(true);
    }

    public void Close()
    {
        IsOpen = false;
        MenuList.Close(true, false);
        gameObject.SetActive(false);
    }

    private void Start()
    {
        foreach (char letter in Letters)
        {
            MenuList.AddTextItem(letter.ToString());
        }
        MenuList.AddTextItem(DeleteText);
        MenuList.AddTextItem(DoneText);
        MenuList.OnItemSelected = OnItemSelected;
        MenuList.OnSelectionCancelled = DeleteLetter;
        // Open may run before Start; IsOpen keeps Start from hiding a menu that is already open.
        if (!IsOpen)
        {
            gameObject.SetActive(false);
        }
    }

    protected void OnItemSelected(MenuListItem item)
    {
        // Items are told apart by their text; letters are single characters, so they can never
        // equal Delete or Done.
        string itemText = item.Text.text;
        if (itemText == DoneText)
        {
            // Done with an empty name does nothing and the menu stays open.
            if (currentName.Length == 0)
            {
                return;
            }
            // Closing before the call leaves the callback free to open this menu again without it
            // then being closed.
            NameConfirmedFunction callback = confirmedCallback;
            Close();
            callback(currentName);
        }
        else if (itemText == DeleteText)
        {
            DeleteLetter();
        }
        else if (currentName.Length < MaxLength)
        {
            currentName += itemText;
            UpdateName();
        }
    }

    protected void DeleteLetter()
    {
        if (currentName.Length > 0)
        {
            currentName = currentName.Substring(0, currentName.Length - 1);
            UpdateName();
        }
    }

    protected void UpdateName()
    {
        // The underscore shows only while there is room for a letter: 11 letters show it, 12 do
        // not.
        NameText.text = currentName + (currentName.Length < MaxLength ? "_" : string.Empty);
    }
}
