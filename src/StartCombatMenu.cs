using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Combat start: shows the party's and the enemies' cards; the player picks up to three fighters in
/// order.
/// </summary>
public class StartCombatMenu : MonoBehaviour
{
    public const int MaxFighters = 3;
    public const float CardDelay = 0.05f;

    public List<MonsterStartCombatSummary> MonsterCards;
    public List<EnemyStartCombatSummary> EnemyCards;
    public MenuList MenuList;

    protected List<Monster> pickedMonsters = new List<Monster>();

    public void Open()
    {
        gameObject.SetActive(true);
        pickedMonsters.Clear();

        MonsterManager party = PlayerController.Instance.Monsters;
        for (int i = 0; i < MonsterCards.Count; i++)
        {
            Monster monster = party.GetActiveMonster(i);
            MonsterCards[i].SetMonster(monster, i * CardDelay);
            MonsterCards[i].MenuItem.IsSelectable = monster != null;
        }
        List<Monster> enemies = CombatController.Instance.Enemies;
        for (int i = 0; i < EnemyCards.Count; i++)
        {
            EnemyCards[i].SetMonster(i < enemies.Count ? enemies[i] : null, i * CardDelay);
        }
        UpdateCards();
        MenuList.Open(true);

        // The scripts that wait for this screen run as those after a fight do: the global one, then
        // the encounter's.
        GameController.Instance.GlobalScript.StartCombatScreen();
        ScriptOwner owner = CombatController.Instance.CurrentEncounter.GetComponent<ScriptOwner>();
        if (owner != null)
        {
            owner.StartCombatScreen();
        }
    }

    private void Start()
    {
        foreach (MonsterStartCombatSummary card in MonsterCards)
        {
            MenuList.AddMenuItem(card.MenuItem, 0);
        }
        MenuList.OnItemSelected = OnItemSelected;
        MenuList.OnSelectionCancelled = OnSelectionCancelled;
        gameObject.SetActive(false);
    }

    // Picking a chosen fighter again takes it out; the fight starts once the lineup is full.
    protected void OnItemSelected(MenuListItem item)
    {
        Monster monster = MonsterCards.Find(card => card.MenuItem == item).Monster;
        if (!pickedMonsters.Remove(monster))
        {
            pickedMonsters.Add(monster);
        }
        UpdateCards();

        if (pickedMonsters.Count >= Mathf.Min(MaxFighters, PlayerController.Instance.Monsters.Active.Count))
        {
            StartFight();
        }
    }

    protected void OnSelectionCancelled()
    {
        if (pickedMonsters.Count > 0)
        {
            pickedMonsters.RemoveAt(pickedMonsters.Count - 1);
            UpdateCards();
        }
    }

    protected void UpdateCards()
    {
        foreach (MonsterStartCombatSummary card in MonsterCards)
        {
            card.SetSelected(card.Monster != null ? pickedMonsters.IndexOf(card.Monster) : -1);
        }
    }

    protected void StartFight()
    {
        MenuList.Close(true, false);
        foreach (MonsterStartCombatSummary card in MonsterCards)
        {
            card.Close();
        }
        foreach (EnemyStartCombatSummary card in EnemyCards)
        {
            card.Close();
        }
        gameObject.SetActive(false);

        // PlayerMonsters is shared with the combat's target list, so it is filled in place.
        CombatController combat = CombatController.Instance;
        combat.PlayerMonsters.Clear();
        combat.PlayerMonsters.AddRange(pickedMonsters);
        combat.SetupPlayerMonsters();
    }
}
