/*
 * Runs turn-based battles as a state machine. StartCombat places the player and enemies and enters
 * Intro, and SetupPlayerMonsters places the party, then starts the player's turn half a second
 * later. Each turn runs through Upkeep (timed upkeep effects), then MonsterTurn (the menu and
 * target selection for the player, MonsterAI for enemies), then ActionFinishedDelay or
 * MonsterDyingDelay before the next monster acts. CheckEndCombat is polled at these hand-offs:
 * victory runs VictoryScreen, ResultScreen and ExpScreen, where GrantReward pays out, while defeat
 * goes straight to EndCombat. OnEndCombatFinished then removes or revives enemies and either
 * returns to exploring or hands control back to the infinity arena.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CombatController : MonoBehaviour
{
	/// <summary>
	/// Phases driven by State; only some have update, duration or timeout handlers wired in Start,
	/// the rest are moved along by explicit SetState calls.
	/// </summary>
	public enum CombatStates 
	{	
		Inactive, 
		Intro, 
		Upkeep, 
		MonsterTurn, 
		MonsterDyingDelay,
		ActionFinishedDelay,
		VictoryScreen,
		ResultScreen,
		ExpScreen,
		EndCombat 
	};

	[SerializeField] private GameObject HealthBarPrefab;
	[SerializeField] private GameObject ChampionHealthBarPrefab;

	/// <summary>
	/// Resolves through GameController rather than a static field, so it is only valid once
	/// GameController holds this component as Combat.
	/// </summary>
	public static CombatController Instance { get { return GameController.Instance.Combat; } }

	public List<Monster> Enemies { get; protected set; }

	public TargetSelector TargetSelector { get; protected set; }

	public Monster CurrentMonster { get; protected set; }
	public List<Monster> PlayerMonsters { get; protected set; }
	public MonsterList TargetEnemies { get; protected set; }
	public MonsterList TargetPlayerMonsters { get; protected set; }
	public CombatResult CombatResult { get; protected set; }

	public List<GameObject> DefaultActions;
	/// <summary>
	/// Values index into DefaultActions, so the inspector order of DefaultActions must match this
	/// enum for OnMenuItemSelect to recognise the Items and EnemyInfo entries.
	/// </summary>
	public enum DefaultActionIDs
	{
		Attack,
		Items,
		EnemyInfo,
		Switch,
	};

	public ComboMeter ComboMeter;
	/// <summary>
	/// Pooled health bars, one per active slot per side, reused every combat and indexed by monster
	/// position.
	/// </summary>
	private List<HealthBar> playerHealthBars;
	private List<HealthBar> enemyHealthBars;
	private HealthBar championHealthBar;

	public Vector3 EnemyPos { get; protected set; }
	public Vector3 PlayerPos { get; protected set; }

	[SerializeField] private float PlayerMonstersFadeinDelay = 0.1f;
	[SerializeField] private float EnemyMonstersFadeinDelay = 2f;
	[SerializeField] private float EnemyMonstersFadeinDelayOffset = 0.2f;

	[SerializeField] private float EndCombatDuration = 0.5f;
	[SerializeField] private float VictoryDuration = 1f;

	[SerializeField] private float MonsterDistance = 1.5f;

	public StateMachine<CombatStates> State { get; protected set; }
	/// <summary>
	/// Facing sign, expected to be 1 or -1; it multiplies every x offset and is written into
	/// scale.x, and enemies use its negation.
	/// </summary>
	public int Direction { get; set; }

	public MonsterAIManager MonsterAI { get; protected set; }

	public int TurnCount { get; protected set; }
	public bool IsPlayerTurn {  get { return playerTurn; } }

	private PlayerController player;
	private CombatUIController combatUi;

	/// <summary>
	/// Seconds still to wait in Upkeep; the countdown only runs once no current-turn monster has an
	/// unresolved upkeep trigger.
	/// </summary>
	private float remainingUpkeepDuration;

	/// <summary>
	/// Reward lists filled by GrantReward through AddRewardItem and cleared once shown; they are
	/// fields so ShowNewRecordReward can display them after a popup callback.
	/// </summary>
	private List<InventoryItem> rareRewards = new List < InventoryItem>();
	private List<InventoryItem> commonRewards = new List<InventoryItem>();

	private bool playerTurn = true;

	public MonsterEncounter CurrentEncounter { get; protected set; }
	/// <summary>
	/// Rank snapshot taken in StartCombat and compared in CleanupCombat to detect a rank-up caused
	/// by this fight.
	/// </summary>
	private EKeeperRank BeforeCombatRank;

	public InfinityArenaNPC InfinityArenaNPC { get; set; }

	public bool WonCombat { get; set; }
	#region -----[INITIALIZATION]-------------
	private void Awake()
	{
		TargetSelector = GetComponent<TargetSelector>();
		CombatResult = new CombatResult();
	}

	private void Start()
	{
		PlayerMonsters = new List<Monster>();
		// Enemies may still be null here; StartCombat later assigns TargetEnemies.Monsters, while
		// TargetPlayerMonsters keeps wrapping the PlayerMonsters list created just above.
		TargetEnemies = new MonsterList(Enemies);
		TargetPlayerMonsters = new MonsterList(PlayerMonsters);
		player = PlayerController.Instance;
		combatUi = UIController.Instance.CombatUI;
		combatUi.Menu.MenuList.OnItemSelected += OnMenuItemSelect;

		MonsterAI = gameObject.AddComponent<MonsterAIManager>();

		playerHealthBars = new List<HealthBar>();
		enemyHealthBars = new List<HealthBar>();
		// Bars exist for ACTIVE_MONSTER_COUNT slots only, so no side may field more monsters than
		// that; SetupEnemies caps enemy counts to match.
		for (int i = 0; i < Constants.ACTIVE_MONSTER_COUNT; i++)
		{
			playerHealthBars.Add(CreateHealthBar(false));
			enemyHealthBars.Add(CreateHealthBar(false));
		}
		championHealthBar = CreateHealthBar(true);

		// Only these states get handlers; VictoryScreen times out into the result screen after
		// VictoryDuration, EndCombat finishes after EndCombatDuration and falls back to Inactive,
		// and ActionFinishedDelay waits 0.3 s before the next turn.
		State = new StateMachine<CombatStates>();
		State.GetState(CombatStates.Upkeep).UpdateFunction = UpkeepUpdate;

		State.GetState(CombatStates.VictoryScreen).StateDefaultDuration = VictoryDuration;
		State.GetState(CombatStates.VictoryScreen).TimeoutFunction = StartResultScreen;

		State.GetState(CombatStates.EndCombat).StateDefaultDuration = EndCombatDuration;
		State.GetState(CombatStates.EndCombat).TimeoutFunction = OnEndCombatFinished;
		State.GetState(CombatStates.EndCombat).FollowUpState = CombatStates.Inactive;

		State.GetState(CombatStates.MonsterDyingDelay).UpdateFunction = UpdateMonsterDyingDelay;

		State.GetState(CombatStates.ActionFinishedDelay).StateDefaultDuration = 0.3f;
		State.GetState(CombatStates.ActionFinishedDelay).UpdateFunction = UpdateStartTurnDelay;
	}

	private HealthBar CreateHealthBar(bool champion)
	{
		// Bars are created inactive and kept across scene loads, so they outlive any single
		// encounter and are only reset with Init and Cleanup.
		GameObject healthbar = champion ? GameObject.Instantiate(ChampionHealthBarPrefab) : GameObject.Instantiate(HealthBarPrefab);
		HealthBar healthBarComp = healthbar.GetComponent<HealthBar>();
		healthbar.SetActive(false);
		DontDestroyOnLoad(healthbar);
		return healthBarComp;
	}
	#endregion

	#region ------[STATESETUP]----------
	/// <summary>
	/// Returns the live list of the monster's own side, so callers see later changes to that side.
	/// </summary>
	public List<Monster> GetAssociatedMonsters(Monster monster)
	{
		if (monster.BelongsToPlayer)
			return PlayerMonsters;
		else
			return Enemies;
	}

	public List<Monster> GetOppositeMonsters(Monster monster)
	{
		if (monster.BelongsToPlayer)
			return Enemies;
		else
			return PlayerMonsters;
	}
	#endregion

	#region -------[UPDATE]-----------
	private void Update()
	{
		State.Update();

		// Player input is only read while one of the player's monsters is idle on its turn, so
		// keys pressed during an action animation are ignored.
		if (State.IsState(CombatStates.MonsterTurn) && IsPlayerTurn && CurrentMonster.StateManager.State.IsState(MonsterStateManager.States.Idle))
		{
			if (InputController.Instance.GetKeyDown(EInputType.Interact))
			{
				// select level
				if (combatUi.Menu.ActionHasMultipleLevels((BaseAction)combatUi.Menu.MenuList.CurrentSelected.Displayable))
				{
					// An open target selection is closed first so the level menu does not run on
					// top of it.
					if (TargetSelector.IsSelecting)
					{
						TargetSelector.EndSelection();
					}
					StartLevelSelection();
				}
			}
			else if (InputController.Instance.GetKeyDown(EInputType.LeftMonster))
			{
				// Unlocking both menus undoes any lock left by item or target selection before the
				// selected monster changes.
				combatUi.Menu.MenuList.SetLocked(false);
				combatUi.ItemMenu.MenuList.SetLocked(false);
				// Left steps by Direction and right by -Direction, so the on-screen meaning of the
				// keys stays the same whichever way the party faces.
				SelectMonster(GetNextViableMonster(PlayerMonsters, PlayerMonsters.IndexOf(CurrentMonster), Direction));
			}
			else if (InputController.Instance.GetKeyDown(EInputType.RightMonster))
			{
				combatUi.Menu.MenuList.SetLocked(false);
				combatUi.ItemMenu.MenuList.SetLocked(false);
				SelectMonster(GetNextViableMonster(PlayerMonsters, PlayerMonsters.IndexOf(CurrentMonster), -Direction));
			}
			else if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.P)) // reset all action cooldowns and stamina
			{
				// Setting TurnCount to 1 makes the following upkeep run as a non-first round.
				TurnCount = 1;
				foreach (Monster monster in PlayerMonsters)
				{
					monster.StartCombatRound();
				}
				TriggerUpkeepEffects(PlayerMonsters);
			}
			else if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.O)) // kill enemy
			{
				foreach (Monster monster in Enemies)
				{
					monster.Hit(monster.MaxHealth, false, EElement.Neutral, 0.2f, true);
					monster.CheckDeath();
				}
				combatUi.Menu.Close();
				CheckEndCombat();
			}
		}
	}

	#endregion

	#region -----[START COMBAT]-------------
	public void StartCombat(Vector3 playerPos, Vector3 enemyPos, List<Monster> enemies, MonsterEncounter encounter = null)
	{
		// Direction must be set before this call; it is used for the player's facing and for the
		// player and trainer offsets below.
		PlayerPos = playerPos;
		EnemyPos = enemyPos;

		CurrentEncounter = encounter;
		PlayerController.Instance.Follower.StartCombat();
		GameController.Instance.GameState.SetState(GameStateManager.GameStates.Combat);
		GameController.Instance.Audio.StartCombat();

		CameraController.Instance.CameraBlur.StartBlur(1.5f);
		UIController.Instance.Overlay.StartFlash(new Color(0.5f, 0.5f, 0.5f, 0.5f), 1.5f);
		UIController.Instance.AreaTitle.Hide();

		player.SetDirection(Direction);
		TurnCount = 0;
		remainingUpkeepDuration = 0f;

		BeforeCombatRank = PlayerController.Instance.Rank.GetKeeperRank();

		// The start menu opens after a one-second delay, giving the intro effects time to play.
		Timer.StartTimer(gameObject, 1f, CombatUIController.Instance.StartMenu.Open);
		player.StateController.StartCombat();

		// Enemies is replaced wholesale, so the target list is pointed at the new list as well.
		Enemies = enemies;
		TargetEnemies.Monsters = enemies;
			
		CombatResult.Reset();

		State.SetState(CombatStates.Intro);
		combatUi.StartCombat();
		UIController.Instance.Minimap.Hide(true);

		// A lone champion uses the dedicated champion bar; otherwise enemy i gets pooled bar i,
		// which assumes no more enemies than bar slots.
		if (encounter.IsChampion && enemies.Count == 1)
		{
			championHealthBar.Init(Enemies[0]);
			ProgressManager.Instance.EncounteredMonster(Enemies[0]);
		}
		else
		{
			for (int i = 0; i < Enemies.Count; i++)
			{
				enemyHealthBars[i].Init(Enemies[i]);
				ProgressManager.Instance.EncounteredMonster(Enemies[i]);
			}
		}

		foreach (Monster monster in Enemies)
		{
			monster.StateManager.StartCombat();
			monster.Recover();
		}
		int maxMonsters = Mathf.Min(Constants.ACTIVE_MONSTER_COUNT, player.Monsters.Active.Count);
		// The player stands behind the monster line. For example, with 3 active monsters,
		// MonsterDistance 1.5 and Direction 1, the offset is 4 * 1.5 / 2 = 3 units before
		// PlayerPos.x.
		float monsterStartX = PlayerPos.x - (maxMonsters + 1) * MonsterDistance / 2f * Direction;
		player.CombatPosition = new Vector3(monsterStartX, PlayerPos.y + player.Sprite.GetUntrimmedBounds().size.y / 2f, player.transform.position.z - 0.5f);

		//setup trainer if present
		if (encounter.Trainer != null)
		{
			// Mirrors the player's offset on the enemy side, so the trainer stands behind the
			// enemy line.
			float xPos = EnemyPos.x + (maxMonsters + 1) * MonsterDistance / 2f * Direction;
			encounter.Trainer.StartCombat(new Vector3(xPos, EnemyPos.y + encounter.Trainer.GetComponent<tk2dBaseSprite>().GetUntrimmedBounds().size.y / 2f, enemyPos.z - 0.5f));
		}
	}

	/// <summary>
	/// Assumes PlayerMonsters already holds the fighting monsters; the player turn starts on a
	/// timer, after placement is done.
	/// </summary>
	public void SetupPlayerMonsters()
	{
		for (int i = 0; i < PlayerMonsters.Count; i++)
		{
			SetupPlayerMonster(i);
		}
		Timer.StartTimer(gameObject, 0.5f, StartPlayerTurn);

		for (int i = 0; i < Enemies.Count; i++)
		{
			Enemies[i].StateManager.ShowHealthbar();
		}
	}

	private void SetupPlayerMonster(int index)
	{
		// Centres the line on PlayerPos. For example, with 2 monsters, PlayerPos.x 10 and
		// Direction 1: 10 + 1 * 1.5 / 2 = 10.75, rounded to 11, so index 0 stands at 11 and index
		// 1 at 9.5.
		float monsterStartX = Mathf.RoundToInt(PlayerPos.x + (PlayerMonsters.Count - 1) * MonsterDistance / 2f * Direction);

		Monster monster = PlayerMonsters[index];
		// Adding height % 2 evens out an odd sprite height before halving (5 becomes 6, giving 3),
		// keeping feet on whole units; z drops 0.1 per index so later monsters sit in front.
		Vector3 monsterPos = new Vector3(monsterStartX - index * MonsterDistance * Direction, PlayerPos.y + (monster.Sprite.GetUntrimmedBounds().size.y + monster.Sprite.GetUntrimmedBounds().size.y % 2) / 2f + monster.FlyingOffset, index * -0.1f);

		monster.CombatPos = monsterPos;
		monster.transform.position = monsterPos;
		Vector3 scale = monster.transform.localScale;
		// Flipping scale.x to Direction mirrors the sprite to face the enemies.
		scale.x = Direction;
		monster.transform.localScale = scale;
		monster.StateManager.SetupEnemy(PlayerMonstersFadeinDelay);
		monster.StateManager.StartCombat();
		monster.Direction = Direction;
		foreach (ParticleSystem particle in monster.ParticleEffects)
		{
			particle.Play();
		}
		monster.gameObject.SetActive(true);
		monster.StartCombat(index);
		// Player bar i follows monster i, matching the loop in CleanUp.
		playerHealthBars[index].Init(monster);
	}

	#endregion

	#region ------[ENEMIES]--------
	public List<Monster> SetupEnemies(MonsterEncounter.EncounterConfig enemyConfigs, Vector3 enemyPos, bool animate = true, bool isChampion = false)
	{
		List<Monster> enemies = new List<Monster>();
		// Enemy count is capped at the number of active player monsters, at most
		// ACTIVE_MONSTER_COUNT; any extra configured monsters are skipped.
		int maxMonsters = Mathf.Min(Constants.ACTIVE_MONSTER_COUNT, PlayerController.Instance.Monsters.Active.Count);

		//load enemies and get max monster count
		int i = 0;
		foreach (GameObject monster in enemyConfigs.Monster)
		{
			if (i >= maxMonsters)
				break;
			GameObject enemyMonster = GameObject.Instantiate(monster);
			Monster enemy = enemyMonster.GetComponent<Monster>();
			
			GameController.Instance.EnemiesSpawned.Add(enemy);
			enemies.Add(enemy);

			// The rank's minimum enemy level acts as a floor on the configured level.
			enemy.Level = Mathf.Max(enemyConfigs.level, PlayerController.Instance.Rank.GetMinimumEnemyLevel());
			// Staggered entrance; with the default values, enemy 2 fades in after 2 + 2 * 0.2 =
			// 2.4 s, and without animation all appear at once.
			float fadeInDelay = animate ? (EnemyMonstersFadeinDelay + i * EnemyMonstersFadeinDelayOffset) : 0f;
			enemy.StateManager.SetupEnemy(fadeInDelay);
			enemy.SkillManager.LearnAISkills();
			if (isChampion)
			{
				enemy.SkillManager.LearnChampionSkills();
			}
				
			enemy.StartCombat(i);
			// Each spawned enemy gets its own MonsterAI component added at runtime.
			enemy.AI = enemyMonster.AddComponent<MonsterAI>();
			i++;
		}

		SetupEnemyPositions(enemies, enemyPos);

		return enemies;
	}

	public void SetupEnemyPositions(List<Monster> enemies, Vector3 enemyPos)
	{
		int maxMonsters = Mathf.Min(Constants.ACTIVE_MONSTER_COUNT, PlayerController.Instance.Monsters.Active.Count);
		// Uses the player's monster count, not enemies.Count, so both lines share one width. For
		// example, with 2 active monsters and enemyPos.x 20: 20 - 0.75 = 19.25, rounded to 19,
		// giving enemies at 19 and 20.5.
		float monsterStartX = Mathf.RoundToInt(enemyPos.x - (maxMonsters -1) * MonsterDistance / 2f * Direction);
		int i = 0;
		foreach (Monster enemy in enemies)
		{
			Vector3 enemyMonsterPos = new Vector3(monsterStartX + i * MonsterDistance * Direction, enemyPos.y + (int)(enemy.Sprite.GetUntrimmedBounds().size.y / 2f) + enemy.FlyingOffset, enemy.transform.position.z - i * 0.1f);
			enemy.CombatPos = enemyMonsterPos;
			enemy.transform.position = enemyMonsterPos;
			// Enemies face the opposite direction to the player's side, both logically and by
			// sprite scale.
			enemy.Direction = Direction * -1;
			Vector3 scale = enemy.transform.localScale;
			scale.x = Direction * -1;
			enemy.transform.localScale = scale;
			i++;
		}
	}
	#endregion

	#region ------[TURNRELATED]---------
	//this is called after the enemy stepped into play
	private void StartPlayerTurn()
	{
		// playerTurn must be set before TriggerUpkeepEffects, because the upkeep wait checks
		// monsters through GetCurrentTurnMonsters.
		playerTurn = true;
		State.SetState(CombatStates.Upkeep);
		CombatUIController.Instance.TurnTitle.Show("Player Turn");

		// TurnCount stays 0 for the whole first round, so start-of-combat effects fire once for
		// both sides.
		if (TurnCount == 0)
		{
			foreach (Monster monster in PlayerMonsters)
			{
				monster.StartCombatEffects();
			}
			foreach (Monster monster in Enemies)
			{
				monster.StartCombatEffects();
			}
		}
		foreach (Monster monster in PlayerMonsters)
		{
			monster.StartCombatRound();
		}

		TriggerUpkeepEffects(PlayerMonsters);
		ComboMeter.StartCombatRound();
	}

	private void TriggerUpkeepEffects(List<Monster> monsters)
	{
		// Only living monsters advance index, so upkeep effects play staggered 0.2 s apart with no
		// gaps for dead monsters; the second argument tells the monster whether this is the first
		// round.
		int index = 0;
		foreach (Monster monster in monsters)
		{
			if (!monster.IsDead())
			{
				monster.TriggerUpkeepEffects(index * 0.2f, TurnCount == 0);
				index++;
			}
		}

		// default time
		if (HasUnresolvedUpkeepTrigger())
		{
			remainingUpkeepDuration = 0.5f;
		}
		else
		{ 
			remainingUpkeepDuration = 0.75f; // if there is only mana change, we wait a bitlonger
		}
	}

	private bool HasUnresolvedUpkeepTrigger()
	{
		foreach (Monster monster in GetCurrentTurnMonsters())
		{
			if (monster.HasUnresolvedUpkeepTrigger())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Waits until every upkeep trigger resolves and the remaining time runs out, then either ends
	/// combat or opens MonsterTurn with the first player monster or the AI's first action.
	/// </summary>
	private void UpkeepUpdate()
	{
		if (!HasUnresolvedUpkeepTrigger())
		{
			remainingUpkeepDuration -= Time.deltaTime;
			if (remainingUpkeepDuration <= 0)
			{
				CombatUIController.Instance.TurnTitle.Hide();
				if (!CheckEndCombat())
				{
					if (playerTurn)
					{
						AutoSelectMonster(PlayerMonsters);
					}
					else
					{
						MonsterAI.StartTurn();
						MonsterAI.StartMonsterAction();
					}
					State.SetState(CombatStates.MonsterTurn);
				}
				
			}
		}
	}

	public List<Monster> GetCurrentTurnMonsters()
	{
		if (playerTurn)
		{
			return PlayerMonsters;
		}
		else
		{
			return Enemies;
		}
	}

	/// <summary>
	/// Unlike StartPlayerTurn, this fires no start-of-combat effects and does not touch TurnCount;
	/// the round counter only advances when the enemy side runs out of actions.
	/// </summary>
	private void StartEnemyTurn()
	{
		playerTurn = false;
		CombatUIController.Instance.TurnTitle.Show("Enemy Turn");

		foreach (Monster monster in Enemies)
		{
			monster.StartCombatRound();
		}

		TriggerUpkeepEffects(Enemies);
		CombatResult.OnEndPlayerTurn();
		ComboMeter.StartCombatRound();
		State.SetState(CombatStates.Upkeep);
	}
	#endregion

	#region -------[MONSTER SELECTION]------

	public void SelectMonster(Monster monster)
	{
		// Only player monsters carry a selection highlight, so enemy monsters are never deselected
		// here.
		if (CurrentMonster != null && CurrentMonster.BelongsToPlayer)
		{
			CurrentMonster.SelectedView.Select(false);
		}

		CurrentMonster = monster;

		// Closing selection and sub-menus keeps a choice started for the previous monster from
		// carrying over to the new one.
		if (TargetSelector.IsSelecting)
		{
			TargetSelector.EndSelection();
		}

		if (combatUi.ItemMenu.IsOpen)
		{
			combatUi.ItemMenu.Close();
		}

		if (combatUi.LevelSelect.IsOpen)
		{
			combatUi.LevelSelect.Close();
		}

		// Enemy monsters can become CurrentMonster too, but only player monsters show the
		// highlight, the turn sound and the action menu.
		if (monster.BelongsToPlayer)
		{
			CurrentMonster.SelectedView.Select(true);
			GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMonsterTurn);
		}

		if (monster.BelongsToPlayer)
		{
			combatUi.Menu.ShowActions(monster);
			combatUi.Tooltip.Hide();
		}
	}

	private void OnMenuItemSelect(MenuListItem item)
	{
		BaseAction action = (BaseAction)item.Displayable;
		combatUi.Menu.SetSelectingAction(false);

		// Matched by component identity against the DefaultActions entries; any other action,
		// including attacks and skills, goes to SelectAction.
		if (action == DefaultActions[(int)DefaultActionIDs.Items].GetComponent<BaseAction>())
		{
			StartItemSelection();
		}
		else if (action == DefaultActions[(int)DefaultActionIDs.EnemyInfo].GetComponent<BaseAction>())
		{
			StartEnemyInfo();
		}
		else
		{
			SelectAction(action);
		}
	}

	#endregion

	#region ---------[ACTION SELECTION]------
	public void SelectAction(BaseAction action)
	{
		// Single-target types lock the menu and hand over to TargetSelector, which later calls
		// SelectTarget; group and self types start at once, and any other target type does
		// nothing.
		switch (action.TargetType)
		{
			case ETargetType.SingleEnemy:
			case ETargetType.SingleAlly:
			case ETargetType.DeadAlly:
				combatUi.Menu.MenuList.SetLocked(true);
				TargetSelector.StartSelection(action);
				break;
			case ETargetType.AllEnemies:
				StartAction(action, TargetEnemies);
				break;
			case ETargetType.AllAllies:
				StartAction(action, TargetPlayerMonsters);
				break;
			case ETargetType.Self:
				StartAction(action, CurrentMonster);
				break;
		}
	}

	public void SelectTarget(Monster target)
	{
		// TargetSelector.Action is read after EndSelection, so ending the selection is assumed to
		// keep the chosen action.
		TargetSelector.EndSelection();
		combatUi.ItemMenu.MenuList.SetLocked(false);
		combatUi.Menu.MenuList.SetLocked(false);
		StartAction(TargetSelector.Action, target);
			
	}

	protected void StartAction(BaseAction action, ITargetable target)
	{
		if (CurrentMonster.BelongsToPlayer)
		{
			// Item use runs as an action, so the first combat consumable whose effect is this
			// action's GameObject loses one unit; ordinary actions match no item.
			foreach(InventoryItem item in PlayerController.Instance.Inventory.CombatConsumables)
			{
				if (item.CombatConsumable.EffectAction == action.gameObject)
				{
					PlayerController.Instance.Inventory.RemoveItem(item.Item, 1);
					break;
				}
			}
			PlayerController.Instance.PlayOrderAnimation();
		}
		CurrentMonster.StartAction(action, target);
		if (combatUi.ItemMenu.IsOpen)
		{
			combatUi.ItemMenu.Close();
		}
		if (combatUi.LevelSelect.IsOpen)
		{
			combatUi.LevelSelect.Close();
		}
		combatUi.Menu.Close();
	}

	public void CancelTargetSelection()
	{
		// Unlocks whichever menu started the selection, so cancelling returns to the item list,
		// the level list or the main action menu.
		if (combatUi.ItemMenu.IsOpen)
		{
			combatUi.ItemMenu.MenuList.SetLocked(false);
		}
		else if (combatUi.LevelSelect.IsOpen)
		{
			combatUi.LevelSelect.MenuList.SetLocked(false);
		}
		else
		{
			combatUi.Menu.MenuList.SetLocked(false);
			combatUi.Menu.SetSelectingAction(true);
		}
		TargetSelector.EndSelection();
	}
	#endregion

	#region ------[ENEMY INFO]---------
	public void StartEnemyInfo()
	{
		Instance.TargetSelector.StartEnemyInfo();
		combatUi.Menu.MenuList.SetLocked(true);
	}

	public void EndEnemyInfo()
	{
		Instance.TargetSelector.EndSelection();
		combatUi.Menu.MenuList.SetLocked(false);
	}
	#endregion

	#region -----[LEVEL SELECT]------
	public void StartLevelSelection()
	{
		// The main menu stays locked while the level list is open; CancelActionLevelSelection
		// unlocks it.
		combatUi.Menu.MenuList.SetLocked(true);
		combatUi.LevelSelect.Open((BaseAction)combatUi.Menu.MenuList.CurrentSelected.Displayable);
		combatUi.Menu.LevelSelectButton.gameObject.SetActive(false);
	}
	#endregion

	#region ------[ITEM MENU]------
	public void StartItemSelection()
	{
		combatUi.Tooltip.Hide();
		combatUi.Menu.MenuList.SetLocked(true);
		combatUi.ItemMenu.Open();
	}

	public void CancelItemSelection()
	{
		combatUi.Menu.MenuList.SetLocked(false);
		combatUi.Menu.SetSelectingAction(true);
		// Re-hovering the current entry refreshes the detail display for the action that stays
		// selected.
		combatUi.Menu.OnItemHovered(combatUi.Menu.MenuList.CurrentSelected);
	}

	public void CancelActionLevelSelection()
	{
		combatUi.Menu.MenuList.SetLocked(false);
		combatUi.Menu.SetSelectingAction(true);
		combatUi.Menu.OnItemHovered(combatUi.Menu.MenuList.CurrentSelected);
	}
	#endregion

	#region ------[ACTION FINISH]-----
	public void MonsterActionFinished()
	{
		// Any enemy still in its dying animation sends combat into MonsterDyingDelay, which waits
		// for it before checking for the end.
		foreach(Monster monster in Instance.Enemies)
		{
			if (monster.StateManager.IsDyingAnimation())
			{
				State.SetState(CombatStates.MonsterDyingDelay);
				return;
			}
		}

		//trigger post monster action script line
		if (CurrentEncounter.Trainer != null)
		{
			ScriptOwner owner = CurrentEncounter.Trainer.GetComponent<ScriptOwner>();
			if (owner != null)
			{
				owner.MonsterEndCombatTurn();
			}
		}

		State.SetState(CombatStates.ActionFinishedDelay);
	}

	/// <summary>
	/// Called after each action; moves to the next monster that can act, switches to the enemy turn
	/// when the player side is done, and starts a new round, with TurnCount increased, when the AI
	/// has no action left.
	/// </summary>
	protected void StartNextTurn()
	{
		State.SetState(CombatStates.MonsterTurn);

		if (playerTurn)
		{
			if(!AutoSelectMonster(PlayerMonsters)) //if no further monster, start enemy turn
			{
				StartEnemyTurn();
			}
		}
		else if (!MonsterAI.StartMonsterAction()) //if no further monster, start enemy turn
		{
			TurnCount++;
			StartPlayerTurn();
		}
	}

	protected void UpdateMonsterDyingDelay()
	{
		foreach (Monster monster in Instance.Enemies)
		{
			if (monster.StateManager.IsDyingAnimation())
			{
				return;
			}
		}
		//if at any point left the combat state, cancel the following events to abort combat
		if (!GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Combat))
		{
			return;
		}

		if(!CheckEndCombat())
		{
			StartNextTurn();
		}
	}

	protected void UpdateStartTurnDelay()
	{
		//if at any point left the combat state, cancel the following events to abort combat
		if(!GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Combat))
		{
			return;
		}

		if (State.GetTimePassedInPercent() >= 1f)
		{
			// On the player's turn the end check is skipped here, since enemy deaths are caught
			// through MonsterDyingDelay; on the enemy's turn a defeated party ends combat before
			// another enemy acts.
			if (IsPlayerTurn || !CheckEndCombat())
			{
				StartNextTurn();
			}
		}
	}

	#endregion

	#region ----[LIFETIME]-----
	/// <summary>
	/// Picks the first living monster that has not finished its turn, in list order, and returns
	/// false if there is none.
	/// </summary>
	public bool AutoSelectMonster(List<Monster> monsters)
	{
		foreach (Monster monster in monsters)
		{
			if (!monster.FinishedTurn && !monster.IsDead())
			{
				SelectMonster(monster);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Steps by dir with wrap-around, skipping dead or finished monsters. For example, with 3
	/// monsters, index 2 and dir 1 gives 3, which wraps to 0.
	/// </summary>
	public Monster GetNextViableMonster(List<Monster> monsters, int currentIndex, int dir)
	{
		currentIndex += dir;

		if (currentIndex < 0)
		{
			currentIndex = monsters.Count - 1;
		}

		if (currentIndex >= monsters.Count)
		{
			currentIndex = 0;
		}

		if (monsters[currentIndex].IsDead() || monsters[currentIndex].FinishedTurn)
		{
			return GetNextViableMonster(monsters, currentIndex, dir);
		}
		return monsters[currentIndex];
	}

	public bool CheckEndCombat()
	{
		//enemies loose
		bool allEnemiesDead = true;

		// Victory is checked before defeat, so if both sides are wiped out at once the player
		// wins.
		foreach (Monster enemy in Enemies)
		{
			if (!enemy.IsDead())
			{
				allEnemiesDead = false;
				break;
			}
		}

		if (allEnemiesDead) //player wins
		{
			// StartEnemyTurn normally closes the player's turn in CombatResult; a win during the
			// player's turn never reaches it, so the turn is closed here.
			if(IsPlayerTurn)
			{
				CombatResult.OnEndPlayerTurn(); //for potential received damage at the end of turn
			}

			// VictoryScreen times out into StartResultScreen after VictoryDuration.
			State.SetState(CombatStates.VictoryScreen);
			combatUi.VictoryScreen.StartVictoryScreen();
			GameController.Instance.Audio.CombatVictory();
			 CleanUp();
			return true;
		}

		//player monsters loose
		bool allMonstersDead = true;

		foreach (Monster monster in PlayerMonsters)
		{
			if (!monster.IsDead())
			{
				allMonstersDead = false;
				break;
			}
		}

		if (allMonstersDead)
		{
			// Defeat skips the result and experience screens and goes straight to EndCombat.
			OnEndCombatStarted();
			WonCombat = false;
			combatUi.ComboView.Hide(false);
			CleanUp();
			return true;
		}

		return false;
	}

	private void CleanUp()
	{
		// Enemy and champion bars are cleaned later, in OnEndCombatFinished.
		for (int i = 0; i < PlayerMonsters.Count; i++)
		{
			playerHealthBars[i].Cleanup();
		}
		combatUi.TurnTitle.Hide();
	} 

	private void StartResultScreen()
	{
		State.SetState(CombatStates.ResultScreen);
		CombatResult.CalculateResult();
		combatUi.ResultScreen.StartResultScreen();
		combatUi.ComboView.Hide(false);
	}

	public void ResultScreenClosed()
	{
		

		// Arena and champion challenge fights skip the experience screen and go straight to the
		// end of combat.
		if(CurrentEncounter.EncounterType == EEncounterType.InfinityArena || CurrentEncounter.EncounterType == EEncounterType.ChampionChallenge)
		{
			ExpScreenClosed();
		}
		else
		{
			State.SetState(CombatStates.ExpScreen);
			combatUi.ExpScreen.StartExpScreen();
		}
		
	}

	public void GrantReward()
	{
		

		//no rewards when closing the combat result screen when doing for inifinity arena
		if (CurrentEncounter.EncounterType == EEncounterType.InfinityArena )
		{
			combatUi.ResultScreen.Close();
			return;
		}
		else if (CurrentEncounter.IsChampionChallenge)
		{
			Monster champion = Enemies [0];

			int score = ProgressManager.Instance.GetChampionScore(champion);
			ProgressManager.Instance.ChampionKilled(champion, CombatResult.StarsGained);

			// Common tier i needs i + 1 stars and rare tier i needs i + 3 stars. For example, 4
			// stars with 3 commons and 2 rares gives min(4, 3) = 3 commons and min(2, 2) = 2
			// rares; 1 star gives max(0, -1) = 0 rares.
			int commonRewardCount = Mathf.Min(CombatResult.StarsGained, champion.RewardsCommon.Count);
			int rareRewardCount = Mathf.Max(0, Mathf.Min(CombatResult.StarsGained - 2, champion.RewardsRare.Count));
			for (int i = 0; i < commonRewardCount; i++)
			{
				// Only tiers above the previous best score pay out. For example, with a score of 2
				// and 4 stars, commons 2 and up pay, and rares from index 0 pay, because rare i is
				// tier i + 3, which is above 2.
				if (i >= score) // dont give rewards for tiers that you already achieved
				{
					AddRewardItem(commonRewards, champion.RewardsCommon[i].GetComponent<BaseItem>());
					ProgressManager.Instance.ReceiveItemFromMonster(champion, champion.RewardsCommon[i].GetComponent<BaseItem>());
				}
			}

			for (int i = 0; i < rareRewardCount; i++)
			{
				if (i >= score - 2) // dont give rewards for tiers that you already achieved
				{
					AddRewardItem(rareRewards, champion.RewardsRare[i].GetComponent<BaseItem>());
					ProgressManager.Instance.ReceiveItemFromMonster(champion, champion.RewardsRare[i].GetComponent<BaseItem>());
				}
			}

			// The lists are not cleared on this path; ShowNewRecordReward shows and clears them
			// after the popup is confirmed, and this path grants no gold.
			if (commonRewards.Count > 0 || rareRewards.Count > 0)
			{
				PopupController.Instance.ShowMessage("New Record", "New Record score!", ShowNewRecordReward);
			}
			else
			{
				combatUi.ResultScreen.Close();
			}

			return;
		}
		else if (CurrentEncounter.IsChampion)
		{
			Monster champion = Enemies[0];
			ProgressManager.Instance.ChampionKilled(champion, CombatResult.StarsGained);
			int commonRewardCount = Mathf.Min(CombatResult.StarsGained, champion.RewardsCommon.Count);
			int rareRewardCount = Mathf.Max(0, Mathf.Min(CombatResult.StarsGained - 2, champion.RewardsRare.Count));
			for (int i = 0; i < commonRewardCount; i++)
			{
				AddRewardItem(commonRewards, champion.RewardsCommon[i].GetComponent<BaseItem>());
				ProgressManager.Instance.ReceiveItemFromMonster(champion, champion.RewardsCommon[i].GetComponent<BaseItem>());
			}

			for (int i = 0; i < rareRewardCount; i++)
			{
				AddRewardItem(rareRewards, champion.RewardsRare[i].GetComponent<BaseItem>());
				ProgressManager.Instance.ReceiveItemFromMonster(champion, champion.RewardsRare[i].GetComponent<BaseItem>());
			}
		}
		else
		{

			// An encounter of type GuaranteedEggDrop always rolls a rare; otherwise the chance
			// comes from CombatResult.RareLootChance.
			bool giveRare = UnityEngine.Random.value <= CombatResult.RareLootChance || CurrentEncounter.EncounterType == EEncounterType.GuaranteedEggDrop;
			if (giveRare)
				AddRewardItem(rareRewards, GetRandomReward(true));

			// Each draw is a 50/50 chance between one and two common items.
			int commonRewardCount = UnityEngine.Random.Range(0f, 1f) < 0.5f ? 1 : 2;
			for (int i = 0; i < commonRewardCount; i++)
			{
				AddRewardItem(commonRewards, GetRandomReward(false));
			}
		}

		int gold = 0;
		foreach (Monster monster in Enemies)
		{
			gold += monster.GetGoldReward();
		}
		// Gold is summed over all enemies, then scaled and rounded. For example, 37 gold with
		// GoldBonus 1.5 gives 55.5, which rounds to 56.
		gold = Mathf.RoundToInt(gold * CombatResult.GoldBonus);

		PlayerController.Instance.Gold += gold;

		PopupController.Instance.ShowRewards(commonRewards, rareRewards, gold, combatUi.ResultScreen.Close);
			
		// Clearing right after ShowRewards assumes the popup has finished reading the lists.
		rareRewards.Clear();
		commonRewards.Clear();
	}

	private void ShowNewRecordReward()
	{
		PopupController.Instance.ShowRewards(commonRewards, rareRewards, 0, combatUi.ResultScreen.Close);

		rareRewards.Clear();
		commonRewards.Clear();
	}

	/// <summary>
	/// Items go into the inventory at once; the list only gathers them for display, merging repeats
	/// of the same item into one entry with a summed quantity.
	/// </summary>
	public void AddRewardItem(List<InventoryItem> items, BaseItem item, int quantity = 1)
	{
		foreach (InventoryItem invItem in items)
		{
			if (invItem.Item == item)
			{
				invItem.Quantity += quantity;
				PlayerController.Instance.Inventory.AddItem(item, quantity);
				return;
			}
		}
		InventoryItem newInvItem = new InventoryItem();
		newInvItem.Item = item;
		newInvItem.Quantity = quantity;
		PlayerController.Instance.Inventory.AddItem(item, quantity);
		items.Add(newInvItem);
	}

	private BaseItem GetRandomReward(bool rare)
	{
		BaseItem reward = null;
		Monster rewardMonster = null;

		// Starting below zero means the first enemy always qualifies, even when its roll is scaled
		// to 0; ties go to the later enemy because the comparison is >=.
		float curRarity = -1f;

		//get rarest monster
		foreach (Monster monster in Enemies)
		{
			float monsterMod = 1f;
			// With exactly two active monsters, a Blob enemy's roll is zeroed for rare rewards, so
			// it only wins if every roll ties at 0.
			if (rare && PlayerController.Instance.Monsters.Active.Count == 2 && monster.Name == "Blob" )
			{
				monsterMod = 0; //don't give blob if you have 2 monsters
			}

			float rarity = UnityEngine.Random.Range(0f, 1f) * monsterMod;
			if (rarity >= curRarity)
			{
				rewardMonster = monster;
				curRarity = rarity;
			}
		}

		if(rare)
		{
			float rareness = -1f;
			//get a random egg from that monster
			foreach (GameObject item in rewardMonster.RewardsRare)
			{
				float rareMod = 1f;
				BaseItem cachedReward = item.GetComponent<BaseItem>();
				Egg egg = cachedReward as Egg;

				// Early-game rules for rare drops: with two active monsters, a Blob egg scores 0;
				// with fewer than three, non-egg rare items score 0 unless the enemy is a Blob and
				// two monsters are active.
				if (PlayerController.Instance.Monsters.Active.Count == 2 && egg != null && rewardMonster.Name == "Blob")
				{
					rareMod = 0;
				}
				else if (PlayerController.Instance.Monsters.Active.Count < 3)
				{
					if (rewardMonster.Name != "Blob" || PlayerController.Instance.Monsters.Active.Count == 1)
					{
						rareMod = egg != null ? 1 : 0; // only the 3rd+ monster can be gotten as eggs at this point
					}
				}
				
				// Eggs of monsters the player has not caught yet get three times the weight.
				if (egg != null && !PlayerController.Instance.HasCatchedMonster(egg.Monster.GetComponent<Monster>()))
				{
					rareMod *= 3f;
				}
				float itemRarity = UnityEngine.Random.Range(0f, 1f) * rareMod;
				if (itemRarity >= rareness)
				{
					rareness = itemRarity;
					reward = cachedReward;
				}
			}
		}
		else
		{
			// Common rewards are drawn uniformly from the chosen enemy's list; the integer Range
			// excludes the upper bound.
			reward = rewardMonster.RewardsCommon[UnityEngine.Random.Range(0, rewardMonster.RewardsCommon.Count)].GetComponent<BaseItem>();
		}

		ProgressManager.Instance.ReceiveItemFromMonster(rewardMonster, reward);
		return reward;
	}

	/// <summary>
	/// Starts the EndCombat countdown and fades the party to grey over the same EndCombatDuration,
	/// so the fade finishes as OnEndCombatFinished runs.
	/// </summary>
	public void ExpScreenClosed()
	{
		OnEndCombatStarted();
		WonCombat = true;
		combatUi.VictoryScreen.StopVictoryScreen();
		for (int i = 0; i < PlayerMonsters.Count; i++)
		{
			ColorTween.StartTween(PlayerMonsters[i].gameObject, Color.gray, GameDefines.GrayZeroA, EndCombatDuration);
		}
	}

	private void OnEndCombatStarted()
	{
		if (CurrentEncounter.Trainer != null)
		{
			CurrentEncounter.Trainer.EndCombat();
		}
		State.SetState(CombatStates.EndCombat);
	}

	public void OnEndCombatFinished()
	{
		// Marks the encounter complete or failed; the WonCombat set by the caller decides which.
		if (CurrentEncounter != null)
		{
			if (WonCombat)
			{
				CurrentEncounter.SetCompleted();
			}
			else
			{
				CurrentEncounter.FailedCombat();
			}
		}

		foreach (Monster monster in PlayerMonsters)
		{
			monster.BuffManager.RemoveAllBuffs();
			monster.gameObject.SetActive(false);
		}
		for (int i = 0; i < Enemies.Count; i++)
		{
			enemyHealthBars[i].Cleanup();
		}

		championHealthBar.Cleanup();

		foreach (Monster enemy in Enemies)
		{

			// Enemies are destroyed after a win or for encounters that do not start on their own;
			// otherwise they are revived and healed so the same encounter can be fought again.
			if (WonCombat || !CurrentEncounter.AutoStart)
			{
				GameController.Instance.EnemiesSpawned.Remove(enemy);
				Destroy(enemy.gameObject);
			}
			else
			{
				if (enemy.IsDead())
				{
					enemy.StateManager.Revive();
				}

				enemy.Recover();
			}
		}
		// Enemies is nulled only after both loops that still read it.
		Enemies = null;


		// Arena fights never call CleanupCombat here; on a win the arena level rises by the stars
		// earned and the next round starts, on a loss the arena is finished.
		if (CurrentEncounter.EncounterType == EEncounterType.InfinityArena)
		{
			if (WonCombat)
			{
				InfinityArenaNPC.CurrentLevel += CombatResult.StarsGained;
				InfinityArenaNPC.StartNewRound();
			}
			else
			{
				InfinityArenaNPC.FinishInfinityArena();
			}
		}
		else
		{
			CleanupCombat();
		}
	}
	
	public void CleanupCombat()
	{
		UIController.Instance.Minimap.Show();
		GameController.Instance.Audio.EndCombat();
		
		GameController.Instance.GameState.SetState(GameStateManager.GameStates.Exploring);
		// Resets the player's z, which was pushed forward for the combat layout.
		PlayerController.Instance.transform.position = Utils.VectorChangeZ(PlayerController.Instance.transform.position, 0f);
		if (WonCombat)
		{
			// A rank-up dialogue runs first and triggers the post-combat script when closed;
			// without a rank change the script runs at once.
			if (PlayerController.Instance.Rank.GetKeeperRank() != BeforeCombatRank)
			{
				DialogueView.Instance.Open(null, "You ascended to {" + PlayerController.Instance.Rank.GetKeeperRankName(PlayerController.Instance.Rank.GetKeeperRank()) + "} rank!\n- Enemy minimal level raised to {" + PlayerController.Instance.Rank.GetMinimumEnemyLevel() + "}\n- New items available at Traders\n- {" + PlayerController.Instance.Rank.GetNewAvailableRankFeature() + "} now available in the Keeper's Stronghold", "Rank increased!", TriggerPostCombatScript, triggerEvent:true);
			}
			else
			{
				TriggerPostCombatScript();
			}
		}
		else
		{
			// After a defeat no post-combat script runs and the encounter is dropped immediately.
			CurrentEncounter = null;
		}
		
	}

	private void TriggerPostCombatScript()
	{
		GameController.Instance.GlobalScript.FinishCombat();
		// CurrentEncounter is read before being cleared below, so clearing it earlier would lose
		// the encounter's own script.
		ScriptOwner owner = CurrentEncounter.GetComponent<ScriptOwner>();

		if (owner != null)
		{
			owner.FinishCombat();
		}
		
		CurrentEncounter = null;
	}
	#endregion
}
