/*
 * Lists the player's recorded champions and starts a fight against the one the player confirms.
 * Open fills the list from ProgressManager's champion scores, giving each entry a ChampionSummary,
 * and starts a cinematic owned by this menu. Picking an entry locks the list and shows a
 * confirmation popup. Confirming writes a one-monster EncounterConfig at the summary's level into
 * the encounter passed to Open, closes the menu, which ends the cinematic, and then starts combat.
 */
using UnityEngine;

public class ChampionChallengeMenu : MonoBehaviour
{
    public MenuList                 MenuList;
    public tk2dSlicedSprite         Background;
    public tk2dTiledSprite          Header;

    /// <summary>
    /// Set by Open and used by ChallengeConfirm, so Open must run before any confirmation.
    /// </summary>
    protected MonsterEncounter      encounter;
    
    void Start()
    {
        MenuList.OnItemSelected         = OnMenuItemSelect;
        MenuList.OnSelectionCancelled   = OnSelectionCancelled;        
        gameObject.SetActive(false);
    }

    public void Open(MonsterEncounter encounter)
    {
        this.encounter = encounter;

        MenuList.Clear();
        // Walks the scores from last to first, so the last entry in ChampionScores appears at the
        // top of the list.
        for (int i = ProgressManager.Instance.ChampionScores.Count - 1; i >= 0; i--)
        {
            ChampionScore score = ProgressManager.Instance.ChampionScores[i];
            // Looks up the champion by id in the world data and uses its Monster component both
            // for display and as the encounter monster.
            Monster monsterTemplate = GameController.Instance.WorldData.GetReferenceable(score.ChampionId).GetComponent<Monster>();
            MenuListItem menuItem    = MenuList.AddDisplayable(monsterTemplate);
            ChampionSummary summary = menuItem.GetComponent<ChampionSummary>();
            summary.SetMonster(monsterTemplate);            
        }
        
        // Sizes the background and header to the list, so it has to run after every entry is
        // added.
        Utils.AdjustSizeToMenu(MenuList, Background, Header);
        MenuList.Open(true);
                
        // Paired with EndCinematic in Close; both calls pass this menu.
        GameStateManager.Instance.StartCinematic(this);
    }

    private void Close()
    {
        MenuList.Close();
        GameStateManager.Instance.EndCinematic(this);
    }

    protected void OnMenuItemSelect(MenuListItem menuItem)
    {
        // The list stays locked while the popup is up; ChallengeConfirm and ChallengeCancel both
        // unlock it.
        MenuList.SetLocked(true);
        string name =  menuItem.GetComponent<ChampionSummary>().Monster.Name;        
        PopupController.Instance.ShowRequest("Challenge", "Challenge " + GameDefines.FormatTextAsInfo(name)  + "?", 
            ChallengeConfirm, ChallengeCancel);
    }

    protected void ChallengeConfirm()
    {
        MenuList.SetLocked(false);

        // Reads the list's current selection rather than the item given to OnMenuItemSelect, which
        // relies on the list staying locked while the popup is open.
        ChampionSummary summary                  = MenuList.CurrentSelected.GetComponent<ChampionSummary>();
        MonsterEncounter.EncounterConfig config  = new MonsterEncounter.EncounterConfig();
        config.Monster                           = new GameObject[1];
        config.Monster[0]                        = summary.Monster.gameObject;
        config.level                             = summary.LevelValue;
        encounter.PredefinedMonsters             = config;        
       
        // Close runs before StartCombat, so the cinematic ends before combat starts.
        Close();
        encounter.StartCombat();
    }

    protected void ChallengeCancel()
    {
        MenuList.SetLocked(false);
    }

    protected void OnSelectionCancelled()
    {
        Close();
    }

}
