/*
 * Runs the title screen. Without a GameController it records the current scene name and loads
 * MainScene instead. Otherwise it fills the MenuList with four buttons, sets camera, minimap,
 * music and game state, and opens the list after 1.9 seconds or at the first continue press. New
 * Game and Continue open the save game menu, and Credits opens the credits; each locks the list
 * until ReturnFromSubMenu unlocks it. Exit quits.
 */
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public MenuList MenuList;
    public MenuListItem ButtonNewGame;
    public MenuListItem ButtonContinue;
    public MenuListItem ButtonCredits;
    public MenuListItem ButtonExit;
    public Vector3 CameraOffset;
    public SaveGameMenu SaveGameMenu;
    public Credits Credits;

    private void Awake()
    {
        // Activated in Awake so that it is active before Start calls InitSavegames and reads
        // HasSavegames.
        SaveGameMenu.gameObject.SetActive(true);
    }

    private void Start()
    {
        if (GameController.Instance == null)
        {
            // Stores the scene name on GameController before MainScene is loaded.
            GameController.CameFromScene = SceneManager.GetActiveScene().name;
            SceneManager.LoadScene("MainScene");
            return;
        }

        MenuList.AddMenuItem(ButtonNewGame);
        MenuList.AddMenuItem(ButtonContinue);
        MenuList.AddMenuItem(ButtonCredits);
        MenuList.AddMenuItem(ButtonExit);

        MenuList.OnItemSelected = OnItemSelected;
        // The list stays hidden until OpenMenu runs; Update relies on this inactive state to
        // detect that the menu is still pending.
        MenuList.gameObject.SetActive(false);        
        SaveGameMenu.InitSavegames();
        // Continue is disabled when no savegames exist, which also stops OpenMenu from
        // preselecting it.
        ButtonContinue.SetDisabled(!SaveGameMenu.HasSavegames);

        Timer.StartTimer(gameObject, 1.9f, OpenMenu);
        OverlayController.Instance.StartFadeIn(Color.black, 0.2f);
        GameStateManager.Instance.SetState(GameStateManager.GameStates.MainMenu);

        CameraController controller = GameController.Instance.Camera.GetComponent<CameraController>();
        controller.ClearMap();
        controller.SetPosition(CameraOffset);

        UIController.Instance.Minimap.Hide(false);
        AudioController.Instance.PlayLevelBGM(AudioController.Instance.MainTheme);
        UIController.Instance.VersionString.gameObject.SetActive(true);
    }

    private void Update()
    {
        // A continue press before the 1.9 second timer fires cancels the timer and opens the menu
        // at once, so OpenMenu is not run twice.
        if (GameController.Instance != null && 
            !MenuList.gameObject.activeSelf &&
            InputController.Instance.GetContinueDown())
        {
            Timer.EndTimers(gameObject);
            OpenMenu();
        }
    }

    private void OpenMenu()
    {
        MenuList.Open();

        if (!ButtonContinue.IsDisabled)
        {
            // Index 1 is ButtonContinue, given the order of the AddMenuItem calls in Start.
            MenuList.SelectByIndex(1, false);
        }
    }

    private void OnItemSelected(MenuListItem item)
    {
        if (item == ButtonNewGame)
        {
            // True opens the save game menu for a new game and false opens it for continuing;
            // either way the list is locked until ReturnFromSubMenu.
            SaveGameMenu.Open(true);
            MenuList.SetLocked(true);
        }
        if (item == ButtonContinue)
        {            
            SaveGameMenu.Open(false);
            MenuList.SetLocked(true);
        }
        else if (item == ButtonCredits)
        {
            MenuList.SetLocked(true);
            Credits.Open();
        }
        else if (item == ButtonExit)
        {
            Application.Quit();
        }
    }

    public void ReturnFromSubMenu()
    {
        MenuList.SetLocked(false);
    }
}
