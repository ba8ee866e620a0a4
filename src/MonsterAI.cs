/*
 * Chooses actions and targets for a monster fighting on the enemy side. ResetAI sets a virtual
 * mana budget from current mana and a random spending factor. PickAction rates the highest usable
 * skill of each action line with RateAction, keeps the best positive score or falls back to the
 * first default action, and deducts its cost from the budget. A heal pick sets WillReceiveHeal on
 * its target so other monsters skip that target. StartPickedAction then takes the action held by
 * the shared CombatController.Instance.MonsterAI manager, chooses a target by target type and
 * starts it on the monster.
 */
using UnityEngine;

public class MonsterAI : MonoBehaviour 
{
    /// <summary>
    /// Buff chance falls by this much per combat turn; see the roll in RateAction.
    /// </summary>
    private const float BuffChanceDropPerTurn = 0.3f;

    public float DamageScore { get; protected set; }
    public int HitsCount { get; protected set; }
    public bool WillReceiveHeal { get; set; }

    private Monster monster;
    private Monster healTarget;

    private float highestRating;
    /// <summary>
    /// Mana still unspent by the picks since the last ResetAI. It is separate from CurrentMana so
    /// several picks can be planned ahead.
    /// </summary>
    private int virtualMana;
    /// <summary>
    /// Random factor from 0.7 to 1.0, set again on each ResetAI.
    /// </summary>
    private float spendManaMultiplicator;

    private void Awake()
    {
        monster = GetComponent<Monster>();
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void ResetAI()
    {
        virtualMana = monster.CurrentMana;
        WillReceiveHeal = false;
        spendManaMultiplicator = Random.Range(0.7f, 1.0f);
    }

    /// <summary>
    /// Example: MaxMana 200 and factor 0.8 give 160. With actionCount 2 this becomes 160 * (0.5 +
    /// 0.2) = 112. A virtualMana of 150 keeps 112, and at Level 10 or below it is capped at 100.
    /// </summary>
    public int GetAvailableMana()
    {
        int availableMana = Mathf.RoundToInt(monster.MaxMana * spendManaMultiplicator);
        if (monster.CurrentStats.actionCount > 1)
            availableMana = Mathf.RoundToInt(availableMana * (1.0f / monster.CurrentStats.actionCount + 0.2f));
        int actionMana = Mathf.Min(virtualMana, availableMana);
        if (monster.Level <= 10)
            actionMana = Mathf.Min(actionMana, 100);
        return actionMana;
    }

    public void StartPickedAction()
    {
        // The action comes from the manager, not from PickAction's return value. The manager is
        // advanced only after the action has started.
        BaseAction action = CombatController.Instance.MonsterAI.GetCurrentAction();
        ITargetable target = null;

        switch (action.TargetType)
        {
            case ETargetType.SingleEnemy:
                target = PickEnemyTarget();
                break;
            case ETargetType.AllEnemies:
                target = GameController.Instance.Combat.TargetPlayerMonsters;
                break;
            case ETargetType.SingleAlly:
                target = PickAllyTarget(action);
                break;
            case ETargetType.Self:
                target = monster;
                break;
            // Allies of an enemy-side monster are the combat's Enemies, which is why TargetEnemies
            // is used.
            case ETargetType.AllAllies:
                target = GameController.Instance.Combat.TargetEnemies;
                break;
        }

        monster.StartAction(action, target);

        CombatController.Instance.MonsterAI.IncreaseCurrentAction();
    }

    public BaseAction PickAction()
    {
        BaseAction action;

        int bestIndex = -1;
        // The best rating starts at 0, so only positive scores can win. If every score is zero or
        // negative, bestIndex stays -1 and the first default action is used.
        highestRating = 0.0f;
        for (int i = 0; i < monster.SkillManager.Actions.Count; i++)
        {
            float rating = RateAction(monster.SkillManager.GetHighestUsableSkill(monster.SkillManager.Actions[i]));
            if (rating > highestRating)
            {
                bestIndex = i;
                highestRating = rating;
            }
        }

        if (bestIndex >= 0)
        {
            action = monster.SkillManager.GetHighestUsableSkill(monster.SkillManager.Actions[bestIndex]);
            // healTarget was set by RateAction while this heal was being rated.
            if (action.GetComponent<ActionHeal>() != null)
                healTarget.AI.WillReceiveHeal = true;
        }
        else
            action = GameController.Instance.Combat.DefaultActions[0].GetComponent<BaseAction>();
        
        ActionDamage damage = action.GetComponent<ActionDamage>();
        HitsCount = 0;
        if (damage != null)
        {
            // Reads BaseStats rather than CurrentStats, so level and buffs do not change
            // DamageScore. Example: multiplicator 1.5, two hit timings and base attack 4 give 12.
            float baseStat = damage.Type == EDamageType.Physical ? monster.BaseStats.attack : monster.BaseStats.magic;
            DamageScore = damage.DamageMultiplicator * damage.HitTimings.Count * baseStat;
            HitsCount = damage.HitTimings.Count;
        }
        else
            DamageScore = 0;

        // Buff and heal counts replace the hit count when present; the heal count wins if an
        // action has all three parts.
        ActionBuff buff = action.GetComponent<ActionBuff>();
        if (buff != null)
            HitsCount = buff.Buffs.Count;

        ActionHeal heal = action.GetComponent<ActionHeal>();
        if (heal != null)
            HitsCount = heal.HealTimings.Count;

        // The fallback default action is charged against the budget as well.
        virtualMana -= action.GetManaCost(monster);

        return action;
    }

    /// <summary>
    /// A score of -1 rejects an action. Heals and attacks score about action.Mana / 1000 plus
    /// noise, while a buff that passes its roll scores about 1.
    /// </summary>
    private float RateAction(BaseAction action)
    {
        //no mana - no action
        if (action.GetManaCost(monster) > virtualMana)
            return -1.0f;

        //if this monster already picked an action of the same action line, don't use it
        foreach(MonsterAIManager.ActionPoolEntry entry in CombatController.Instance.MonsterAI.ActionPool)
        {
            if (entry.Monster == monster && entry.PickedAction.IsSameActionLine(action))
                return -1.0f;
        }

        if (action.GetComponent<ActionHeal>() != null)
        {
            float maxResult = 0.0f;
            if (PlayerController.Instance.Monsters.Active.Count == 1)
                return -1.0f;

            foreach (Monster enemy in CombatController.Instance.Enemies)
            {
                float healthPercent = (float)enemy.CurrentHealth / enemy.MaxHealth;
                if (!enemy.IsDead() && !enemy.AI.WillReceiveHeal && healthPercent < 0.75f)
                {
                    // Example: Mana 100 on an ally at 50% health gives 0.1 + noise - 0.05 - 0.05,
                    // which is between 0 and 0.1.
                    float result = action.Mana / 1000.0f + Random.Range(0.0f, 0.1f) - 0.1f * healthPercent - 0.05f;
                    if (result > maxResult)
                    {
                        maxResult = result;
                        // healTarget changes only when this score beats the best rating PickAction
                        // has seen so far.
                        if (result > highestRating)
                            healTarget = enemy;
                    }
                }
            }

            return maxResult;
        }

        ActionBuff buff = action.GetComponent<ActionBuff>();
        if (buff != null)
        {
            if (action.TargetType == ETargetType.AllAllies)
            {
                int allEnemies = 0;
                int hasBuff = 0;
                foreach (BuffManager.BuffType type in buff.Buffs)
                {
                    foreach (Monster enemy in CombatController.Instance.Enemies)
                    {
                        if (!enemy.IsDead())
                        {
                            allEnemies++;

                            if (enemy.BuffManager.HasBuff(type))
                                hasBuff++;
                        }
                    }
                }

                //only use this skill if less than half of the enemy team have the buff already
                if (hasBuff >= allEnemies / 2.0f)
                    return -1.0f;
            }
            else
            {
                //only use this skill if at least one enemy in the team doesn't have the buff already
                bool found = false;
                foreach (Monster enemy in CombatController.Instance.Enemies)
                {
                    if (!enemy.IsDead())
                    {
                        bool hasAnyBuff = false;
                        foreach (BuffManager.BuffType type in buff.Buffs)
                        {
                            if (enemy.BuffManager.HasBuff(type))
                            {
                                hasAnyBuff = true;
                                break;
                            }
                        }
                        if (!hasAnyBuff)
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                    return -1.0f;
            }


            //only one instance of the exact same action possible
            foreach (MonsterAIManager.ActionPoolEntry entry in CombatController.Instance.MonsterAI.ActionPool)
            {
                if (entry.PickedAction == action)
                    return -1.0f;
            }

            // Chance is 0.7 at TurnCount 0, 0.4 at 1 and 0.1 at 2. At 3 it is -0.2, and no roll
            // passes.
            float value = 0.7f - BuffChanceDropPerTurn * CombatController.Instance.TurnCount;
            float chance = Random.Range(0.0f, 1.0f) <= value ? 1.0f : -1.0f;

            // A passed roll scores 1.0 to 1.1, which beats any heal or attack unless that action's
            // Mana is above 950.
            return chance + Random.Range(0.0f, 0.1f);
        }

        // Pure shield actions carry a 0.02 lower offset than attacks, so they lose close ties.
        if (action.GetComponent<ActionShield>() != null && action.GetComponent<ActionDamage>() == null)
            return action.Mana / 1000.0f + Random.Range(0.0f, 0.1f) - 0.09f;

        return action.Mana / 1000.0f + Random.Range(0.0f, 0.1f) - 0.07f;
    }

    private ITargetable PickEnemyTarget()
    {
        int count = GameController.Instance.Combat.PlayerMonsters.Count;
        // Rolls again until it hits a living player monster.
        Monster next = GameController.Instance.Combat.PlayerMonsters[Random.Range(0, count)];
        while (next.IsDead())
            next = GameController.Instance.Combat.PlayerMonsters[Random.Range(0, count)];
        return next;
    }

    private ITargetable PickAllyTarget(BaseAction action)
    {
        // A heal goes to the ally it was picked for, while that ally lives.
        if (action.GetComponent<ActionHeal>() != null && healTarget != null && !healTarget.IsDead())
            return healTarget;

        int count = GameController.Instance.Combat.Enemies.Count;
        Monster pickedTarget = null;
        // This local shadows the field. Starting at -1 means the first living ally is accepted,
        // and the result is null only if no ally is alive.
        float highestRating = -1.0f;
        foreach (Monster target in CombatController.Instance.Enemies)
        {
            if (target.IsDead())
                continue;

            float rating = 0.0f;

            if (action.GetComponent<ActionHeal>() != null)
            {
                // Lower health rates higher. An ally at 30% health scores 0.7 to 0.8.
                rating = 1.0f - (float)target.CurrentHealth / target.MaxHealth + Random.Range(0.0f, 0.1f);
            }
            else if (action.GetComponent<ActionBuff>() != null)
            {
                foreach (BuffManager.BuffType type in action.GetComponent<ActionBuff>().Buffs)
                {
                    if (target.BuffManager.HasBuff(type))
                    {
                        // An ally that already has one of the buffs scores 0.001 to 0.1. That is
                        // nonzero, so the check below skips it, and lower than any ally without
                        // the buff whose DifficultyRating is at least 1.
                        rating = Random.Range(0.001f, 0.1f);
                        break;
                    }
                }

                if (rating == 0)
                    rating = (float)target.CurrentHealth / target.MaxHealth + target.DifficultyRating * 0.15f + Random.Range(0.0f, 0.4f);
            }
            else
                rating = Random.Range(0.0f, 1.0f);

            if (rating > highestRating)
            {
                highestRating = rating;
                pickedTarget = target;
            }
        }

        return pickedTarget;
    }
}
