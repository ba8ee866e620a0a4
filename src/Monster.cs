/*
 * Holds one monster's stats, health, mana, shield, level and experience, and carries out its side
 * of combat. CalculateCurrentStats rebuilds currentStats in a fixed order: level-scaled base stats
 * first, then the skill, equipment, buff, meal and team hooks, then the multipliers. LevelUp, Feed
 * and LoadGame each call it again. Combat code queues upkeep triggers, and Update runs them one at
 * a time, each gated by UpkeepTriggerDelay. Hit, Heal, AddShield and ModifyMana change the pools
 * and spawn floating numbers. Awake has to run before any other method, because it fetches the
 * components and creates the lists they use.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Monster as a Unit
 * decides
 * - animations
 */

public class Monster : Referenceable, ITargetable, ISelectionViewSelectable, IMenuListDisplayable
{
    public string Name;
    public MonsterBaseStats baseStats;
    public Vector2 PortraitOffset;
    public List<GameObject> RewardsCommon;
    public List<GameObject> RewardsRare;
    public float FlyingOffset;

    /// <summary>
    /// Gold and experience rewards read this as a fraction of GameDefines.DifficultyRatingCount to
    /// choose a point between fixed bounds. The enemy AI also adds 0.15 per point when it rates
    /// buff targets.
    /// </summary>
    public int DifficultyRating = 1;
    public float ArmyRating = 1;

    /// <summary>
    /// CalculateCurrentStats rebuilds this. MaxHealth, MaxMana and ManaRegeneration read from it,
    /// so they keep old values until that method runs again after a change to level, skills,
    /// equipment, buffs or meals.
    /// </summary>
    private MonsterStats currentStats;
    /// <summary>
    /// Seconds left in the hit reaction. Update counts it down and puts a living monster back to
    /// idle when it reaches zero.
    /// </summary>
    private float hitTime;
    /// <summary>
    /// A first-in, first-out queue of upkeep effects. Update runs and removes the front entry at
    /// most once per frame, and only after UpkeepTriggerDelay has run out.
    /// </summary>
    private List<AbstractUpkeepTrigger> upkeepTriggers;

    public int StartLevel = 1;
    public bool ShowParticlesInMenus = true;

    public MonsterStats CurrentStats
    {
        get { return currentStats; }
        set { currentStats = value; }
    }

    public MonsterBaseStats BaseStats
    {
        get { return baseStats; }
    }

    public MonsterBaseStats CalculatedBaseStats { get; set; }
    public int CurrentHealth { get; set; }
    public int Shield { get; set; }
    public int MaxHealth
    {
        get { return currentStats.health; }
    }
    public int CurrentMana { get; set; }
    public int MaxMana
    {
        get { return currentStats.mana; }
    }
    public int ManaRegeneration
    {
        get { return currentStats.manaRegeneration; }
    }
    public Vector3 CombatPos { get; set; }

    public MonsterStateManager StateManager { get; protected set; }
    public SkillManager SkillManager { get; protected set; }
    public EquipmentManager Equipment { get; protected set; }
    public bool FinishedTurn { get; set; }
    public int ActionCount { get; set; }
    public bool BelongsToPlayer { get; set; }
    public int Direction { get; set; }
    public BaseAction CurrentAction { get; set; }
    public ITargetable ActionTarget { get; protected set; }
    public tk2dClippedSprite Sprite { get; protected set; }
    public HealthBar HealthBar { get; set; }
    public int Level { get; set; }
    public int CurrentExp { get; set; }
    public int ExpNeeded { get; set; }
    public tk2dSpriteAnimator Animator { get; protected set; }
    public MonsterSelectedView SelectedView { get; protected set; }
    public BuffManager BuffManager { get; protected set; }
    public MonsterAI AI { get; set; }
    /// <summary>
    /// Update lowers this every frame, even when the queue is empty, so it goes negative while
    /// idle. Triggers set it to space out the next queued one.
    /// </summary>
    public float UpkeepTriggerDelay { get; set; }
    public List<ParticleSystem> ParticleEffects { get; set; }
    /// <summary>
    /// Newest meal first, trimmed to three entries by Feed. CalculateCurrentStats applies every
    /// entry.
    /// </summary>
    public List<Food> RecentMeals { get; set; }


    #region Unity Function Calls
    /// <summary>
    /// BuffManager is added here rather than fetched, so each monster gets its own. Only direct
    /// children are scanned for particle systems.
    /// </summary>
    private void Awake()
    {
        StateManager = GetComponent<MonsterStateManager>();
        SkillManager = GetComponent<SkillManager>();
        Sprite = GetComponent<tk2dClippedSprite>();
        Animator = GetComponent<tk2dSpriteAnimator>();
        Equipment = GetComponent<EquipmentManager>();
        BuffManager = gameObject.AddComponent<BuffManager>();
        upkeepTriggers = new List<AbstractUpkeepTrigger>();
        RecentMeals = new List<Food>();
        Direction = 1;
        ParticleEffects = new List<ParticleSystem>();
        foreach (Transform child in transform)
        {
            ParticleSystem ps = child.GetComponent<ParticleSystem>();
            if (ps != null)
                ParticleEffects.Add(ps);
        }

    }

    // Use this for initialization
    void Start()
    {
        Animator.Play("idle");
    }

    // Update is called once per frame
    void Update()
    {
        UpkeepTriggerDelay -= Time.deltaTime;
        if (upkeepTriggers.Count > 0 && UpkeepTriggerDelay <= 0)
        {
            // A trigger that sets UpkeepTriggerDelay holds back the one behind it.
            // UpkeepRegenerateMana sets it to 0.5, so the next trigger waits half a second.
            upkeepTriggers[0].Execute(this);
            upkeepTriggers.RemoveAt(0);
        }

        if (hitTime > 0)
        {
            hitTime -= Time.deltaTime;
            if (hitTime <= 0 && CurrentHealth > 0)
            {
                Animator.Play("idle");
            }
        }
    }
    #endregion

    public float GetStat(EStat stat)
    {
        return currentStats.GetStat(stat);
    }

    public void StartCombat(int index)
    {
        // Each index starts the idle clip 0.2 seconds further in, so monsters in a row do not
        // animate in step. Index 3 starts at 0.6.
        Animator.PlayFrom("idle", index * 0.2f);

        // The selection view is created once, and only for player monsters. StartAction calls
        // Select on it for them.
        if (SelectedView == null && BelongsToPlayer)
        {
            SelectedView = gameObject.AddComponent<MonsterSelectedView>();
            SelectedView.Init(this);
        }
    }

    public void StartCombatEffects()
    {
        SkillManager.OnCombatStart();
        Equipment.OnCombatStart();
    }

    public void StartCombatRound()
    {
        FinishedTurn = false;
        ActionCount = 0;

        if (IsDead())
            return;
    }

    /// <summary>
    /// On the first turn, mana regeneration and skill upkeep are skipped. Mana regeneration goes in
    /// at index 0, ahead of anything already queued, and the arena buff is appended at the end. The
    /// delay is armed only if something is queued once BuffManager.TriggerUpkeepEffects has run;
    /// otherwise UpkeepTriggerDelay keeps its previous value.
    /// </summary>
    public void TriggerUpkeepEffects(float delay, bool firstTurn)
    {
        if (!firstTurn)
        {
            AddUpkeepTrigger(UpkeepRegenerateMana, 0);
            SkillManager.OnMonsterUpkeep();
        }

        if(CombatController.Instance.CurrentEncounter.EncounterType == EEncounterType.InfinityArena)
        {
            AddUpkeepTrigger(AddInfinityBuff, -1);
        }

        BuffManager.TriggerUpkeepEffects();

        if (upkeepTriggers.Count > 0)
            UpkeepTriggerDelay = delay;
    }

    public void UpkeepRegenerateMana(Monster monster)
    {
        ModifyMana(ManaRegeneration, true);
        UpkeepTriggerDelay = 0.5f;
    }

    protected void AddInfinityBuff(Monster monster)
    {
        BuffManager.AddSpecialBuff(BuffManager.ESpecialBuff.Infinity);

        GameObject effect = Instantiate(Prefabs.Instance.InfinityBuffEffect);
        // Offsets the effect by -3 on z from the monster's position.
        effect.transform.position = monster.transform.position + new Vector3(0.0f, 0.0f, -3.0f);
        effect.AddComponent<ParticleAutoDestroyer>();

        UpkeepTriggerDelay = 0.5f;
    }

    /// <summary>
    /// priority is a queue index. A value of -1, or any value past the end, appends the trigger;
    /// any other value inserts it at that index, ahead of the entries behind it. With three
    /// triggers queued, priority 0 runs first and 5 runs last.
    /// </summary>
    public void AddUpkeepTrigger(UpkeepTrigger.UpkeepTriggerFunction trigger, int priority = -1)
    {
        if (priority == -1 || priority > upkeepTriggers.Count)
            upkeepTriggers.Add(new UpkeepTrigger(trigger));
        else
            upkeepTriggers.Insert(priority, new UpkeepTrigger(trigger));
    }

    /// <summary>
    /// Uses the same placement rule as the delegate overload, for a trigger object that is already
    /// built.
    /// </summary>
    public void AddUpkeepTrigger(AbstractUpkeepTrigger trigger, int priority = -1)
    {
        if (priority == -1 || priority > upkeepTriggers.Count)
            upkeepTriggers.Add(trigger);
        else
            upkeepTriggers.Insert(priority, trigger);
    }

    /// <summary>
    /// True while a trigger is waiting, or while the spacing delay set by the last one is still
    /// positive.
    /// </summary>
    public bool HasUnresolvedUpkeepTrigger()
    {
        return upkeepTriggers.Count > 0 || UpkeepTriggerDelay > 0;
    }

    /// <summary>
    /// Each call counts toward currentStats.actionCount, and FinishedTurn is set once that count is
    /// reached. With actionCount 2, the second call finishes the turn. The mana cost from
    /// GetManaCost is subtracted here with no check or clamp.
    /// </summary>
    public void StartAction(BaseAction action, ITargetable target)
    {
        CurrentAction = action;
        ActionTarget = target;
        StateManager.StartAction();
        ActionCount++;
        if (ActionCount >= currentStats.actionCount)
            FinishedTurn = true;
        CurrentMana -= CurrentAction.GetManaCost(this);

        // Relies on StartCombat having created SelectedView for player monsters.
        if (BelongsToPlayer)
            SelectedView.Select(false);

        if (BelongsToPlayer)
            GameController.Instance.Combat.CombatResult.ActionStarted(this);
    }

    public float GetDamageReduction()
    {
        // Damage reduction as a fraction that approaches 1 as defense grows, with level raising
        // the bar. Example: Level 10 and defense 110 give 110 / (22 * 5 + 110) = 0.5.
        return (float)CurrentStats.defense / ((Level + 12) * 5 + CurrentStats.defense);
    }

    public void CalculateCurrentStats()
    {
        // Starts from the prefab base stats so SkillManager.CalculateBaseStats can work on them
        // before the level scaling below reads them.
        CalculatedBaseStats = BaseStats;

        SkillManager.CalculateBaseStats();

        // Example at Level 5 (levelMulti 15): base health 2 gives round(5 * 15 * 2) = 150, base
        // attack 4 gives 4 * 15 / 2 = 30, and base defense 3 gives 3 * 15 * 6 / 10 = 27.
        int levelMulti = 10 + Level;
        currentStats.health = Mathf.RoundToInt((3.0f + CalculatedBaseStats.health) * levelMulti * 2.0f);
        currentStats.attack = CalculatedBaseStats.attack * levelMulti / 2;
        currentStats.magic = CalculatedBaseStats.magic * levelMulti / 2;
        currentStats.defense = CalculatedBaseStats.defense * levelMulti * 6 / 10;
        currentStats.critChance = 0.1f;
        currentStats.critDamage = 1.5f;
        // Mana and regeneration share one formula, with regeneration at half. At Level 5 with base
        // mana 5: 15 * 60 / 10 = 90 mana and 15 * 60 / 20 = 45 regeneration.
        currentStats.mana = Mathf.RoundToInt((10 + CalculatedBaseStats.mana) * (50 + Level * 2) / 10);
        currentStats.manaRegeneration = Mathf.RoundToInt((10 + CalculatedBaseStats.mana) * (50 + Level * 2) / 20);

        // Every multiplier is reset to neutral on each rebuild. The hooks below can therefore
        // change them without the changes building up across repeated calls.
        currentStats.damageMultiplicator = 1.0f;
        currentStats.damageReduction = 1.0f;
        currentStats.healthMulti = 1.0f;
        currentStats.manaMulti = 1.0f;
        currentStats.attackMulti = 1.0f;
        currentStats.magicMulti = 1.0f;
        currentStats.defenseMulti = 1.0f;
        currentStats.critChanceMulti = 1.0f;
        currentStats.critDamageMulti = 1.0f;
        currentStats.healMultiplicator = 1.0f;
        currentStats.manaRegenerationMulti = 1.0f;
        currentStats.actionCount = 1;
        currentStats.poisonMultiplicator = 1.0f;
        currentStats.ExpMultiplicator = 1.0f;
        currentStats.GoldMultiplicator = 1.0f;
        currentStats.DifficultyRatingBonus = 0.0f;


        // Enemy monsters gain flat attack and magic by level tier. At Level 25, tier is 2 and
        // levelMulti is 35, so both stats gain 70.
        if (!BelongsToPlayer)
        {
            int tier = 1;
            if (Level > 50)
                tier = 4;
            else if (Level > 30)
                tier = 3;
            else if (Level > 20)
                tier = 2;
            currentStats.attack += levelMulti * tier;
            currentStats.magic += levelMulti * tier;
        }

        // These hooks run before the multipliers are applied. Anything they add to the stats or
        // write into the multiplier fields is therefore scaled by the rounding step below.
        Equipment.CalculateMonsterStats();
        SkillManager.CalculateCurrentStats();
        BuffManager.CalculateCurrentStats();

        foreach (Food food in RecentMeals)
            food.CalculateMonsterStats(this);

        // Only during combat do the monsters returned by GetAssociatedMonsters apply their team
        // skills to this one.
        if (GameController.Instance.GameState.State.IsState(GameStateManager.GameStates.Combat))
        {
            List<Monster> monsters = GameController.Instance.Combat.GetAssociatedMonsters(this);
            foreach (Monster monster in monsters)
                monster.SkillManager.CalculateTeamMonsterStats(this);
        }

        // Integer stats are rounded after scaling; the crit values stay fractional.
        currentStats.health = Mathf.RoundToInt(currentStats.health * currentStats.healthMulti);
        currentStats.mana = Mathf.RoundToInt(currentStats.mana * currentStats.manaMulti);
        currentStats.attack = Mathf.RoundToInt(currentStats.attack * currentStats.attackMulti);
        currentStats.magic = Mathf.RoundToInt(currentStats.magic * currentStats.magicMulti);
        currentStats.defense = Mathf.RoundToInt(currentStats.defense * currentStats.defenseMulti);
        currentStats.critChance = currentStats.critChance * currentStats.critChanceMulti;
        currentStats.critDamage = currentStats.critDamage * currentStats.critDamageMulti;
        currentStats.manaRegeneration = Mathf.RoundToInt(currentStats.manaRegeneration * currentStats.manaRegenerationMulti);


        // This runs after the multipliers, so its changes are not scaled by them.
        SkillManager.CalculateCurrentStatsPostMultiplication();

        // Extra health scaling for enemies. At Level 10: min(2.5, 2.0) = 2.0, times 1.1 = 2.2,
        // plus 1.0 gives a 3.2 factor. At Level 20: 2.5 * 1.1 + 2.0 = 4.75.
        if (!BelongsToPlayer)
        {
            float healthMulti = Mathf.Min(2.5f, 1 + Level * 0.1f);
            if (Level > 5)
                healthMulti *= 1.1f;
            currentStats.health = Mathf.RoundToInt(currentStats.health * (healthMulti + Level * 0.1f));
        }
    }

    public void Recover()
    {
        BuffManager.RemoveAllBuffs();
        // Relies on currentStats already being calculated, because MaxHealth and MaxMana read from
        // it.
        CurrentHealth = MaxHealth;
        CurrentMana = MaxMana;
    }

    /// <summary>
    /// Experience beyond the current level is carried over by recursion. Example: Level 1 needs 50.
    /// With CurrentExp 40 and 30 added, 10 fills the level, LevelUp sets ExpNeeded to 62, and the
    /// other 20 is added to the new level.
    /// </summary>
    public void AddExp(int expAmount)
    {
        // Level 15 is the cap. No experience is gained at or above it, which also ends the
        // recursion below.
        if (Level >= 15)
            return;

        int remainder = 0;
        if (CurrentExp + expAmount > ExpNeeded)
        {
            remainder = expAmount - (ExpNeeded - CurrentExp);
            expAmount = ExpNeeded - CurrentExp;
        }

        CurrentExp += expAmount;
        if (CurrentExp == ExpNeeded)
            LevelUp();

        if (remainder > 0)
            AddExp(remainder);        
    }

    /// <summary>
    /// SkillPoints is overwritten with Level - 1, matching the one point LevelUp grants per level
    /// from 1. CurrentExp and the stats are left as they are.
    /// </summary>
    public void SetLevel(int level)
    {
        Level = level;
        SkillManager.SkillPoints = Level - 1;
        ExpNeeded = CalculateNeededExperience(Level);
    }

    private void LevelUp()
    {
        Level += 1;
        SkillManager.SkillPoints += 1;
        CurrentExp = 0;
        ExpNeeded = CalculateNeededExperience(Level);
        CalculateCurrentStats();
    }

    /// <summary>
    /// Grows 25% per level and is truncated. Level 1 needs 50, level 2 needs 62 and level 3 needs
    /// 78.
    /// </summary>
    public static int CalculateNeededExperience(int level)
    {
        return (int)(40 * Mathf.Pow(1.25f, level));
    }

    /// <summary>
    /// Example: Level 4 with GoldMultiplicator 1 and DifficultyRating at half of
    /// DifficultyRatingCount gives 9 * 3.0 = 27 gold. Mathf.Lerp clamps the fraction, so the factor
    /// stays between 2.5 and 3.5.
    /// </summary>
    public int GetGoldReward()
    {
        float gold = (5.0f + Level) * CurrentStats.GoldMultiplicator;
        gold *= Mathf.Lerp(2.5f, 3.5f, (float)DifficultyRating / GameDefines.DifficultyRatingCount);
        return Mathf.RoundToInt(gold);
    }

    /// <summary>
    /// Example: Level 5 gives 5 * 1.22^5 ≈ 13.5. The low-level factor of 1.15 raises it to ≈ 15.5,
    /// and at half difficulty with multiplicator 1 it truncates to 15. Level 1 instead uses 6.1 *
    /// 2.1 ≈ 12.8.
    /// </summary>
    public int GetExpReward()
    {
        float expBase = 5 * Mathf.Pow(1.22f, Level);
        if (Level == 1)
            expBase *= 2.1f;
        else if (Level < 10)
            expBase *= Mathf.Lerp(1.3f, 1.0f, Level / 10.0f);
        expBase *= Mathf.Lerp(0.8f, 1.2f, (float)DifficultyRating / GameDefines.DifficultyRatingCount);
        expBase *= CurrentStats.ExpMultiplicator;
        return (int)expBase;
    }

    /// <summary>
    /// Clamps health to the range 0 to MaxHealth.
    /// </summary>
    public void ModifyHealth(int healthDelta)
    {
        CurrentHealth += healthDelta;

        if (CurrentHealth > MaxHealth)
            CurrentHealth = MaxHealth;

        if (CurrentHealth < 0)
            CurrentHealth = 0;
    }

    /// <summary>
    /// Shield stacks with no cap here, and Hit takes damage from it before health.
    /// </summary>
    public void AddShield(Monster source, int shield)
    {
        GameObject go = Instantiate(Prefabs.Instance.DamageShield);
        DamageNumber number = go.GetComponent<DamageNumber>();
        number.InitDamage(shield, -Direction);

        Vector3 pos = transform.position;
        pos.z -= 50;
        go.transform.position = pos;

        GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXHealApply, 0.8f, 1.0f);

        Shield += shield;

        AnimElement.PlayAnimElement(Prefabs.Instance.ShieldProc, transform.position);

        SkillManager.OnReceiveShield(source, shield);
    }

    /// <summary>
    /// The floating number shows healValue as given, not the amount left after ModifyHealth clamps
    /// to MaxHealth.
    /// </summary>
    public void Heal(int healValue, bool playSFX = true)
    {
        ModifyHealth(healValue);

        SkillManager.OnHeal(this);

        GameObject go = Instantiate(Prefabs.Instance.DamageHeal);
        DamageNumber number = go.GetComponent<DamageNumber>();
        number.InitDamage(healValue, -Direction);

        Vector3 pos = transform.position;
        pos.z -= 50;
        go.transform.position = pos;

        if(playSFX)
            GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXHealApply, 0.8f, 1.0f);
    }

    public bool TryDodging(EDamageType damageType)
    {
        return BuffManager.TryDodging(damageType);
    }

    /// <summary>
    /// The floating number appears for losses as well as gains, but the sound plays only for gains.
    /// </summary>
    public void ModifyMana(int manaDelta, bool showNumber)
    {
        if (showNumber)
        {
            if(manaDelta > 0)
                SFXController.Instance.PlaySFX(SFXController.Instance.SFXRecoverMana, 1.0f, 1.0f);

            GameObject go = Instantiate(Prefabs.Instance.DamageMana);
            DamageNumber number = go.GetComponent<DamageNumber>();
            number.InitDamage(manaDelta, -Direction);

            Vector3 pos = transform.position;
            pos.z -= 50;
            go.transform.position = pos;
        }

        CurrentMana += manaDelta;

        // Mana is clamped to the range 0 to MaxMana, like health.
        if (CurrentMana > MaxMana)
            CurrentMana = MaxMana;

        if (CurrentMana < 0)
            CurrentMana = 0;
    }

    public void Hit(int damage, bool isCritical, EElement element, float flashDuration, bool triggerCombo = true)
    {
        GameObject go = null;
        if (isCritical && damage > 0)
            go = Instantiate(Prefabs.Instance.DamageCritical);
        else
            go = Instantiate(Prefabs.Instance.DamageNormal);
        DamageNumber number = go.GetComponent<DamageNumber>();
        number.InitDamage(damage, -Direction);

        Vector3 pos = transform.position;
        pos.z -= 50;
        go.transform.position = pos;

        // Combo and colour flash happen only for positive damage. Elements outside the switch keep
        // the white default.
        if (damage > 0)
        {
            if (triggerCombo)
                GameController.Instance.Combat.ComboMeter.TriggerHit();

            Color flashColor = Color.white;
            switch (element)
            {
                case EElement.Neutral:
                    flashColor = new Color(0.85f, 0.85f, 0.85f, 1.0f);
                    break;
                case EElement.Fire:
                    flashColor = new Color(1.0f, 0.75f, 0.5f, 1.0f);
                    break;
                case EElement.Water:
                    flashColor = new Color(0.5f, 0.75f, 1.0f, 1.0f);
                    break;
                case EElement.Wind:
                    flashColor = new Color(0.75f, 1.0f, 0.5f, 1.0f);
                    break;
                case EElement.Earth:
                    flashColor = new Color(0.9f, 0.9f, 0.6f, 1.0f);
                    break;
            }

            if (flashDuration > 0.0f)
                ColorTween.StartTween(gameObject, Color.gray, flashColor, flashDuration, ColorTween.Type.PulseOnce, 0, false, 0, false);
        }

        if (isCritical)
            GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMonsterHitCritical, 1.0f, 1.0f);
        else
            GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMonsterHit, 1.0f, 1.0f);

        // For enemies, damage beyond the remaining health adds a third of its share of MaxHealth
        // to OverkillDamagePercent. Example: 60 damage on 20 health with MaxHealth 120 adds 40 /
        // 120 / 3 ≈ 0.11. Health is read before the shield below reduces the damage.
        if (!BelongsToPlayer)
        {
            if (CurrentHealth < 0)
                CombatController.Instance.CombatResult.OverkillDamagePercent += (float)damage / MaxHealth / 3.0f;
            if (CurrentHealth - damage < 0)
                CombatController.Instance.CombatResult.OverkillDamagePercent += (float)(damage - CurrentHealth) / MaxHealth / 3.0f;
        }

        // The shield absorbs first. 30 damage against shield 20 leaves 10 damage and shield 0; 10
        // damage against shield 20 leaves 0 damage and shield 10.
        if (Shield > 0)
        {
            int shieldReduction = damage;
            damage = Mathf.Max(0, damage - Shield);
            Shield = Mathf.Max(0, Shield - shieldReduction);
        }

        ModifyHealth(-damage);

        // A monster without a hit clip keeps its current clip, but hitTime still returns it to
        // idle after 0.5 seconds.
        if (Animator.GetClipByName("hit") != null)
            Animator.Play("hit");
        hitTime = 0.5f;
        
    
    }

    /// <summary>
    /// Dying starts only once, because IsDead also counts the dying animation. Queued upkeep
    /// triggers are dropped, and only a player monster's death makes the combat check whether it
    /// has ended.
    /// </summary>
    public void CheckDeath()
    {
        if (CurrentHealth <= 0 && !IsDead())
        {
            StateManager.StartDying();

            upkeepTriggers.Clear();

            if(BelongsToPlayer)
                GameController.Instance.Combat.CheckEndCombat();
        }
    }

    /// <summary>
    /// Health is not changed here. The revived monster gets one turn's mana regeneration without a
    /// floating number.
    /// </summary>
    public void Revive()
    {
        if (IsDead())
        {
            StateManager.Revive();

            ModifyMana(ManaRegeneration, false);
        }
    }

    /// <summary>
    /// The attacker is CombatController.Instance.CurrentMonster. For all-enemy actions the damage
    /// is precalculated against the whole enemy target, but only this monster's bar shows it.
    /// Actions without ActionDamage clear the preview.
    /// </summary>
    public void PreviewDamage(BaseAction action)
    {
        ActionDamage damage = action.GetComponent<ActionDamage>();
        if (damage != null)
        {
            ITargetable target = this;
            if(action.TargetType == ETargetType.AllEnemies)
                target = CombatController.Instance.TargetEnemies;
            int newDamage = damage.PrecalculateDamage(action, CombatController.Instance.CurrentMonster, target, this);
            HealthBar.ShowDamagePreview(newDamage);
        }
        else
            HealthBar.ClearPreview();
    }

    public bool IsDead()
    {
        return StateManager.IsDyingAnimation() || StateManager.State.IsState(MonsterStateManager.States.Dead);
    }

    public tk2dBaseSprite GetBoundingSprite()
    {
        return Sprite;
    }

    public Vector3 GetTargetPosition()
    {
        // One unit toward negative z from the monster's position.
        return transform.position - Vector3.forward;
    }


    /// <summary>
    /// New meals go to the front, and only the three newest are kept. Stats are rebuilt at once so
    /// the meal takes effect.
    /// </summary>
    public void Feed(Food food)
    {

        RecentMeals.Insert(0, food);
        if (RecentMeals.Count > 3)
            RecentMeals.RemoveAt(RecentMeals.Count - 1);

        CalculateCurrentStats();
    }

    /// <summary>
    /// Equipment and skills write their own parts into the same save data object.
    /// </summary>
    public void SaveGame(MonsterSaveGameData saveGameData)
    {
        saveGameData.Name = Name;
        saveGameData.ID = ID;
        saveGameData.Level = Level;
        saveGameData.CurrentExp = CurrentExp;
        saveGameData.RecentMeals.AddRange(RecentMeals);

        Equipment.SaveGame(saveGameData);
        SkillManager.SaveGame(saveGameData);
    }

    /// <summary>
    /// ExpNeeded is derived from Level rather than loaded. Meals are appended to whatever
    /// RecentMeals already holds.
    /// </summary>
    public void LoadGame(MonsterSaveGameData saveGameData)
    {
        Name = saveGameData.Name;
        ID = saveGameData.ID;
        Level = saveGameData.Level;
        CurrentExp = saveGameData.CurrentExp;
        ExpNeeded = CalculateNeededExperience(Level);
        if(saveGameData.RecentMeals != null)
            RecentMeals.AddRange(saveGameData.RecentMeals);
        Equipment.LoadGame(saveGameData);
        SkillManager.LoadGame(saveGameData);
        // The passives loaded last count in the stats too.
        CalculateCurrentStats();
    }
    #region IMenuListDisplayable implementation
    public string GetName()
    {
        return Name;
    }
    /// <summary>
    /// Menu lists get only the name; the info text and icon strings are empty.
    /// </summary>
    public string GetInfoText()
    {
        return string.Empty;
    }
    public string GetIcon()
    {
        return string.Empty;
    }
    public string GetIconInfo()
    {
        return string.Empty;
    }
    #endregion

}
