/*
 * Shows menu items in columns of up to MaxItemsPerList rows and moves a selection through them
 * from per-frame input, reporting confirm, cancel and hover through the three delegates. Items are
 * either added as ready objects with AddMenuItem or written into instantiated slots by
 * AddDisplayable and AddTextItem, which create and fill a column whenever DisplayableItemCount
 * reaches a new one. Open picks the default column and row and starts selecting after a delay that
 * Update counts down. Close unlocks, deselects and drops any pending delay. Awake must run before
 * items are added, since it creates Lists, the SelectionView and the opening animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuList : MonoBehaviour
{
	public delegate void SelectionCancelledFunction();

	public delegate void ItemSelectedFunction(MenuListItem item);

	public delegate void ItemHoveredFunction(MenuListItem item);

	/// <summary>
	/// Seconds one direction must be held before Update counts it as held and steps on every frame
	/// the timer stays above it.
	/// </summary>
	public static readonly float TimeTreshholdContinuousInput = 0.3f;

	/// <summary>
	/// Taken off continuousInputTime by each SelectByIndex, so once a vertical hold passes 0.3 s it
	/// steps again roughly every 0.05 s.
	/// </summary>
	public static readonly float TimeTreshholdContinuousInputSetback = 0.05f;

	/// <summary>
	/// Taken off continuousHorizontalTime after each column change, so a held horizontal direction
	/// repeats about every 0.2 s after the first 0.3 s.
	/// </summary>
	public static readonly float TimeTreshholdContinuousHorizontalSetback = 0.2f;

	/// <summary>
	/// When set, a column change re-runs UpdateItemPositions with animation so the new current
	/// column widens.
	/// </summary>
	public bool ExpandableItems;

	/// <summary>
	/// Makes AddDisplayable and AddTextItem fill each column outward from its middle row; see
	/// GetMenuListIndex.
	/// </summary>
	public bool FillFromMiddle;

	/// <summary>
	/// Rows per column, and the number of items FillList instantiates for each new column. It
	/// divides DisplayableItemCount in several places, so it must not be zero.
	/// </summary>
	public int MaxItemsPerList = 5;

	public bool DisableAtStart;

	/// <summary>
	/// Silences only the confirm and cancel sounds in ItemSelected and SelectionCancelled;
	/// navigation sounds still play.
	/// </summary>
	public bool DisableSFX;

	/// <summary>
	/// When false, OpeningAnim is never fetched or added in Awake, so each use of it checks this
	/// flag first.
	/// </summary>
	public bool UseOpeningAnim = true;

	public GameObject MenuItemPrefab;

	/// <summary>
	/// Parent of instantiated items and host of the SelectionView; Awake falls back to this object
	/// when it is unset.
	/// </summary>
	public GameObject RootElement;

	/// <summary>
	/// When set, UpdateItemPositions returns at once and leaves item transforms as they are.
	/// </summary>
	public bool FixedItemPositions;

	public MenuList.ItemSelectedFunction OnItemSelected;

	public MenuList.SelectionCancelledFunction OnSelectionCancelled;

	public MenuList.ItemHoveredFunction OnItemHovered;

	/// <summary>
	/// Copied into the SelectionView once in Awake.
	/// </summary>
	public Color GlowingColor = new Color(0.75f, 0.75f, 0.75f, 1f);

	/// <summary>
	/// Update compares it after a vertical step, so the navigate sound plays only when the
	/// selection really moved.
	/// </summary>
	protected MenuListItem lastSelectedItem;

	/// <summary>
	/// Seconds the same nonzero vertical direction has been held; reset to 0 when the direction
	/// changes or is released.
	/// </summary>
	protected float continuousInputTime;

	protected float continuousHorizontalTime;

	/// <summary>
	/// Directions from the previous frame, used to tell a fresh press from a held one.
	/// </summary>
	protected int previousVerticalDir;

	protected int previousHorizontalDir;

	/// <summary>
	/// Seconds left before Update turns selecting on. While positive, IsOpen is true even though
	/// IsSelecting is still false.
	/// </summary>
	protected float selectingDelay;

	/// <summary>
	/// Columns of items: the outer index is the column (CurrentListIndex) and the inner one the row
	/// (CurrentIndex).
	/// </summary>
	public List<List<MenuListItem>> Lists { get; private set; }

	/// <summary>
	/// Null after SetSelecting(false); SelectByIndex falls back to the first column when it is
	/// null.
	/// </summary>
	public List<MenuListItem> CurrentList { get; protected set; }

	public bool InputEnabled { get; set; }

	public bool IsSelecting { get; protected set; }

	public bool IsLocked { get; protected set; }

	/// <summary>
	/// -1 means nothing is selected (SelectNothing). Update then handles only confirm and cancel,
	/// not navigation.
	/// </summary>
	public int CurrentIndex { get; protected set; }

	public int CurrentListIndex { get; protected set; }

	public SelectionView SelectionView { get; protected set; }

	/// <summary>
	/// Items added since the last Clear; it decides the column and row of the next added item.
	/// </summary>
	public int DisplayableItemCount { get; protected set; }

	/// <summary>
	/// Columns that actually hold items. 7 items at 5 per column give 6 / 5 + 1 = 2; with 0 items,
	/// -1 / 5 truncates to 0, so the result is still 1.
	/// </summary>
	public int ActiveListCount
	{
		get
		{
			return (this.DisplayableItemCount - 1) / this.MaxItemsPerList + 1;
		}
	}

	public MenuListItem MenuListItemPrefab { get; protected set; }

	public int DefaultListIndex { get; set; }

	public int DefaultItemIndex { get; set; }

	public UIOpeningAnim OpeningAnim { get; protected set; }

	public bool IsOpen
	{
		get
		{
			return this.IsSelecting || this.selectingDelay > 0f;
		}
	}

	public MenuListItem CurrentSelected
	{
		get
		{
			// Relies on CurrentIndex being inside CurrentList whenever a list is set.
			return (this.CurrentList == null || this.CurrentIndex < 0) ? null : this.CurrentList[this.CurrentIndex];
		}
	}

	public Vector2 CurrentSize
	{
		get
		{
			Vector2 size = Vector2.zero;
			// One expanded column plus the shrunk ones: 3 columns with shrunk width 40 and
			// expanded width 120 give 2 * 40 + 120 = 200. The height counts only the rows in use.
			size.x = (this.ActiveListCount - 1) * this.MenuListItemPrefab.ShrinkedItemSize.x + this.MenuListItemPrefab.ExpandedItemSize.x;
			size.y = Mathf.Min(this.MaxItemsPerList, this.DisplayableItemCount) * this.MenuListItemPrefab.ShrinkedItemSize.y;
			return size;
		}
	}

	public Vector2 TotalSize
	{
		get
		{
			Vector2 size = Vector2.zero;
			size.x = (this.ActiveListCount - 1) * this.MenuListItemPrefab.ShrinkedItemSize.x + this.MenuListItemPrefab.ExpandedItemSize.x;
			// Unlike CurrentSize, the height always covers a full column of MaxItemsPerList rows.
			size.y = this.MaxItemsPerList * this.MenuListItemPrefab.ShrinkedItemSize.y;
			return size;
		}
	}

	public void Open(bool setSelecting = true, float animDelay = 0f)
	{
		base.gameObject.SetActive(true);
		if (setSelecting)
		{
			// The default item is marked at once. Selecting starts 0.1 s after the animation delay
			// through Update's countdown, and with it the hover callback and the SelectionView
			// target.
			if (this.DisplayableItemCount > 0)
			{
				this.SelectList(this.DefaultListIndex, false, this.DefaultItemIndex);
				this.SetSelecting(true, animDelay + 0.1f);
			}
			else
			{
				// With no items, the selection is cleared and selecting turns on at once, so
				// cancel still works.
				this.SelectNothing();
			}
		}
		// Layout is snapped into place, not tweened, on opening.
		this.UpdateItemPositions(false);
		if (this.UseOpeningAnim)
		{
			this.OpeningAnim.StartDelay = animDelay;
			this.OpeningAnim.Open();
		}
	}

	public void Close(bool animate = true, bool disableGameObject = false)
	{
		// Unlocking first restores InputEnabled and the items' colours, so the list is not still
		// locked when it is reopened.
		if (this.IsLocked)
		{
			this.SetLocked(false);
		}
		if (this.IsSelecting)
		{
			this.SetSelecting(false, 0f);
		}
		// A pending selecting delay is dropped too, so the closed menu takes no input.
		this.selectingDelay = 0f;
		if (animate && this.UseOpeningAnim)
		{
			// disableGameObject is left to the opening animation to act on.
			this.OpeningAnim.Close(disableGameObject);
		}
	}

	/// <summary>
	/// A zero delay turns selecting on now and targets the current item. Any other delay is stored
	/// for Update, which calls back here with 0 when it runs out. Turning selecting off deselects
	/// the item, hides SelectionView and drops CurrentList.
	/// </summary>
	public virtual void SetSelecting(bool selectingEnabled, float delay = 0f)
	{
		if (selectingEnabled)
		{
			if (delay == 0f)
			{
				this.InputEnabled = true;
				this.IsSelecting = true;
				if (this.CurrentSelected != null)
				{
					this.SelectComplete(false);
				}
			}
			else
			{
				this.selectingDelay = delay;
			}
		}
		else
		{
			if (this.CurrentSelected != null)
			{
				this.CurrentSelected.IsSelected = false;
			}
			this.SelectionView.SetEnabled(false);
			this.CurrentList = null;
			this.IsSelecting = false;
		}
	}

	/// <summary>
	/// Does nothing before Awake has created SelectionView. Locking also sets InputEnabled false,
	/// so Update ignores all input until the list is unlocked.
	/// </summary>
	public virtual void SetLocked(bool locked)
	{
		if (this.SelectionView == null)
		{
			return;
		}
		this.SelectionView.SetLocked(locked);
		this.InputEnabled = !locked;
		this.IsLocked = locked;
		foreach (List<MenuListItem> list in this.Lists)
		{
			foreach (MenuListItem menuListItem in list)
			{
				// The selected item keeps its normal colours while every other item is dimmed.
				if (menuListItem != this.CurrentSelected)
				{
					menuListItem.SetLocked(locked);
				}
			}
		}
	}

	/// <summary>
	/// Items are emptied, not destroyed, and Lists keeps its columns, so later AddDisplayable and
	/// AddTextItem calls reuse them, starting from column 0, row 0.
	/// </summary>
	public void Clear()
	{
		if (this.OpeningAnim != null)
		{
			this.OpeningAnim.Clear();
		}
		for (int i = 0; i < this.Lists.Count; i++)
		{
			foreach (MenuListItem menuListItem in this.Lists[i])
			{
				menuListItem.SetDisplayable(null);
			}
		}
		this.DisplayableItemCount = 0;
	}

	/// <summary>
	/// Adds an existing item rather than filling a slot, and neither instantiates nor reparents it.
	/// Empty columns are created as needed but not filled. With listIndex -1 the column comes from
	/// the count: 7 items at 5 per column put the new item in column 1.
	/// </summary>
	public void AddMenuItem(MenuListItem item, int listIndex = -1)
	{
		if (listIndex == -1)
		{
			listIndex = this.DisplayableItemCount / this.MaxItemsPerList;
		}
		while (listIndex >= this.Lists.Count)
		{
			this.CreateList();
		}
		this.Lists[listIndex].Add(item);
		this.DisplayableItemCount++;
		if (this.UseOpeningAnim)
		{
			this.OpeningAnim.Add(item.gameObject, listIndex);
		}
	}

	/// <summary>
	/// Fills the next slot. With 7 items at 5 per column, GetCurrentListIndex returns column 1 and
	/// the in-column position is 7 - 1 * 5 = 2, which GetMenuListIndex may move when FillFromMiddle
	/// is set.
	/// </summary>
	public MenuListItem AddDisplayable(IMenuListDisplayable displayable)
	{
		int currentListIndex = this.GetCurrentListIndex();
		int menuListIndex = this.GetMenuListIndex(this.DisplayableItemCount - currentListIndex * this.MaxItemsPerList);
		MenuListItem menuListItem = this.Lists[currentListIndex][menuListIndex];
		menuListItem.SetDisplayable(displayable);
		this.DisplayableItemCount++;
		if (this.UseOpeningAnim)
		{
			this.OpeningAnim.Add(menuListItem.gameObject, currentListIndex);
		}
		return menuListItem;
	}

	/// <summary>
	/// Picks its slot the same way as AddDisplayable, but the slot shows plain text with no
	/// displayable.
	/// </summary>
	public MenuListItem AddTextItem(string text)
	{
		int currentListIndex = this.GetCurrentListIndex();
		int menuListIndex = this.GetMenuListIndex(this.DisplayableItemCount - currentListIndex * this.MaxItemsPerList);
		MenuListItem menuListItem = this.Lists[currentListIndex][menuListIndex];
		menuListItem.SetText(text);
		this.DisplayableItemCount++;
		if (this.UseOpeningAnim)
		{
			this.OpeningAnim.Add(menuListItem.gameObject, currentListIndex);
		}
		return menuListItem;
	}

	/// <summary>
	/// Creates and fills at most one column per call, so items must be added one at a time, in
	/// order, for the index to stay within Lists.
	/// </summary>
	protected int GetCurrentListIndex()
	{
		int listIndex = this.DisplayableItemCount / this.MaxItemsPerList;
		if (listIndex >= this.Lists.Count)
		{
			List<MenuListItem> list = this.CreateList();
			this.FillList(list);
		}
		return listIndex;
	}

	/// <summary>
	/// With FillFromMiddle and 5 rows, positions 0 to 4 map to rows 2, 3, 1, 4, 0. Odd positions go
	/// below the middle and even ones above it, and integer division truncates toward zero, e.g. -3
	/// / 2 = -1.
	/// </summary>
	public int GetMenuListIndex(int index)
	{
		if (this.FillFromMiddle)
		{
			int side = (index % 2 != 0) ? 1 : -1;
			return this.MaxItemsPerList / 2 + side * (index + 1) / 2;
		}
		return index;
	}

	/// <summary>
	/// Must run before any item is added, since it creates Lists. An existing UIOpeningAnim is
	/// reused, while a new SelectionView is always added to RootElement.
	/// </summary>
	protected virtual void Awake()
	{
		if (this.RootElement == null)
		{
			this.RootElement = base.gameObject;
		}
		this.Lists = new List<List<MenuListItem>>();
		if (this.UseOpeningAnim)
		{
			this.OpeningAnim = base.gameObject.GetComponent<UIOpeningAnim>();
			if (this.OpeningAnim == null)
			{
				this.OpeningAnim = base.gameObject.AddComponent<UIOpeningAnim>();
			}
			this.OpeningAnim.RootElement = base.gameObject;
		}
		this.SelectionView = this.RootElement.AddComponent<SelectionView>();
		this.SelectionView.GlowingColor = this.GlowingColor;
		if (this.MenuItemPrefab != null)
		{
			// CurrentSize and TotalSize read this, so they need MenuItemPrefab to be set.
			this.MenuListItemPrefab = this.MenuItemPrefab.GetComponent<MenuListItem>();
		}
	}

	/// <summary>
	/// SelectionView is initialised only when a GameController instance exists. DisableAtStart
	/// deactivates the object after Awake, so the list can still be filled while hidden.
	/// </summary>
	protected virtual void Start()
	{
		if (GameController.Instance != null)
		{
			this.SelectionView.Init();
		}
		if (this.DisableAtStart)
		{
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each frame counts down the selecting delay, then handles confirm, then cancel, then vertical
	/// and horizontal stepping. Confirm on a missing or disabled item falls through to navigation
	/// in the same frame.
	/// </summary>
	protected virtual void Update()
	{
		if (this.selectingDelay > 0f)
		{
			this.selectingDelay -= Time.deltaTime;
			if (this.selectingDelay <= 0f)
			{
				this.SetSelecting(true, 0f);
			}
		}
		if (!this.IsSelecting || !this.InputEnabled)
		{
			return;
		}
		if (InputController.Instance.GetKeyDown(EInputType.JumpConfirm))
		{
			if (this.CurrentSelected != null && !this.CurrentSelected.IsDisabled)
			{
				this.ItemSelected(this.CurrentSelected);
				return;
			}
		}
		else if (InputController.Instance.GetKeyDown(EInputType.Cancel))
		{
			this.SelectionCancelled();
			return;
		}
		if (this.CurrentIndex == -1)
		{
			return;
		}
		int verticalDir = 0;
		if (InputController.Instance.GetVerticalAxis() != 0)
		{
			// Negated, so a positive axis value steps toward row 0, which UpdateItemPositions
			// places at the top.
			verticalDir = -InputController.Instance.GetVerticalAxis();
		}
		if (verticalDir == this.previousVerticalDir && verticalDir != 0)
		{
			this.continuousInputTime += Time.deltaTime;
		}
		else
		{
			this.continuousInputTime = 0f;
		}
		// Pressed means the direction differs from last frame and is nonzero; held means the same
		// direction has lasted past the threshold.
		bool verticalPressed = verticalDir != this.previousVerticalDir && verticalDir != 0;
		bool verticalHeld = this.continuousInputTime > MenuList.TimeTreshholdContinuousInput;
		// A column of one item ignores vertical input. GetNextViableIndex wraps around, so a step
		// may land on the same item, and then no sound plays.
		if (this.CurrentList.Count > 1 && (verticalPressed || verticalHeld))
		{
			this.lastSelectedItem = this.CurrentSelected;
			this.SelectByIndex(this.GetNextViableIndex(this.CurrentIndex, verticalDir), true);
			if (this.lastSelectedItem != this.CurrentSelected)
			{
				GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuNavigate, 1f, 1f);
			}
		}
		this.previousVerticalDir = verticalDir;
		int horizontalDir = 0;
		if (InputController.Instance.GetHorizontalAxis() != 0)
		{
			horizontalDir = InputController.Instance.GetHorizontalAxis();
		}
		if (horizontalDir == this.previousHorizontalDir && horizontalDir != 0)
		{
			this.continuousHorizontalTime += Time.deltaTime;
		}
		else
		{
			this.continuousHorizontalTime = 0f;
		}
		bool horizontalPressed = horizontalDir != this.previousHorizontalDir && horizontalDir != 0;
		bool horizontalHeld = this.continuousHorizontalTime > MenuList.TimeTreshholdContinuousInput;
		// Lists.Count includes every created column, not only ActiveListCount.
		if (this.Lists.Count > 1 && (horizontalPressed || horizontalHeld))
		{
			this.ChangeSelectionHorizontaly(horizontalDir);
		}
		this.previousHorizontalDir = horizontalDir;
	}

	/// <summary>
	/// The callback runs before the sound. An empty DisplayWhenEmpty slot whose text is also empty
	/// plays the cancel sound instead of confirm.
	/// </summary>
	protected virtual void ItemSelected(MenuListItem item)
	{
		if (this.OnItemSelected != null)
		{
			this.OnItemSelected(item);
		}
		if (this.DisableSFX)
		{
			return;
		}
		if (item.DisplayWhenEmpty && item.Displayable == null && item.Text.text == string.Empty)
		{
			SFXController.Instance.PlaySFX(SFXController.Instance.SFXMenuCancel, 1f, 1f);
		}
		else
		{
			SFXController.Instance.PlaySFX(SFXController.Instance.SFXMenuConfirm, 1f, 1f);
		}
	}

	protected virtual void SelectionCancelled()
	{
		if (this.OnSelectionCancelled != null)
		{
			this.OnSelectionCancelled();
		}
		if (!this.DisableSFX)
		{
			GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuCancel, 1f, 1f);
		}
	}

	/// <summary>
	/// GetNextViableList wraps around; when it comes back to the current column, only the cancel
	/// sound plays. SelectList with -1 keeps a row near the current one.
	/// </summary>
	protected virtual void ChangeSelectionHorizontaly(int dir)
	{
		int nextViableList = this.GetNextViableList(this.CurrentListIndex, dir);
		if (nextViableList != this.CurrentListIndex)
		{
			this.SelectList(nextViableList, true, -1);
			GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuNavigate, 1f, 1f);
			this.continuousHorizontalTime -= MenuList.TimeTreshholdContinuousHorizontalSetback;
			if (this.ExpandableItems)
			{
				this.UpdateItemPositions(true);
			}
		}
		else
		{
			GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuCancel, 1f, 1f);
		}
	}

	public void UpdateItemPositions(bool animate = false)
	{
		if (this.FixedItemPositions)
		{
			return;
		}
		// The same count as ActiveListCount.
		int activeListCount = (this.DisplayableItemCount - 1) / this.MaxItemsPerList + 1;
		for (int i = 0; i < this.Lists.Count; i++)
		{
			for (int j = 0; j < this.Lists[i].Count; j++)
			{
				MenuListItem menuListItem = this.Lists[i][j];
				bool isCurrentList = i == this.CurrentListIndex;
				menuListItem.SetExpanded(isCurrentList, animate);
				Vector3 localPosition = menuListItem.transform.localPosition;
				Vector3 targetPosition;
				if (isCurrentList)
				{
					// The current column sits at its slot among activeListCount equal-width slots centred on
					// zero; columns before it pack to the left edge and those after to the right
					// edge of the total width, leaving room for its wider expanded size.
					targetPosition.x = (this.CurrentListIndex - (activeListCount - 1) / 2f) * menuListItem.ShrinkedItemSize.x;
				}
				else
				{
					// With 3 active columns, shrunk width 40, expanded width 120 and current
					// column 1: the total is 200, column 0 sits at -100 + 20 = -80, column 1 at 0
					// and column 2 at 100 - 20 = 80.
					float totalWidth = menuListItem.ExpandedItemSize.x + (activeListCount - 1) * menuListItem.ShrinkedItemSize.x;
					if (i < this.CurrentListIndex)
					{
						targetPosition.x = -totalWidth / 2f + (i + 0.5f) * menuListItem.ShrinkedItemSize.x;
					}
					else
					{
						float listsAfter = activeListCount - i - 1;
						targetPosition.x = totalWidth / 2f - (listsAfter + 0.5f) * menuListItem.ShrinkedItemSize.x;
					}
				}
				// Row 0 is highest. With 5 rows and a row height of 30, rows run from 60 down to
				// -60 in steps of 30.
				targetPosition.y = ((this.MaxItemsPerList - 1) / 2f - j) * menuListItem.ExpandedItemSize.y;
				targetPosition.z = -0.1f;
				if (animate)
				{
					// Tweens from the present position over 0.08 s, the same duration as the
					// item's own expand tween.
					PositionTween.StartTween(menuListItem.gameObject, localPosition, targetPosition, 0.08f, PositionTween.Type.Linear, 0f);
				}
				else
				{
					menuListItem.transform.localPosition = targetPosition;
				}
			}
		}
	}

	/// <summary>
	/// Returns an empty column. GetCurrentListIndex fills it through FillList, while AddMenuItem
	/// leaves it empty.
	/// </summary>
	public List<MenuListItem> CreateList()
	{
		List<MenuListItem> list = new List<MenuListItem>();
		this.Lists.Add(list);
		return list;
	}

	/// <summary>
	/// Each instantiated item is emptied with SetDisplayable(null), so it stays hidden unless its
	/// prefab has DisplayWhenEmpty.
	/// </summary>
	public void FillList(List<MenuListItem> list)
	{
		for (int i = 0; i < this.MaxItemsPerList; i++)
		{
			GameObject itemObject = UnityEngine.Object.Instantiate<GameObject>(this.MenuItemPrefab);
			itemObject.transform.SetParent(this.RootElement.transform, false);
			MenuListItem menuListItem = itemObject.GetComponent<MenuListItem>();
			list.Add(menuListItem);
			menuListItem.SetDisplayable(null);
		}
	}

	/// <summary>
	/// A valid itemIndex decides the row. Otherwise, a column with no selectable item selects
	/// nothing, and any other column takes the selectable row nearest the current one. The search
	/// runs downward from the top half and upward from the bottom half: with 5 rows it starts at
	/// row 1 for CurrentIndex 1 and at row 3 for CurrentIndex 3.
	/// </summary>
	public void SelectList(int listIndex, bool animate = false, int itemIndex = -1)
	{
		// The index check covers a CurrentIndex left over from a longer column.
		if (this.CurrentList != null && this.CurrentIndex < this.CurrentList.Count && this.CurrentSelected != null)
		{
			this.CurrentSelected.IsSelected = false;
			this.lastSelectedItem = this.CurrentSelected;
		}
		this.CurrentList = this.Lists[listIndex];
		this.CurrentListIndex = listIndex;
		if (this.CurrentList.Count > 0)
		{
			if (itemIndex >= 0 && itemIndex < this.Lists[listIndex].Count)
			{
				this.SelectByIndex(itemIndex, animate);
			}
			else if (!this.HasValidItems())
			{
				this.SelectNothing();
			}
			else
			{
				int index;
				if (this.CurrentIndex < this.CurrentList.Count / 2)
				{
					index = this.GetNextViableIndex(this.CurrentIndex - 1, 1);
				}
				else
				{
					index = this.GetNextViableIndex(this.CurrentIndex + 1, -1);
				}
				this.SelectByIndex(index, animate);
			}
		}
	}

	/// <summary>
	/// CurrentIndex is set to -1 first, so SetSelecting finds no current item and does not target
	/// SelectionView.
	/// </summary>
	public void SelectNothing()
	{
		this.CurrentIndex = -1;
		this.SetSelecting(true, 0f);
		this.SelectionView.SetEnabled(false);
	}

	/// <summary>
	/// Looks only at CurrentList.
	/// </summary>
	protected bool HasValidItems()
	{
		for (int i = 0; i < this.CurrentList.Count; i++)
		{
			if (this.CurrentList[i].IsSelectable)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Steps one column in dir with wrap-around. It skips columns with no selectable item, and any
	/// column whose slot at CurrentIndex is the selected item itself. If the search reaches the
	/// current column again, it returns that column when it has a selectable item.
	/// </summary>
	public int GetNextViableList(int listIndex, int dir)
	{
		int nextListIndex = listIndex + dir;
		if (nextListIndex < 0)
		{
			nextListIndex = this.Lists.Count - 1;
		}
		else if (nextListIndex >= this.Lists.Count)
		{
			nextListIndex = 0;
		}
		bool hasSelectable = false;
		foreach (MenuListItem menuListItem in this.Lists[nextListIndex])
		{
			if (menuListItem.IsSelectable)
			{
				hasSelectable = true;
				break;
			}
		}
		bool holdsCurrentSelection = hasSelectable && nextListIndex != this.CurrentListIndex && this.Lists[nextListIndex].Count > this.CurrentIndex && this.CurrentSelected == this.Lists[nextListIndex][this.CurrentIndex];
		if (hasSelectable && !holdsCurrentSelection)
		{
			return nextListIndex;
		}
		return this.GetNextViableList(nextListIndex, dir);
	}

	/// <summary>
	/// Steps in direction with wrap-around until a selectable item is found. With 5 items, origin 4
	/// and direction 1, the first try is index 0.
	/// </summary>
	public int GetNextViableIndex(int originIndex, int direction)
	{
		int nextIndex = originIndex + direction;
		if (nextIndex >= this.CurrentList.Count)
		{
			nextIndex = 0;
		}
		else if (nextIndex < 0)
		{
			nextIndex = this.CurrentList.Count - 1;
		}
		if (this.CurrentList[nextIndex].IsSelectable)
		{
			return nextIndex;
		}
		return this.GetNextViableIndex(nextIndex, direction);
	}

	/// <summary>
	/// Matches by reference and selects the first match; when none matches, nothing changes.
	/// </summary>
	public void SelectDisplayable(IMenuListDisplayable displayable, bool animate = false)
	{
		foreach (List<MenuListItem> list in this.Lists)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Displayable == displayable)
				{
					int listIndex = this.Lists.IndexOf(list);
					this.SelectList(listIndex, animate, i);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Does no bounds check on index. The hover callback and SelectionView update run only while
	/// selecting.
	/// </summary>
	public virtual void SelectByIndex(int index, bool animate = false)
	{
		if (this.CurrentList == null)
		{
			this.CurrentList = this.Lists[0];
		}
		if (this.CurrentIndex < this.CurrentList.Count && this.CurrentSelected != null)
		{
			this.CurrentSelected.IsSelected = false;
		}
		this.CurrentList[index].IsSelected = true;
		this.CurrentIndex = index;
		// This setback is what paces repeated steps while a direction is held.
		this.continuousInputTime -= MenuList.TimeTreshholdContinuousInputSetback;
		if (this.IsSelecting)
		{
			this.SelectComplete(animate);
		}
	}

	/// <summary>
	/// Also stored as the opening animation's original root position, so the animation works around
	/// the new spot.
	/// </summary>
	public void SetPosition(Vector3 pos)
	{
		base.gameObject.transform.localPosition = pos;
		if (this.UseOpeningAnim)
		{
			this.OpeningAnim.OriginalRootPos = pos;
		}
	}

	/// <summary>
	/// Fires OnItemHovered, then moves SelectionView onto the item and restarts its animation.
	/// </summary>
	private void SelectComplete(bool animate)
	{
		if (this.OnItemHovered != null)
		{
			this.OnItemHovered(this.CurrentSelected);
		}
		this.SelectionView.SetTarget(this.CurrentSelected, animate);
		this.SelectionView.ResetAnim();
	}

	/// <summary>
	/// Pulls the selection back among the items after the count dropped. With 5 per column and 6
	/// items, the last row is 5 % 5 = 0: a selection in column 2 moves to column 1, row 0, and one
	/// at column 1, row 3 moves to row 0. It moves back by one column only.
	/// </summary>
	public void ValidateCurrentSelected()
	{
		if (this.DisplayableItemCount == 0)
		{
			this.SelectNothing();
		}
		else if (this.CurrentListIndex >= this.ActiveListCount)
		{
			this.SelectList(this.CurrentListIndex - 1, false, (this.DisplayableItemCount - 1) % this.MaxItemsPerList);
		}
		else if (this.CurrentListIndex == this.ActiveListCount - 1 && this.CurrentIndex > (this.DisplayableItemCount - 1) % this.MaxItemsPerList)
		{
			this.SelectByIndex((this.DisplayableItemCount - 1) % this.MaxItemsPerList, false);
		}
	}
}
