/*
 * Lists the levels of a skill so the current combat monster can pick one. Open starts at the
 * highest available variant and follows ParentAction links down, adding each one and disabling it
 * when its mana cost exceeds current mana. It then wires the callbacks, sizes the background and
 * header and shifts the list. Hovering an item shows its tooltip and damage preview. Selecting
 * locks the list and passes the action to CombatController, while cancelling notifies
 * CombatController and closes the menu.
 */
using UnityEngine;

public class LevelSelectMenu : MonoBehaviour
{
    public tk2dTiledSprite Header;
    public tk2dSlicedSprite Background;
    public MenuList MenuList;
    public Vector2 BorderSize;

    protected Vector3 originalPos;

    public bool IsOpen { get; protected set; }

    void Awake()
    {
        // The base position is captured once, so every Open offsets from the same point instead of
        // adding up shifts.
        originalPos = MenuList.RootElement.transform.localPosition;
    }

    void Start()
    {
        this.gameObject.SetActive(false);
    }

    public void Open(BaseAction action)
    {
        IsOpen = true;

        MenuList.Clear();

        //Display Possible upgrades
        int disabledItems = 0;
        action = CombatController.Instance.CurrentMonster.SkillManager.GetHighestAvailableSkill(action);
        while(action != null)
        {
            MenuListItem item = MenuList.AddDisplayable(action);
            item.GetComponent<CombatMenuItem>().LevelIcon.gameObject.SetActive(false);
            item.SetDisabled(action.GetManaCost(CombatController.Instance.CurrentMonster) > CombatController.Instance.CurrentMonster.CurrentMana);
            if (item.IsDisabled)
            {
                disabledItems++;
            }
            action = action.ParentAction;
        }
        
        MenuList.Open(true, 0);
        // The start index equals the count of disabled items. When only the top entry is
        // unaffordable, the count of 1 selects the second entry.
        MenuList.SelectByIndex(disabledItems, false);
        MenuList.OnItemHovered = OnItemHovered;
        MenuList.OnSelectionCancelled = OnSelectionCancelled;
        MenuList.OnItemSelected = OnItemSelected;

        //Adapt size of Sprite Background and Reposition Menu
        Background.dimensions = MenuList.CurrentSize + BorderSize;
        // Shifts the list 9 units down for each item fewer than 5: three items move it 18 down,
        // and more than five move it up.
        MenuList.RootElement.transform.localPosition = originalPos + (Vector3.down * (5 - MenuList.DisplayableItemCount) * 9);
        
        // The header is 6 units narrower than the background and sits 2 units above half the
        // list's height.
        Header.dimensions = new Vector2(Background.dimensions.x - 6, Header.dimensions.y);
        Header.transform.localPosition = Utils.VectorChangeY(Header.transform.localPosition, MenuList.CurrentSize.y / 2 + 2);
    }

    public void Close()
    {
        IsOpen = false;

        MenuList.Close(true, false);

        //Hide Info on leaving
        CombatUIController.Instance.Tooltip.Hide();
    }

    protected void OnSelectionCancelled()
    {
        CombatController.Instance.CancelActionLevelSelection();
        Close();
    }

    protected void OnItemHovered(MenuListItem item)
    {
        BaseAction action = (BaseAction)item.Displayable;
        CombatUIController.Instance.Tooltip.ShowTooltip(action, CombatController.Instance.CurrentMonster);

        //Display damage from preview magic attack
        foreach(Monster monster in CombatController.Instance.Enemies)
        {
            // Only skills that hit all enemies preview damage; any other type clears the preview
            // on every enemy.
            if(action.TargetType == ETargetType.AllEnemies)
            {
                monster.PreviewDamage(action);
            }
            else
            {
                monster.HealthBar.ClearPreview();
            }
           
        }
    }

    protected void OnItemSelected(MenuListItem item)
    {
        // The list is locked before the action is handed on, and nothing in this class unlocks it.
        MenuList.SetLocked(true);
        CombatController.Instance.SelectAction((BaseAction)item.Displayable);
    }
}
