/*
 * Holds the in-game menu's panels and moves the game in and out of the menu state. Instance
 * returns the IngameMenu held by UIController. OpenMenu switches to the IngameMenu state, hides
 * the area title and minimap, shows the shade layer, and opens the base menu and summary;
 * CloseMenu goes back to Exploring and undoes those steps. Awake activates every panel so its
 * Unity Start can run, and the panels shown here hide themselves again in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IngameMenuController : MonoBehaviour
{
    public IngameBaseMenu               BaseMenu;
    public IngameMenuSummary            Summary;
    public EquipmentMenu                Equipment;
    public SkillMenu                    Skills;
    public InventoryMenu                Inventory;
    public MapMenu                      Map;
    public GameObject                   MainMenuRoot;

    public InventoryTargetSelector      InventoryTargetSelector;

    public static IngameMenuController Instance
    {
        get { return UIController.Instance.IngameMenu; }
    }

    public void OpenMenu()
    {
        GameController.Instance.GameState.SetState(GameStateManager.GameStates.IngameMenu);
        UIController.Instance.AreaTitle.Hide();
        UIController.Instance.ShadeLayer.Show(gameObject);

        BaseMenu.Open();
        Summary.Open();
        UIController.Instance.Minimap.Hide(true);
    }

    public void CloseMenu()
    {
        GameController.Instance.GameState.SetState(GameStateManager.GameStates.Exploring);

        UIController.Instance.ShadeLayer.Hide(gameObject);
        Summary.Close();
        UIController.Instance.Minimap.Show();
    }

    public void ReturnFromSubmenu()
    {
        Summary.UpdateSummaries();

        // If the summary list is selecting, a monster selection is active and gets control back;
        // otherwise the base menu list is unlocked.
        if (Summary.MenuList.IsSelecting)
        {
            Summary.MenuList.SetLocked(false);
        }
        else
        {
            BaseMenu.MenuList.SetLocked(false);

        }
    }

    private void Awake()
    {
        MainMenuRoot.gameObject.SetActive(true);
        BaseMenu.gameObject.SetActive(true);
        Summary.gameObject.SetActive(true);
        Equipment.gameObject.SetActive(true);
        Map.gameObject.SetActive(true);
        Inventory.gameObject.SetActive(true);
        Skills.gameObject.SetActive(true);

        InventoryTargetSelector.gameObject.SetActive(true);
    }
}
