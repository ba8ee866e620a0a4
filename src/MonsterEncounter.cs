/*
 * A placed encounter trigger. It picks an enemy config, either randomly from RandomMonsters or
 * PredefinedMonsters. AutoStart encounters pre-spawn their enemies in Start and begin combat on
 * player contact; others spawn when StartCombat is called. The player and enemies stand
 * ContrahentsDistance apart around this object, and the enemy side follows the player's x unless
 * overrideDirection is set. determinedEnemies is shared state: set when spawning, reused by
 * StartCombat, repositioned by Update, and cleared by SetCompleted or a failed manual fight. Wins
 * on AutoStart encounters are saved per scene so they are not spawned again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterEncounter : Interactable {
    public delegate void EncounterCompletedDelegate(bool wonCombat);

    public bool AutoStart = true;
    public EncounterConfig PredefinedMonsters;
    public GameObject RandomMonsters;
    public EncounterCompletedDelegate OnEncounterCompleted;
    public NPC Trainer;
    public EEncounterType EncounterType;
    /// <summary>
    /// Each side stands half this distance from the encounter, which is 80 units by default.
    /// </summary>
    public float ContrahentsDistance = 160;

    /// <summary>
    /// A value above 0 replaces the level of a random config only. A non-zero overrideDirection
    /// fixes the side instead of following the player.
    /// </summary>
    public int overrideLevel;
    public int overrideDirection;

    protected bool wasTriggered;
    /// <summary>
    /// When this is non-null, enemies already exist, and StartCombat reuses them instead of
    /// spawning.
    /// </summary>
    protected List<Monster> determinedEnemies;
    protected int spawnedDirection;

    public override bool CanInteract() {
        return false;
    }

    public bool IsChampion {
        get { return EncounterType == EEncounterType.Champion || EncounterType == EEncounterType.ChampionChallenge; }
    }

    public bool IsChampionChallenge {
        get { return EncounterType == EEncounterType.ChampionChallenge; }
    }

    public bool IsInfinityArena {
        get { return EncounterType == EEncounterType.InfinityArena; }
    }

    [Serializable]
    public class EncounterConfig {
        public int level;
        public float weight;
        public GameObject[] Monster;

        public EncounterConfig() { }

        public void SetDefaults() {
            level = 1;
            weight = 1;
            Monster = new GameObject[3];
        }
    }

    public override void PlayerContact() {
        if (!AutoStart) { return; }
        // wasTriggered blocks a second start after a win, or after Start finds the encounter
        // already solved.
        if (!wasTriggered) {
            StartCombat();
        }
    }

    public void StartCombat() {
        CombatController.Instance.Direction = GetDirection();
        if (determinedEnemies == null) {
            EncounterConfig config = DetermineEnemy();
            Vector3 enemyPos = GetEnemyPos();
            spawnedDirection = GetDirection();
            determinedEnemies = CombatController.Instance.SetupEnemies(config, enemyPos, true, IsChampion);
        }
        // The player goes on the opposite side from the enemies. With direction 1, the player is
        // at x-80 and the enemies at x+80.
        Vector3 playerPos = transform.position + Vector3.left * ContrahentsDistance / 2 * GetDirection();

        RaycastHit2D hitPl = Utils.CheckForGround(playerPos);
        RaycastHit2D hitMon = Utils.CheckForGround(GetEnemyPos());
        // Combat starts only if ground is found under both positions. Otherwise, the call does
        // nothing and any spawned enemies remain.
        if (hitPl.collider != null && hitMon.collider != null) {
            playerPos.y = hitPl.point.y;
            CombatController.Instance.StartCombat(playerPos, GetEnemyPos(), determinedEnemies, this);
        }
    }

    public void SetCompleted() {
        if (AutoStart) {
            wasTriggered = true;
            ProgressManager.Instance.AddRecentlySolvedEncounter(GameController.Instance.CurrentSceneName, ID);
        }
        if (OnEncounterCompleted != null) { OnEncounterCompleted(true); }
        // Clearing the enemies makes the next StartCombat spawn a fresh config.
        determinedEnemies = null;
    }

    public void FailedCombat() {
        if (OnEncounterCompleted != null) { OnEncounterCompleted(false); }
        // After a loss, AutoStart encounters keep their spawned enemies. Manual ones drop them and
        // respawn on the next start.
        if (!AutoStart) {
            determinedEnemies = null;
        }
    }

    protected override void Start() {
        base.Start();
        if (GameController.Instance == null) { return; }
        // A champion already killed removes the encounter. The champion is identified by its first
        // predefined monster.
        if (EncounterType == EEncounterType.Champion && ProgressManager.Instance.WasChampionKilled(PredefinedMonsters.Monster[0].GetComponent<Monster>())) {
            gameObject.SetActive(false);
            return;
        }
        if (AutoStart) {
            if (ProgressManager.Instance.ContainsRecentEncounter(GameController.Instance.CurrentSceneName, ID)) {
                wasTriggered = true;
            }
            else {
                EncounterConfig config = DetermineEnemy();
                // A null config leaves the encounter without pre-spawned enemies.
                if (config == null) { return; }
                spawnedDirection = GetDirection();
                CombatController.Instance.Direction = spawnedDirection;
                determinedEnemies = CombatController.Instance.SetupEnemies(config, GetEnemyPos(), false, IsChampion);
            }
        }
    }

    #region Pre-Combat

    private int GetDirection() {
        if (overrideDirection != 0) {
            return overrideDirection;
        }
        // Unity's Mathf.Sign returns 1 for 0, so a player at exactly the same x counts as
        // direction 1.
        return (int)Mathf.Sign(transform.position.x - PlayerController.Instance.transform.position.x);
    }

    private Vector3 GetEnemyPos() {
        Vector3 pos = transform.position + Vector3.right * ContrahentsDistance / 2 * GetDirection();
        RaycastHit2D hit = Utils.CheckForGround(pos);
        // If no ground is found, the unadjusted y is kept.
        if (hit.collider != null) {
            pos.y = hit.point.y;
        }
        return pos;
    }

    private EncounterConfig DetermineEnemy() {
        if (RandomMonsters != null) {
            MonsterEncounterDefine define = RandomMonsters.GetComponent<MonsterEncounterDefine>();

            EncounterConfig config = define.GetRandomConfig();
            if (overrideLevel > 0) {
                config.level = overrideLevel;
            }
            return config;
        }

        return PredefinedMonsters;
    }

    #endregion

    #region Drawing

    private void Update() {
        // When the player crosses to the other side, the stored direction is updated and the
        // existing enemies are moved to the new side.
        if (determinedEnemies != null && spawnedDirection != GetDirection()) {
            spawnedDirection = GetDirection();
            CombatController.Instance.Direction = spawnedDirection;
            CombatController.Instance.SetupEnemyPositions(determinedEnemies, GetEnemyPos());
        }
    }

    #endregion
}
