/*
 * Drives the in-game party screen: six summary panels for the active monsters and a nine-column
 * grid of buttons for the inactive ones, all registered in one MenuList whose hover, select and
 * cancel callbacks are wired in Awake. Open activates the screen and calls UpdateSummaries, which
 * fills the panels, adds buttons as needed and resizes the background to fit. When the base menu's
 * Party item is current, two picks swap monsters; otherwise the picked monster is handed to the
 * base menu. Hovering a button shows its monster in a tooltip, and hovering a panel hides the
 * tooltip.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngameMenuSummary : MonoBehaviour
{
    public List<MonsterSummary> Summaries;
    public MenuList MenuList;
    public UIOpeningAnim OpeningAnim;

    public GameObject Root;
    public GameObject MonsterButtonRoot;
    public GameObject MonsterButtonPrefab;
    public tk2dSlicedSprite Background;
    public UIOpeningAnim MonsterTooltipAnim;
    public MonsterSummary MonsterTooltip;
    public PlayerSummary PlayerSummary;

    /// <summary>
    /// This list grows but never shrinks, and UpdateSummaries blanks buttons past the current
    /// inactive count. It is created in Start, so UpdateSummaries needs Start to have run.
    /// </summary>
    protected List<MonsterButton> monsterButtons;
    /// <summary>
    /// Captured in Awake before any resizing, so each UpdateSummaries adds its extra height to the
    /// base size rather than to the previous result.
    /// </summary>
    protected Vector2 originBackgroundSize;
    /// <summary>
    /// Holds the first monster picked during a party swap, and is null when no swap is pending.
    /// </summary>
    protected MonsterMenuItem selectedMonster;

    public void Open()
    {
        gameObject.SetActive(true);
        OpeningAnim.Open();
        MenuList.Open(false, 0f);
        UpdateSummaries();
        MonsterTooltipAnim.gameObject.SetActive(false);
        // Ends any timer still attached to this object, such as the delayed CloseFinished that
        // Close schedules.
        Timer.EndTimers(gameObject);
    }

    public void UpdateSummaries()
    {
        PlayerSummary.UpdateData();
        // Every button shares the prefab's background size, which sets the grid step: the button
        // size plus a 2-unit gap.
        Vector2 monsterButtonSize = MonsterButtonPrefab.GetComponent<MonsterButton>().Background.dimensions;

        for (int i = 0; i < Summaries.Count; i++)
        {
            Monster monster = PlayerController.Instance.Monsters.GetActiveMonster(i);
            Summaries[i].SetMonster(monster, false);
            // Empty slots stay visible but cannot be chosen in the menu.
            Summaries[i].MenuItem.IsSelectable = (monster != null);
        }

        for (int i = 0; i < PlayerController.Instance.Monsters.Inactive.Count; i++)
        {
            // Buttons are created only when the inactive roster outgrows the existing ones, and
            // each new button is placed once and keeps its slot.
            if (i >= monsterButtons.Count)
            {
                GameObject go = Instantiate(MonsterButtonPrefab);
                go.transform.SetParent(MonsterButtonRoot.transform, false);
                // There are nine buttons per row, so index i sits in column i % 9 and row i / 9.
                // For example, i = 10 lands in column 1 of the second row, one step right and one
                // step down.
                go.transform.localPosition = new Vector3((i % 9) * (monsterButtonSize.x + 2), -(i / 9) * (monsterButtonSize.y + 2), -0.1f);

                // The column number is also the menu list index, so the nine button columns share
                // lists 0 to 8 with the summary panels registered in Start.
                MenuList.AddMenuItem(go.GetComponent<MenuListItem>(), i % 9);
                monsterButtons.Add(go.GetComponent<MonsterButton>());
            }
            monsterButtons[i].SetMonster(PlayerController.Instance.Monsters.Inactive[i], false);
        }

        // Adds one row of height for each started row of nine. For example, 10 inactive monsters
        // give ceil(10 / 9) = 2 rows, so 2 * (button height + 2).
        float extraHeight = Mathf.CeilToInt(PlayerController.Instance.Monsters.Inactive.Count / 9f) * (monsterButtonSize.y + 2);
        Background.dimensions = originBackgroundSize + Vector2.up * extraHeight;
        // Root moves up by half of the added height.
        Root.transform.localPosition = new Vector3(0, extraHeight / 2.0f, 0);

        // Buttons left over from a larger roster are blanked rather than destroyed.
        for (int i = PlayerController.Instance.Monsters.Inactive.Count; i < monsterButtons.Count; i++)
        {
            monsterButtons[i].SetMonster(null, false);
        }
    }

    public void Close()
    {
        MenuList.Close(true, false);
        // The summaries are closed 0.1 seconds after the list starts closing.
        Timer.StartTimer(gameObject, 0.1f, CloseFinished);
    }

    protected void CloseFinished()
    {
        foreach (MonsterSummary monsterSummary in Summaries)
        {
            monsterSummary.Close();
        }
    }

    public void StartMonsterSelection()
    {
        // Enters selection mode and puts the cursor on the first item of list 0.
        MenuList.SetSelecting(true, 0.1f);
        MenuList.SelectList(0, false, -1);
        MenuList.SelectByIndex(0, false);
    }

    private void Awake()
    {
        MenuList.OnItemSelected = OnItemSelected;
        MenuList.OnItemHovered = OnItemHovered;
        MenuList.OnSelectionCancelled = OnSelectionCancelled;
        originBackgroundSize = Background.dimensions;
    }

    private void Start()
    {
        // Each summary panel spans three adjacent lists. Panels 0 and 3 go into lists 0-2, panels
        // 1 and 4 into lists 3-5, and panels 2 and 5 into lists 6-8, matching the nine button
        // columns.
        for (int i = 0; i < 3; i++)
        {
            MenuList.AddMenuItem(Summaries[0].MenuItem, i);
            MenuList.AddMenuItem(Summaries[1].MenuItem, 3 + i);
            MenuList.AddMenuItem(Summaries[2].MenuItem, 6 + i);
            MenuList.AddMenuItem(Summaries[3].MenuItem, i);
            MenuList.AddMenuItem(Summaries[4].MenuItem, 3 + i);
            MenuList.AddMenuItem(Summaries[5].MenuItem, 6 + i);
        }
        monsterButtons = new List<MonsterButton>();
        // The screen is hidden right after setup, and Open activates it again.
        gameObject.SetActive(false);
    }

    private void Update()
    {

    }

    private void OnItemSelected(MenuListItem item)
    {
        MonsterMenuItem pickedMonster = item.GetComponent<MonsterMenuItem>();

        // Swapping happens only when the base menu's Party item is the current one; for any other
        // entry, this screen picks a monster for that entry.
        if (UIController.Instance.IngameMenu.BaseMenu.MenuList.CurrentSelected == UIController.Instance.IngameMenu.BaseMenu.MenuItemParty)
        {
            if (selectedMonster != null)
            {
                if (selectedMonster.GetMonster() == pickedMonster.GetMonster()) // Deselect if selected monster was selected again
                {
                    selectedMonster.SetPreselected(false);
                    selectedMonster = null;
                }
                else // Actually swap monsters
                {
                    // The first monster is kept before it is overwritten, so the picked item can
                    // receive it.
                    Monster tempMonster = selectedMonster.GetMonster();
                    selectedMonster.SetMonster(pickedMonster.GetMonster(), true);
                    selectedMonster.SetPreselected(false);
                    pickedMonster.SetMonster(tempMonster, true);

                    // Flash animation for both monsters
                    OpeningAnim.AnimateElement(selectedMonster.gameObject, 0);
                    OpeningAnim.AnimateElement(pickedMonster.gameObject, 0);

                    selectedMonster = null;

                    // When the picked item is a grid button, the tooltip is refreshed because that
                    // button's monster just changed.
                    MonsterButton button = item.GetComponent<MonsterButton>();
                    if (button != null)
                    {
                        MonsterTooltip.SetMonster(button.Monster, animate: false);
                    }
                }
            }
            else
            {
                // The first pick only marks the item; the swap waits for a second pick.
                selectedMonster = pickedMonster;
                selectedMonster.SetPreselected(true);
            }
        }
        else
        {
            // Locks the list while the base menu handles the chosen monster.
            MenuList.SetLocked(true);
            UIController.Instance.IngameMenu.BaseMenu.MonsterSelected(pickedMonster.GetMonster());
        }
    }

    private void OnItemHovered(MenuListItem item)
    {
        MonsterSummary summary = item.GetComponent<MonsterSummary>();
        MonsterButton button = item.GetComponent<MonsterButton>();
        if (summary != null)
        {
            // Hovering a summary panel hides the tooltip: it animates closed and is deactivated
            // 0.1 seconds later.
            if (MonsterTooltipAnim.IsOpen)
            {
                MonsterTooltipAnim.Close(false);
                Timer.StartTimer(MonsterTooltipAnim.gameObject, 0.1f, DisableMonsterTooltip);
            }

            // Snaps the cursor to the first of the hovered panel's three lists while keeping the
            // current index. For example, list 4 becomes (4 / 3) * 3 = 3.
            if (MenuList.CurrentListIndex % 3 != 0)
            {
                MenuList.SelectList((MenuList.CurrentListIndex / 3) * 3, false, MenuList.CurrentIndex);
            }
        }
        else if (button != null)
        {
            MonsterTooltip.SetMonster(button.Monster, animate: false);
            if (!MonsterTooltipAnim.IsOpen)
            {
                MonsterTooltipAnim.Open();
                // Ends any timer on the tooltip object, including a pending DisableMonsterTooltip,
                // so the tooltip that just opened stays active.
                Timer.EndTimers(MonsterTooltipAnim.gameObject);
            }
        }
    }

    private void DisableMonsterTooltip()
    {
        MonsterTooltipAnim.gameObject.SetActive(false);
    }

    private void OnSelectionCancelled()
    {
        // The first cancel only drops a pending swap pick. A second cancel leaves selection mode,
        // tells the base menu and closes the tooltip.
        if (selectedMonster != null)
        {
            selectedMonster.SetPreselected(false);
            selectedMonster = null;
        }
        else
        {
            MenuList.SetSelecting(false, 0f);
            UIController.Instance.IngameMenu.BaseMenu.MonsterSelectionCancelled();
            if (MonsterTooltipAnim.IsOpen)
            {
                MonsterTooltipAnim.Close(false);
            }
        }
    }
}
