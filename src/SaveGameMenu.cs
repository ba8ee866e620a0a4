/*
 * Lists the save slots, either to load a game or to pick a slot for a new one. InitSavegames reads
 * up to three slot files from the user's Documents folder and gives each slot its data or null.
 * Open then makes slots selectable: all of them for a new game, only filled ones for loading.
 * Loading fades out and calls LoadGame after 1 s. A new game goes through an optional overwrite
 * prompt and the name menu to StartNewGameTransition. slotToBeLoaded carries the chosen index
 * between these steps.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveGameMenu : MonoBehaviour
{
    /// <summary>
    /// True only if at least one slot file was deserialized in the last InitSavegames call.
    /// </summary>
    public bool HasSavegames { get; protected set; }

    public List<SaveGameSlot> SaveGameSlots;
    public tk2dTextMesh HeaderText;
    public MenuList MenuList;
    public MainMenu MainMenu;
    protected bool isNewGame;
    protected int slotToBeLoaded;

    public void Start()
    {
        gameObject.SetActive(false);
        foreach (SaveGameSlot saveGameSlot in SaveGameSlots)
        {
            MenuList.AddMenuItem(saveGameSlot.MenuListItem);
        }
        MenuList.OnItemSelected = OnItemSelected;
        MenuList.OnSelectionCancelled = OnSelectionCancelled;
    }

    public void InitSavegames()
    {
        // Built first because each slot's monsters are looked up by ID through WorldData.
        GameController.Instance.WorldData.BuildReferenceablesCache();
        HasSavegames = false;
        for (var i = 0; i < 3; ++i)
        {
            // Any failure for one slot, in the path, the file or the data, leaves that slot empty
            // and the loop goes on. Slot i reads file number i + 1.
            try
            {
                var savePath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "My Games\\Monster Sanctuary\\Savegame" + (i + 1) + ".dat");
                Debug.Log("InitSavegames path: " + savePath);
                if (File.Exists(savePath))
                {
                    var formatter = SaveGameManager.Instance.CreateBinaryFormatter();
                    using (FileStream stream = new FileStream(savePath, FileMode.Open))
                    {
                        try
                        {
                            var saveGameData = (SaveGameData)formatter.Deserialize(stream);
                            SaveGameSlots[i].SetData(saveGameData);
                            HasSavegames = true;
                        }
                        catch (System.Exception ex)
                        {
                            Debug.Log("InitSavegames exception: " + ex);
                            SaveGameSlots[i].SetData(null);
                        }
                    }
                }
                else
                {
                    SaveGameSlots[i].SetData(null);
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log("InitSavegames exception: " + ex);
                SaveGameSlots[i].SetData(null);
            }
        }
    }

    public void Open(bool newGame)
    {
        isNewGame = newGame;
        var itemIndex = 0;
        // Stays -1 when nothing is selectable, such as loading with no saves, and is passed on
        // unchanged.
        var firstSelectableItem = -1;
        foreach (SaveGameSlot saveGameSlot in SaveGameSlots)
        {
            saveGameSlot.MenuListItem.IsSelectable = (saveGameSlot.SaveData != null || newGame);
            if (saveGameSlot.MenuListItem.IsSelectable && firstSelectableItem == -1)
            {
                firstSelectableItem = itemIndex;
            }
            itemIndex++;
        }
        HeaderText.text = newGame ? "Select save slot" : "Load Game";
        MenuList.Open();
        MenuList.SelectByIndex(firstSelectableItem, false);
    }

    void Close()
    {
        MenuList.Close(true, true);
    }

    void OnItemSelected(MenuListItem item)
    {
        var saveSlot = item.GetComponent<SaveGameSlot>();
        // Used later as the slot to load, or as the slot a new game saves to.
        slotToBeLoaded = SaveGameSlots.IndexOf(saveSlot);
        if (isNewGame)
        {
            if (saveSlot.SaveData != null)
            {
                // The menu stays locked while the prompt is open. Declining unlocks it; confirming
                // goes to StartNewGame, which keeps it locked.
                PopupController.Instance.ShowRequest("Delete?", "Delete existing progress?", StartNewGame, OnNewGameCancelled);
                MenuList.SetLocked(true);
            }
            else
            {
                StartNewGame();
            }
        }
        else
        {
            // The 1 s timer matches the 1 s fade, so the scene changes once the screen is black.
            Timer.StartTimer(MainMenu.gameObject, 1f, LoadGame);
            OverlayController.Instance.StartFadeOut(Color.black, 1f);
            Close();
            MainMenu.MenuList.Close();
        }
    }

    void LoadGame()
    {
        SceneManager.UnloadSceneAsync("MainMenu");
        HideGameVersion();
        SaveGameManager.Instance.LoadSaveGame(SaveGameSlots[slotToBeLoaded].SaveData, slotToBeLoaded);
    }

    void StartNewGame()
    {
        MenuList.SetLocked(true);
        HideGameVersion();
        UIController.Instance.NameMenu.Open("Name your character", string.Empty, ConfirmHeroName);
    }

    void HideGameVersion()
    {
        if (!GameController.IsTestVersion)
        {
            UIController.Instance.VersionString.gameObject.SetActive(false);
        }
    }

    void ConfirmHeroName(string name)
    {
        PlayerController.Instance.PlayerName = name;
        Close();
        MainMenu.MenuList.Close();
        Timer.StartTimer(MainMenu.gameObject, 1f, StartNewGameTransition);
        OverlayController.Instance.StartFadeOut(Color.black, 1f);
    }

    void StartNewGameTransition()
    {
        SceneManager.UnloadSceneAsync("MainMenu");
        // Set before loading, so later saves for this new game go to the chosen slot.
        SaveGameManager.Instance.SaveGameSlot = slotToBeLoaded;
        GameController.Instance.LoadStartingArea();
    }

    void OnNewGameCancelled()
    {
        MenuList.SetLocked(false);
    }

    /// <summary>
    /// Backing out of the slot list returns to the main menu.
    /// </summary>
    private void OnSelectionCancelled()
    {
        Close();
        MainMenu.ReturnFromSubMenu();
    }
}
