/*
 * Lets the player send inactive party monsters to the army, which is kept in ProgressManager as a
 * list of level and experience entries. Start wires the list's select and cancel callbacks and
 * hides the menu. Open shows it, fills the list and starts a cinematic; Close, which cancelling
 * also triggers, ends that cinematic. Picking a monster locks the list and asks for confirmation.
 * ConfirmSend records an entry, removes and destroys the monster, then refills the list.
 */
using UnityEngine;

/// <summary>
/// Monster army: shows the army's size and strength and lets the player send reserve monsters to
/// it.
/// </summary>
public class MonsterArmyMenu : MonoBehaviour
{
    // Saves from older versions are cut back to this size when loaded.
    public const int MaxArmySize = 10;

    public MenuList MenuList;
    public tk2dTextMesh ArmyInfo;

    public void Open(NPC npc)
    {
        gameObject.SetActive(true);
        FillList();
        MenuList.Open(true);
        // The menu itself is passed as the key, and the EndCinematic call in Close must match it.
        GameStateManager.Instance.StartCinematic(this);
    }

    public void Close()
    {
        MenuList.Close();
        gameObject.SetActive(false);
        GameStateManager.Instance.EndCinematic(this);
    }

    private void Start()
    {
        MenuList.OnItemSelected = OnItemSelected;
        MenuList.OnSelectionCancelled = Close;
        gameObject.SetActive(false);
    }

    // Reserve monsters can join while the army has room; the familiar always stays.
    protected void FillList()
    {
        // Strength is the sum of the levels in the army, e.g. entries at levels 5 and 7 give 12.
        int strength = 0;
        foreach (MonsterArmyEntry entry in ProgressManager.Instance.MonsterArmy)
        {
            strength += entry.Level;
        }
        int armySize = ProgressManager.Instance.MonsterArmy.Count;
        ArmyInfo.text = "Army " + armySize + "/" + MaxArmySize + "\nStrength " + GameDefines.FormatTextAsInfo(strength.ToString());

        MonsterManager party = PlayerController.Instance.Monsters;
        MenuList.Clear();
        foreach (Monster monster in party.Inactive)
        {
            MenuListItem item = MenuList.AddDisplayable(monster);
            // The familiar can never be sent, and once the army holds MaxArmySize entries every
            // item is disabled.
            item.SetDisabled(monster == party.Familiar || armySize >= MaxArmySize);
        }
        MenuList.UpdateItemPositions(false);
    }

    protected void OnItemSelected(MenuListItem item)
    {
        // The lock holds the selection while the popup is open; both answers unlock it.
        MenuList.SetLocked(true);
        PopupController.Instance.ShowRequest("Monster Army", "Send " + GameDefines.FormatTextAsInfo(item.Displayable.GetName()) + " to the army?", ConfirmSend, CancelSend);
    }

    protected void ConfirmSend()
    {
        MenuList.SetLocked(false);
        // Relies on the lock having kept the confirmed item as the current selection.
        Monster monster = (Monster)MenuList.CurrentSelected.Displayable;
        MonsterArmyEntry entry = new MonsterArmyEntry();
        // Level and experience are copied before the object is destroyed below.
        entry.Level = monster.Level;
        entry.Experience = monster.CurrentExp;
        ProgressManager.Instance.MonsterArmy.Add(entry);
        PlayerController.Instance.Monsters.Remove(monster);
        Destroy(monster.gameObject);

        // The list is rebuilt because the monster is gone and the army size may now disable every
        // item.
        FillList();
        MenuList.ValidateCurrentSelected();
    }

    protected void CancelSend()
    {
        MenuList.SetLocked(false);
    }
}
