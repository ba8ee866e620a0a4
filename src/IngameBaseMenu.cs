/*
 * Runs the top-level in-game menu of seven entries. Open wires the list callbacks each time it
 * opens. Inventory and Map open directly. Equipment, Skills and Party start a monster selection on
 * the summary panel, which reports back through MonsterSelected or MonsterSelectionCancelled. Quit
 * saves, fades to black and, after 0.5 s, unloads the world and loads the main menu.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class IngameBaseMenu : MonoBehaviour {

    public MenuListItem             MenuItemInventory;
    public MenuListItem             MenuItemEquipment;
    public MenuListItem             MenuItemSkills;
    public MenuListItem             MenuItemParty;
    public MenuListItem             MenuItemWiki;
    public MenuListItem             MenuItemMap;
    public MenuListItem             MenuItemQuit;

    public MenuList                 MenuList;

    public void Open()
    {
        gameObject.SetActive(true);

        // The idle animation plays only when the player is standing on something.
        if (PlayerController.Instance.Physics.Collisions.below)
        {
            PlayerController.Instance.Animator.Play("idle");
        }

        MenuList.Open(true);
        MenuList.OnSelectionCancelled   = OnSelectionCancelled;
        MenuList.OnItemSelected         = OnItemSelected;
    }

    public void MonsterSelectionCancelled()
    {
        MenuList.SetLocked(false);
    }

    public void MonsterSelected(Monster monster)
    {
        // Routes by the base entry still highlighted; a Party selection opens nothing here.
        if (MenuList.CurrentSelected == MenuItemEquipment)
        {
            UIController.Instance.IngameMenu.Equipment.Open(monster);
        }
        else if (MenuList.CurrentSelected == MenuItemSkills)
        {
            UIController.Instance.IngameMenu.Skills.Open(monster);
        }
    }

    protected void Start()
    {
        MenuList.AddMenuItem(MenuItemInventory);
        MenuList.AddMenuItem(MenuItemEquipment);
        MenuList.AddMenuItem(MenuItemSkills);
        MenuList.AddMenuItem(MenuItemParty);
        MenuList.AddMenuItem(MenuItemWiki);
        MenuList.AddMenuItem(MenuItemMap);
        MenuList.AddMenuItem(MenuItemQuit);

        // Wiki is listed but can't be chosen.
        MenuItemWiki.SetDisabled(true);
        gameObject.SetActive(false);
    }

    protected void OnItemSelected(MenuListItem item)
    {
        if (MenuList.CurrentSelected == MenuItemInventory)
        {
            MenuList.SetLocked(true);
            UIController.Instance.IngameMenu.Inventory.Open();
        }       
        else if (item == MenuItemQuit)
        {
            SaveGameManager.Instance.SaveGame();
            // Closes the in-game menu and this list before the fade starts.
            OnSelectionCancelled();                   
            OverlayController.Instance.StartFadeOut(Color.black, 0.5f);
            GameStateManager.Instance.SetState(GameStateManager.GameStates.ChangingScene, 0.0f);
            // The 0.5 s delay matches the 0.5 s fade.
            Timer.StartTimer(gameObject, 0.5f, GoBackToMainMenu);                   
        }
        else if (item == MenuItemEquipment || item == MenuItemSkills || item == MenuItemParty)
        {
            MenuList.SetLocked(true);
            UIController.Instance.IngameMenu.Summary.StartMonsterSelection();
        }
        else if (item == MenuItemMap)
        {
            MenuList.SetLocked(true);
            UIController.Instance.IngameMenu.Map.Open(false);
        }
    }

    protected void OnSelectionCancelled()
    {
        UIController.Instance.IngameMenu.CloseMenu();
        MenuList.Close();
    }

    void GoBackToMainMenu()
    {
        GameController.Instance.UnloadCurrentScene();
        // ChangeType is set to ToMainMenu before the player data is cleared and MainMenu is
        // loaded.
        GameController.Instance.ChangeType  = GameController.SceneChangeType.ToMainMenu;
        PlayerController.Instance.Follower.SetVisible(false, false);
        GameController.Instance.ClearPlayerData(true);
        
        SceneManager.LoadScene("MainMenu", LoadSceneMode.Additive);
        // Puts the player back at the world origin.
        PlayerController.Instance.gameObject.transform.position = Vector3.zero;
    }
}
