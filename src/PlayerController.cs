/*
 * Drives the player character each frame. It reads input, or a forced walk direction during scene
 * transitions, and passes movement and jump flags to PlayerPhysics.Move. It then picks the walk,
 * idle, landing and falling animations from the resulting collision state. Afterwards it records a
 * trail for the follower, scans nearby colliders on the interact mask to trigger Interactable
 * objects and re-enable transitions, and drives the on-screen button hint. A static Instance is
 * set in Awake, and PlayerPhysics reads it back for water, grounding, inventory and minimap data.
 * SaveGame and LoadGame copy the player's own fields first and then delegate to the inventory,
 * monster, minimap and physics components in that order.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the instance that awoke last; PlayerPhysics reaches the player through it.
	/// </summary>
	public static PlayerController Instance { get; protected set; }

	public InventoryManager Inventory;
	public MinimapManager Minimap;
	public GameObject InteractHint;
	public ButtonView InteractButtonView;
	public tk2dTextMesh InteractButtonText;
	public GameObject BuffInfo;
	public PlayerPhysics Physics;
	public GameObject FollowerClass;
	public KeeperRank Rank;
	[SerializeField]
	private LayerMask interactMask;

	/// <summary>
	/// Both thresholds are compared with the vertical velocity from before collision resolution, so
	/// more negative values need a harder fall. For example, a landing at -120 plays the sound but
	/// not the landing animation.
	/// </summary>
	public float MinVelocityForLandingAnimation = -150;
	public float MinVelocityForLandingSFX = -100;
	/// <summary>
	/// Seconds during which horizontal input and jumping are suppressed after the landing animation
	/// starts.
	/// </summary>
	public float HitLandingDelay = 0.05f;
	/// <summary>
	/// Window in seconds in which a held jump still counts as a fresh press, so a press made
	/// shortly before touching ground jumps on landing.
	/// </summary>
	public float JumpBufferTime = 0.2f;

	public MonsterManager Monsters { get; private set; }
	public int Direction { get; protected set; }
	public PlayerStateManager StateController { get; private set; }

	public Vector3 CombatPosition { get; set; }
	public Vector3 PreCombatPosition { get; set; }

	public tk2dSprite Sprite { get; private set; }
	public tk2dSpriteAnimator Animator { get; private set; }

	public float RelativeTransitionPosition { get; set; }
	public bool IsChangingScenesAnimation { get; set; }
	/// <summary>
	/// Nonzero only between StartTransition and EndTransition; while nonzero, Update walks in this
	/// direction even though exploring input is not allowed.
	/// </summary>
	public int ForceMovementDirection { get; set; }
	public bool IsInWater { get; set; }

	public PlayerFollower Follower { get; protected set; }

	public int Gold { get; set; }

    public string PlayerName { get; set; }

	/// <summary>
	/// Movement from the previous frame, reused when Left and Right are both held.
	/// </summary>
	private int lastHorizontalInput;
	/// <summary>
	/// Counts down only while input is allowed; while it is positive, horizontal input is ignored
	/// and both jump flags are cleared.
	/// </summary>
	private float MovementDelayed;

	/// <summary>
	/// Counts down on every movement frame; a held jump turns into a jump press while this value is
	/// still at or above zero.
	/// </summary>
	private float JumpBuffered;
	/// <summary>
	/// Whether jump was held when a transition began; it is replayed as a held jump during the
	/// forced walk.
	/// </summary>
	private bool jumpDownBeforeTransition;

	private EInputType currentButtonTooltip = EInputType.Interact;

	public LayerMask InteractMask {
		get {
			return interactMask;
		}
	}

	public bool IsGrounded { get; protected set; }
	/// <summary>
	/// Reset to zero whenever the physics reports ground below. OldCollisionBelow therefore stays
	/// true for 0.1 seconds after the player leaves a ledge, which gives a grace period for
	/// jumping, for ground acceleration and for holding off the fall animation.
	/// </summary>
	private float timeSinceCollisionBelow;
	public bool OldCollisionBelow {
		get
		{
			return timeSinceCollisionBelow < 0.1f;
		}
	}

	/// <summary>
	/// Caches sibling components and subscribes to animation completion so the startFalling clip
	/// can chain into falling.
	/// </summary>
	private void Awake() {
		Instance = this;
		IsGrounded = true;

		Sprite = GetComponent<tk2dSprite>();
		Animator = GetComponent<tk2dSpriteAnimator>();
		Animator.AnimationCompleted += OnAnimationCompleted;
		Monsters = GetComponent<MonsterManager>();
		StateController = GetComponent<PlayerStateManager>();

        PlayerName = "Hero";
	}

	private void Start() {
		Direction = 1;
		// The player persists across scene loads, and the follower is created only once, here,
		// from the FollowerClass prefab.
		DontDestroyOnLoad(gameObject);

		GameObject go = Instantiate(FollowerClass);
		Follower = go.GetComponent<PlayerFollower>();

		BuffInfo.SetActive(false);
	}

	public void StartTransition(float relativeToTransition) {
		RelativeTransitionPosition = relativeToTransition;
		IsChangingScenesAnimation = true;
		// Keeps walking in the direction of the current horizontal velocity; Mathf.Sign returns 1
		// for zero, so a standing player walks right.
		ForceMovementDirection = (int)Mathf.Sign(Physics.Velocity.x);
		jumpDownBeforeTransition = InputController.Instance.GetKey(EInputType.JumpConfirm);
	}

	public void EndTransition() {
		IsChangingScenesAnimation = false;
		ForceMovementDirection = 0;
		jumpDownBeforeTransition = false;
	}

	private void Update() {
		bool canInteract = false;
		// True during a cinematic while the in-game menu list is closed; movement and follower
		// recording still run in that case.
		bool changingPerkOrClassAnimation = GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Cinematic) && !UIController.Instance.IngameMenu.BaseMenu.MenuList.IsOpen;

		if ((InputAllowed() || ForceMovementDirection != 0) || changingPerkOrClassAnimation) {
			int movement = 0;

			JumpBuffered -= Time.deltaTime;
			bool jumpDown = false;
			bool jumpContinuous = false;
			timeSinceCollisionBelow += Time.deltaTime;

			if (InputAllowed()) {
				if (MovementDelayed <= 0) {
					// With both directions held, the previous frame's movement is kept instead of
					// cancelling out.
					if (InputController.Instance.GetKey(EInputType.Left) && InputController.Instance.GetKey(EInputType.Right)) {
						movement = lastHorizontalInput;
					}
					else if (InputController.Instance.GetKey(EInputType.Left)) {
						movement = -1; ;
					}
					else if (InputController.Instance.GetKey(EInputType.Right)) {
						movement = 1;
					}
				}
				else {
					MovementDelayed -= Time.deltaTime;
				}

				jumpDown = InputController.Instance.GetKeyDown(EInputType.JumpConfirm);
				jumpContinuous = InputController.Instance.GetKey(EInputType.JumpConfirm);
			}
			else {
				// Forced walk during a transition: there is no fresh jump press, but a jump held
				// when the transition started still counts as held.
				movement = ForceMovementDirection;
				jumpContinuous = jumpDownBeforeTransition;
			}

			if (movement != 0 && movement != Direction) {
				Flip();
			}

			if (Physics.Collisions.below) {
				timeSinceCollisionBelow = 0;
			}

			// A fresh press starts the buffer. Holding the button afterwards keeps producing jump
			// presses until the buffer drops below zero, and Physics.Move decides whether the
			// player is grounded enough to jump.
			if (jumpDown)
            {
                JumpBuffered = JumpBufferTime;
			}
			else if (jumpContinuous)
			{
				jumpDown = JumpBuffered >= 0;
			}

			// The landing delay blocks jumping as well as walking.
			jumpDown &= (MovementDelayed <= 0);
			jumpContinuous &= (MovementDelayed <= 0);

            Physics.Move(movement, jumpDown, jumpContinuous);
			IsGrounded = Physics.Collisions.below;

			lastHorizontalInput = movement;

			if (Physics.Collisions.below) {
				// timeSinceCollisionBelow was reset from the previous frame's collisions before
				// the move. A landing therefore counts only when the last ground contact was 0.1
				// seconds or more ago, so short hops skip the landing animation and sound.
				if (Physics.Velocity.y <= 0f && !OldCollisionBelow) {
					if (Physics.Collisions.below && !OldCollisionBelow) {
						if (Physics.Collisions.velocityOld.y < MinVelocityForLandingAnimation) {
							Animator.Play("landing");
							MovementDelayed = HitLandingDelay;
						}

						if (Physics.Collisions.velocityOld.y < MinVelocityForLandingSFX) {
							GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXLanding);
						}
					}
				}

				// The landing clip is allowed to finish before walk or idle take over.
				if (!Animator.IsPlaying("landing")) {
					if (movement != 0) {
						Animator.Play("walk");
					}
					else {
						Animator.Play("idle");
					}
				}
			}
			else if (currentButtonTooltip == EInputType.JumpConfirm) {
				// No longer touching the ground; reset button tooltip back to default
				SetButtonTooltip(EInputType.Interact);
			}

			// Starts the falling clip once the player has been off the ground for longer than the
			// grace period and is moving down; OnAnimationCompleted then switches startFalling to
			// falling.
			if (Animator.CurrentClip != null) { // Airborne state
				if (!Physics.Collisions.below && !OldCollisionBelow) {
					bool fallingAnim = (Animator.CurrentClip.name == "startFalling" || Animator.CurrentClip.name == "falling");
					if (Physics.Velocity.y < 0 && !fallingAnim) {
						Animator.Play("startFalling");
					}
				}
			}
		}

		if ((InputAllowed() || changingPerkOrClassAnimation || ForceMovementDirection != 0)) {
			if (!GameStateManager.Instance.IsCombat() && Animator.CurrentClip != null) {
				// Outside combat, records the point half the untrimmed sprite height below the
				// transform, together with facing and clip name, for the follower to replay.
				Follower.RecordFrame(transform.position + (Vector3.down * Sprite.GetUntrimmedBounds().size.y / 2f), Direction, Animator.CurrentClip.name);
			}
		}

		if (InputAllowed()) {
			Collider2D[] hits = Physics2D.OverlapCircleAll((Vector2)transform.position, 0.5f, (int)interactMask);

			bool touchingTransition = false;
			bool wasPressed = InputController.Instance.GetKeyDown(EInputType.Interact);

			foreach (Collider2D hit in hits) {
				if (hit != null) {
					Transition transitionTest = hit.gameObject.GetComponent<Transition>();
					if (transitionTest != null) {
						touchingTransition = true;
					}

					Interactable interactionTest = hit.gameObject.GetComponent<Interactable>();
					if (interactionTest != null) {
						// With several interactables in range, canInteract keeps the result of the
						// last one checked, and that value drives the hint below.
						canInteract = interactionTest.CanInteract();
						interactionTest.PlayerContact();

						if (canInteract && wasPressed) {
							Animator.Play("idle");
							interactionTest.Interact();

							// A consuming interaction clears the press so that later overlapping
							// interactables in this loop do not also receive it.
							if (interactionTest.ConsumesIneraction()) {
								wasPressed = false;
							}
						}
					}
				}
			}

			// Once the player touches no transition collider, every registered transition is
			// re-enabled.
			if (!touchingTransition) {
				ResetTransitions();
			}
		}

		if(InputAllowed()) {
			if(InputController.Instance.GetKeyDown(EInputType.Menu)) {
				UIController.Instance.IngameMenu.OpenMenu();
				if (currentButtonTooltip == EInputType.Menu) {
					SetButtonTooltip(EInputType.Interact);
				}
			}
		}

		// Only the default Interact tooltip follows interactable proximity; a Jump or Menu tooltip
		// stays visible until it is replaced.
		if (currentButtonTooltip == EInputType.Interact) {
			SetInteractHintActive(canInteract);
		}
	}

	private void ResetTransitions() {
		foreach (Transition transition in GameController.Instance.Transions) {
			transition.Disabled = false;
		}
	}

	private bool InputAllowed() {
		return GameController.Instance.GameState.State.IsState(GameStateManager.GameStates.Exploring);
	}

	private void OnAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
		if (clip.name == "startFalling") {
			animator.Play("falling");
		}
	}

	public void Flip() {
		SetDirection(-Direction);
	}

	public void SetDirection(int direction) {
		Direction = direction;
		// Direction 1 sets FlipX; any other value clears it.
		Sprite.FlipX = Direction == 1;
	}

	/// <summary>
	/// Matches by ID against active monsters, then inactive monsters, then the monsters inside
	/// carried eggs, and returns at the first match.
	/// </summary>
	public bool HasCatchedMonster(Monster monster) {
		foreach (Monster activeMonster in Monsters.Active) {
			if (activeMonster.ID == monster.ID) {
				return true;
			}
		}

		foreach (Monster inactiveMonster in Monsters.Inactive) {
			if (inactiveMonster.ID == monster.ID) {
				return true;
			}
		}

		foreach (InventoryItem item in Inventory.Eggs) {
			if (item.Egg.Monster.GetComponent<Monster>().ID == monster.ID) {
				return true;
			}
		}

		return false;
	}

	public void PlayOrderAnimation() {
		Animator.Play("order");
		// A timer on this GameObject returns the player to idle after one second.
		Timer.StartTimer(gameObject, 1.0f, new Timer.TimeoutFunction(EndOrderAnimation));
	}

	protected void EndOrderAnimation() {
		Animator.Play("idle");
	}

	public void SaveGame(SaveGameData saveGameData) {

		Vector3 savePos = transform.position;
		// Finds the RopeBridge closest to the player among interact-mask colliders within 30
		// units; only bridges nearer than 100 units can be chosen.
		Collider2D[] hits = Physics2D.OverlapCircleAll((Vector2)transform.position, 30.0f, (int)PlayerController.Instance.InteractMask);
		RopeBridge rb = null;
		float minDist = 100f;
		foreach (Collider2D hit in hits) {
			RopeBridge testRB = hit.gameObject.GetComponent<RopeBridge>();
			if (testRB != null) {
				float dist = Vector3.Distance(transform.position, testRB.transform.position);
				if (dist < minDist) {
					rb = testRB;
					minDist = dist;
				}
			}
		}

		// if so, save position on broken side of bridge
		if (rb != null) {
			// Keeps the current x and saves y three units above the bridge's OriginalPosition.
			savePos = transform.position.VectorChangeY(rb.OriginalPosition.y + 3.0f);
		}

		saveGameData.Position = savePos;
		saveGameData.Direction = Direction;
		saveGameData.Gold = Gold;
		saveGameData.IsInWater = IsInWater;
        saveGameData.PlayerName = PlayerName;
        
		Inventory.SaveGame(saveGameData);
		Monsters.SaveGame(saveGameData);
		Minimap.SaveGame(saveGameData);
		Physics.SaveGame(saveGameData);
	}

	public void LoadGame(SaveGameData saveGameData) {
		transform.position = saveGameData.Position;
		Gold = saveGameData.Gold;
		IsInWater = saveGameData.IsInWater;
        PlayerName = saveGameData.PlayerName;
        
		Inventory.LoadGame(saveGameData);
		Monsters.LoadGame(saveGameData);
		Minimap.LoadGame(saveGameData);
		Physics.LoadGame(saveGameData);
		// A save without a familiar leaves the follower's name empty.
		Follower.GetComponent<NPC>().Name = GetFamiliarName();

		// Facing is applied through SetDirection so that the sprite flip matches the loaded
		// direction.
		SetDirection(saveGameData.Direction);
	}

	public string GetFamiliarName() {
		if (Monsters.Familiar == null) {
			return string.Empty;
		}
		else {
			return Monsters.Familiar.Name;
		}
	}

	/// <summary>
	/// Jump and Menu get their own labels and any other input type shows Interact. The hint is
	/// forced on for any non-Interact tooltip, while the visibility of the Interact tooltip is left
	/// to Update.
	/// </summary>
	public void SetButtonTooltip(EInputType inputType) {
		string text = "Interact";
		if (inputType == EInputType.JumpConfirm) {
			text = "Jump";
		}
		else if (inputType == EInputType.Menu) {
			text = "Menu";
		}

		InteractButtonText.text = text;
		InteractButtonView.SetKeyType(inputType);
		currentButtonTooltip = inputType;

		SetInteractHintActive(inputType != EInputType.Interact);
	}

	private void SetInteractHintActive(bool active) {
		if(active) {
			// Places the label 3 units right of the button's edge and rounds it to a whole unit; a
			// button at x 10 with width 20 puts the text at 23.
			InteractButtonText.transform.localPosition = 
				InteractButtonText.transform.localPosition.VectorChangeX(Mathf.RoundToInt(InteractButtonView.transform.localPosition.x + InteractButtonView.GetSize().x / 2 + 3));
		}
		InteractHint.SetActive(active);
	}

	/// <summary>
	/// Resets the child managers and the follower, then idles and faces right; the tooltip field is
	/// set directly, without refreshing the label or hint.
	/// </summary>
	public void Clear() {
		Monsters.Clear();
		Inventory.Clear();
		Follower.Clear();
		Minimap.Clear();

		Animator.Play("idle");
		SetDirection(1);

		currentButtonTooltip = EInputType.Interact;
	}
}
