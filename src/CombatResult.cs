/*
 * Gathers statistics during a fight and turns them into a score and rewards. Reset starts a fight,
 * ActionStarted runs for each player monster action, OnEndPlayerTurn samples party health, and
 * CalculateResult combines enemy difficulty, turns used, health and overkill into TotalPoints,
 * then StarsGained, RareLootChance and GoldBonus.
 */
using UnityEngine;

public class CombatResult
{
    public int EnemyDifficulty { get; set; }
    public int TurnsPlayed { get; set; }
    public int MonsterActed { get; set; }
    public int TurnPoints { get; set; }
    public int MonsterHealthiness { get; set; }
    public float MonsterHealthinessPercent { get; set; }
    public int TotalPoints { get; set; }
    public int StarsGained { get; set; }
    public float OverkillDamagePercent { get; set; }
    public int OverkillDamagePoints { get; set; }
    public float RareLootChance { get; protected set; }
    public float GoldBonus { get; protected set; }

    private int totalLevelCount = 0;
    private int totalActionsCount = 0;
    private int healthinessTurnCount = 0;

    public void Reset()
    {
        TurnsPlayed = 0;
        MonsterActed = 0;
        totalLevelCount = 0;
        totalActionsCount = 0;
        MonsterHealthinessPercent = 1f;
        healthinessTurnCount = 0;
        OverkillDamagePercent = 0f;
    }

    /// <summary>
    /// Summing the acting monster's level per action lets CalculateResult weight the level average
    /// by how often each monster acted. When no living player monster still has FinishedTurn false,
    /// a full turn is counted and MonsterActed restarts at 0.
    /// </summary>
    public void ActionStarted(Monster monster)
    {
        totalActionsCount++;
        totalLevelCount += monster.Level;
        MonsterActed++;
        bool othersLeftToAct = false;
        foreach (Monster otherMonster in CombatController.Instance.PlayerMonsters)
        {
            if(!otherMonster.FinishedTurn && !otherMonster.IsDead())
            {
                othersLeftToAct = true;
            }
        }
        if(!othersLeftToAct)
        {
            TurnsPlayed++;
            MonsterActed = 0;
        }
    }

    public void OnEndPlayerTurn()
    {
        healthinessTurnCount++;
        // The first call after Reset only counts; sampling starts with the second.
        if(healthinessTurnCount == 1)
        {
            return;
        }
        CombatController combat = GameController.Instance.Combat;
        float newHealthiness = 0f;
        int monsterCount = combat.PlayerMonsters.Count;
        for (int i = 0; i < combat.PlayerMonsters.Count; i++)
        {
            newHealthiness += (float)combat.PlayerMonsters[i].CurrentHealth / combat.PlayerMonsters[i].MaxHealth;

        }
        newHealthiness /= monsterCount;

        // Running mean of the samples from the second call on: at the second call the old value
        // has weight 0, so the result is newHealthiness; at the third it is (old + new) / 2.
        MonsterHealthinessPercent = (MonsterHealthinessPercent * (healthinessTurnCount - 2) + newHealthiness) / (healthinessTurnCount - 1);
    }

    public void CalculateResult()
    {
        CombatController combat = GameController.Instance.Combat;

        float averageEnemyLevel = 0f;
        float averageAyomaLevel = 0f;
        float averageEnemyDifficulty = 0f;

        if(totalActionsCount != 0)
        {
            // One is added to the player level average before it is compared with enemy levels.
            averageAyomaLevel = totalLevelCount / (float)totalActionsCount + 1;
        }
        for (int i = 0; i < combat.Enemies.Count; i++)
        {
            averageEnemyLevel += combat.Enemies[i].Level;
            averageEnemyDifficulty += combat.Enemies[i].DifficultyRating * 350 + combat.Enemies[i].CurrentStats.DifficultyRatingBonus;
        }
        averageEnemyLevel /= combat.Enemies.Count;

        float medDifficulty = 350f;
        medDifficulty += averageEnemyDifficulty;

        // Player 12 against enemy 10 gives max(8, 3) / 10 = 0.8, never below 0.3; enemy 12 against
        // player 10 gives min(22, 40) / 20 = 1.1, never above 2.0; equal levels give 1.
        if (averageAyomaLevel > averageEnemyLevel)
        {
            medDifficulty *= Mathf.Max(10f + averageEnemyLevel - averageAyomaLevel, 3f) / 10f;
        }
        else
        {
            medDifficulty *= Mathf.Min(20f + averageEnemyLevel - averageAyomaLevel, 40f) / 20f;
        }
        EnemyDifficulty = (int)medDifficulty;

        TurnPoints = 8000;
        int turnMalus = (CombatController.Instance.CurrentEncounter.IsChampion) ? 1000 : 1500;
        TurnPoints -= TurnsPlayed * turnMalus;
        if(MonsterActed > 0) // MonsterActed resets to 0 if all player monsters already have turnTaken
        {
            // A partial turn costs its share in integer arithmetic: malus 1500 with one monster
            // acted gives 1500 - 2 * 1500 / 3 = 500, with two it gives 1000.
            TurnPoints -= turnMalus - (3 - MonsterActed) * turnMalus / 3;
        }

        // Squaring weighs low health harder: an average of 0.8 becomes 0.64, worth 2560 points.
        MonsterHealthinessPercent = MonsterHealthinessPercent * MonsterHealthinessPercent;
        MonsterHealthiness = (int)(MonsterHealthinessPercent * 4000f);

        OverkillDamagePoints = Mathf.RoundToInt(OverkillDamagePercent * 3000f);

        TotalPoints = Mathf.Max(0, EnemyDifficulty + TurnPoints + MonsterHealthiness + OverkillDamagePoints);

        // Integer division, then clamped: 7300 points give 3 stars, anything under 4000 gives 1,
        // 10000 or more gives 5.
        StarsGained = Mathf.Clamp(TotalPoints / 2000, 1, 5);
        switch(StarsGained)
        {
            case 1:

                RareLootChance = 0.1f;
                GoldBonus = 1f;
                break;
            case 2:
                RareLootChance = 0.2f;
                GoldBonus = 1.1f;
                break;
            case 3:
                RareLootChance = 0.3f;
                GoldBonus = 1.2f;
                break;
            case 4:
                RareLootChance = 0.5f;
                GoldBonus = 1.3f;
                break;
            case 5:
                RareLootChance = 1f;
                GoldBonus = 1.5f;
                break;
        }
    }
}
