/*
 * An NPC that runs Infinity Arena. After confirmation, it sets CurrentLevel to 10 and builds
 * three-monster encounters whose total DifficultyRating falls within DifficultyRange. When the
 * arena finishes, it shows the level reached and then grants rewards scaled by CurrentLevel. The
 * commonRewards and rareRewards lists are filled, shown, and cleared. Start registers this NPC
 * with CombatController.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InfinityArenaNPC : Interactable {
    public int CurrentLevel { get; set; }
    public MonsterEncounter Encounter;
    public List<GameObject> Monsters;
    public GameObject LootBox;
    public GameObject Potion;
    public List<GameObject> LowRewards;

    /// <summary>
    /// This is the allowed total DifficultyRating for the three enemies of a round.
    /// </summary>
    public IntRange DifficultyRange = new IntRange(4, 6);

    protected List<InventoryItem> commonRewards = new List<InventoryItem>();
    protected List<InventoryItem> rareRewards = new List<InventoryItem>();

    public override void Interact() {
        PopupController.Instance.ShowRequest("Infinity Arena", "Start a new Infinity Arena run?", StartArena);
    }

    protected override void Start() {
        if (GameController.Instance != null) {
            CombatController.Instance.InfinityArenaNPC = this;
        }
    }

    protected void StartArena() {
        CurrentLevel = 10;
        StartNewRound();
    }

    public void FinishInfinityArena() {
        PopupController.Instance.ShowMessage("Infinity Arena", "Congratulations!\nYou reached level " + GameDefines.FormatTextAsInfo(CurrentLevel.ToString()) + " in the Infinity Arena!", GrantReward);
    }

    public void GrantReward() {
        int commons = 0;
        int rares = 0;
        // Worked values: level 13 gives (13-7)/3 = 2 commons and no rares. Level 20 gives 4
        // commons and (20-10)/5 = 2 rares. Level 40 gives (40-15)/2 = 12 commons and (40-20)/3 = 6
        // rares.
        if (CurrentLevel < 15) {
            commons = (CurrentLevel - 7) / 3;
        }
        else if (CurrentLevel < 35) {
            commons = (CurrentLevel - 7) / 3;
            rares = (CurrentLevel - 10) / 5;
        }
        else {
            commons = (CurrentLevel - 15) / 2;
            rares = (CurrentLevel - 20) / 3;
        }

        for (int i = 0; i < commons; ++i) {
            // Once commonRewards holds exactly four entries, further picks re-add one of those
            // four items instead of drawing from LowRewards.
            if (commonRewards.Count == 4) {
                int r = UnityEngine.Random.Range(0, 4);
                CombatController.Instance.AddRewardItem(commonRewards, commonRewards[r].Item, 1);
            }
            else {
                int r = UnityEngine.Random.Range(0, LowRewards.Count);
                CombatController.Instance.AddRewardItem(commonRewards, LowRewards[r].GetComponent<BaseItem>(), 1);
            }
        }

        if (rares > 0) {
            // All rares are granted as a single LootBox entry with quantity rares.
            CombatController.Instance.AddRewardItem(rareRewards, LootBox.GetComponent<BaseItem>(), rares);
        }

        PopupController.Instance.ShowRewards(commonRewards, rareRewards, 0, FinishArena, true);
        // The lists are cleared after ShowRewards, so the next run starts empty.
        commonRewards.Clear();
        rareRewards.Clear();
    }

    private void FinishArena() {
        CombatController.Instance.CleanupCombat();
    }

    public void StartNewRound() {
        int currentDifficulty = 0;
        MonsterEncounter.EncounterConfig config = new MonsterEncounter.EncounterConfig();
        config.Monster = new GameObject[3];
        // The second argument is how many enemies still follow, and each is reserved at least 1
        // point. With Max 6: a first pick of 3 passes (3+0+2=5), a second of 2 passes (2+3+1=6),
        // and the last must then be exactly 1.
        config.Monster[0] = DetermineRandomEnemy(ref currentDifficulty, 2);
        config.Monster[1] = DetermineRandomEnemy(ref currentDifficulty, 1);
        config.Monster[2] = DetermineRandomEnemy(ref currentDifficulty, 0);
        config.level = CurrentLevel;

        Encounter.PredefinedMonsters = config;
        Encounter.StartCombat();
    }

    /// <summary>
    /// An unsuitable pick is rejected by recursing with a new random choice. The bounds are checked
    /// against the running total passed by ref.
    /// </summary>
    private GameObject DetermineRandomEnemy(ref int currentDifficulty, int enemyRemaining) {
        Monster selectedMonster = Monsters[UnityEngine.Random.Range(0, Monsters.Count)].GetComponent<Monster>();
        if (selectedMonster.DifficultyRating + currentDifficulty + enemyRemaining > DifficultyRange.Max) {
            return DetermineRandomEnemy(ref currentDifficulty, enemyRemaining);
        }
        // Only the last enemy checks the minimum, because it alone completes the total.
        if (enemyRemaining == 0 && selectedMonster.DifficultyRating + currentDifficulty < DifficultyRange.Min) {
            return DetermineRandomEnemy(ref currentDifficulty, enemyRemaining);
        }
        currentDifficulty = currentDifficulty + selectedMonster.DifficultyRating;
        return selectedMonster.gameObject;
    }
}
