/*
 * Moves the player's box collider with raycasts instead of a rigidbody. Each Move call first
 * recovers the player from being embedded in foreground tiles. It then applies horizontal
 * acceleration, gravity and a variable-height jump to velocity, scales velocity into a per-frame
 * move delta, and trims that delta with slope descent, horizontal casts and vertical casts before
 * translating the transform. Collision flags are rebuilt on every call in a CollisionInfo that
 * PlayerController reads afterwards for grounding and landing. Velocity and collision state are
 * written to save data and restored from it.
 */
using UnityEngine;

public class PlayerPhysics : MonoBehaviour {
	public float HorizontalAcceleration = 1000f;
	public float HorizontalAirAcceleration = 500f;
	public float HorizontalDeceleration = 2000f;
	public float MaxHorizontalVelocity = 120f;
	public float Gravity = 500f;
	public float JumpAcceleration = 1000f;
	public float HighJumpAcceleration = 1500f;
	public float JumpKickAcceleration = 250f;
	public float MaxFallingSpeed = 250f;
	public float JumpApplyTime = 0.1f;
	public LayerMask CollisionMask;
	public Vector2 SafeTreshhold;

	public bool SideCollision { get; set; }

	protected Vector2 velocity;
	public Vector2 Velocity {
		get {
			return velocity;
		}
		set {
			velocity = value;
		}
	}

	/// <summary>
	/// Zero when no jump is being extended; set to a small positive value on takeoff and advanced
	/// while the button is held until it reaches JumpApplyTime.
	/// </summary>
	protected float StartedJumpingTimer = 0f;

	protected BoxCollider2D col;

	/// <summary>
	/// Rays start this far inside the collider and every hit distance has it subtracted, so the box
	/// stops just short of surfaces.
	/// </summary>
	public float SkinWidth = 0.1f;

	public int HorizontalRaycasts = 5;
	public int VerticalRaycasts = 3;
	public float MaxClimbAngle = 80f;
	public float MaxDescendAngle = 70f;

	/// <summary>
	/// Tile layer index passed to the map when testing whether the player is embedded.
	/// </summary>
	public int ForegroundLayer = 3;

	private RaycastOrigins raycastOrigins;
	[System.Serializable]
	public struct CollisionInfo {
		public bool above, below;
		public bool left, right;

		public bool climbingSlope;
		public bool descendingSlope;
		public float slopeAngle, slopeAngleOld;
		public Vector3 velocityOld;
		public Vector2 moveDeltaOld;

		/// <summary>
		/// Called before each move's casts. It keeps the previous slope angle in slopeAngleOld so
		/// HorizontalCollisions can tell when a new slope starts; velocityOld and moveDeltaOld are
		/// overwritten by Move rather than cleared here.
		/// </summary>
		public void Reset() {
			above = below = false;
			left = right = false;
			climbingSlope = false;
			descendingSlope = false;

			slopeAngleOld = slopeAngle;
			slopeAngle = 0;
		}
	};
	private CollisionInfo collisions;
	public CollisionInfo Collisions {
		get {
			return collisions;
		}
	}

	protected void Awake() {
		col = GetComponent<BoxCollider2D>();
	}

	/// <summary>
	/// The first test uses tiles only, while the retries also need the raycast checks to pass. The
	/// player is tried at up to 12 positions 5 units apart upward (offsets 0 to 55), then the same
	/// downward, then at the MapSettings object's position with z set to 0, and otherwise is put
	/// back where it was.
	/// </summary>
	protected void HandleInsideWalls() {
		if (IsPlayerInsideWall(false)) {
			Vector3 originalPlayerPosition = PlayerController.Instance.transform.position;

			// Try pushing player up and down until fixed
			for (int i = 0; i < 12; i++) {
				PlayerController.Instance.transform.position = originalPlayerPosition + (Vector3.up * 5) * i;

				if (!IsPlayerInsideWall(true)) {
					return;
				}
			}
			for (int i = 0; i < 12; i++) {
				PlayerController.Instance.transform.position = originalPlayerPosition + (Vector3.down * 5) * i;

				if (!IsPlayerInsideWall(true)) {
					return;
				}
			}

			// Still inside tile; Put player above map
			GameObject mapSettings = GameObject.FindWithTag("MapSettings");
			if (mapSettings != null) {
				MapSettings ms = mapSettings.GetComponent<MapSettings>();
				PlayerController.Instance.transform.position = ms.transform.position.VectorChangeZ(0);
				return;
			}

			// Else: put player back to current position
			PlayerController.Instance.transform.position = originalPlayerPosition;
		}
	}

	/// <summary>
	/// Counts as embedded when the centre and all four edge points, each SkinWidth inside the
	/// collider box, lie on blocking tiles. With doColliderChecks, any vertical ray hit from the
	/// centre within half the height also counts as embedded.
	/// </summary>
	private bool IsPlayerInsideWall(bool doColliderChecks) {
		// Without a map, no position counts as inside a wall.
		if (CameraController.Instance.Map == null) {
			return false;
		}

		Vector3 playerPos =
			PlayerController.Instance.transform.position +
			new Vector3(col.offset.x, col.offset.y, 0);

		int centerTileID = CameraController.Instance.Map.GetTileIdAtPosition(playerPos, ForegroundLayer);
		int topTileID = CameraController.Instance.Map.GetTileIdAtPosition(playerPos + Vector3.up * (col.size.y / 2f - SkinWidth), ForegroundLayer);
		int bottomTileID = CameraController.Instance.Map.GetTileIdAtPosition(playerPos + Vector3.down * (col.size.y / 2f - SkinWidth), ForegroundLayer);
		int rightTileID = CameraController.Instance.Map.GetTileIdAtPosition(playerPos + Vector3.right * (col.size.x / 2f - SkinWidth), ForegroundLayer);
		int leftTileID = CameraController.Instance.Map.GetTileIdAtPosition(playerPos + Vector3.left * (col.size.x / 2f - SkinWidth), ForegroundLayer);

		if (
			CheckIsBlockingTile(centerTileID) &&
			CheckIsBlockingTile(topTileID) &&
			CheckIsBlockingTile(bottomTileID) &&
			CheckIsBlockingTile(rightTileID) &&
			CheckIsBlockingTile(leftTileID)
			)
		{
			return true;
		}

		if (!doColliderChecks) {
			return false;
		}
		// Additional checks, because the above checks are unreliable at
		// getting the correct tile for some reason
		RaycastHit2D topRayCast = Physics2D.Raycast(playerPos, Vector2.up, col.size.y / 2f - SkinWidth, CollisionMask);
		RaycastHit2D bottomRayCast = Physics2D.Raycast(playerPos, Vector2.down, col.size.y / 2f - SkinWidth, CollisionMask);
		return topRayCast || bottomRayCast;
	}

	private bool CheckIsBlockingTile(int tileId) {
		// -1 means no tile at the position; only Box and Custom collider types block.
		if (tileId == -1) {
			return false;
		}

		tk2dSpriteDefinition.ColliderType tileType =
			CameraController.Instance.Map.SpriteCollectionInst.spriteDefinitions[tileId].colliderType;

		return (tileType == tk2dSpriteDefinition.ColliderType.Box) || (tileType == tk2dSpriteDefinition.ColliderType.Custom);
	}

	public void Move(int horizontalInput, bool jumpDown, bool jumpContinuous) {
		// Check if player has been teleported inside a wall (glitch)
		HandleInsideWalls();

		// In water, the move delta is scaled by 0.6 and the stored velocity is left unscaled.
		float waterDrag = PlayerController.Instance.IsInWater ? 0.6f : 1;
		// Caps the time step at 0.1 seconds, so a long frame moves no further than a 0.1-second
		// step.
		float variableDeltaTime = Mathf.Min(Time.deltaTime, 0.1f);

		// Ground acceleration also applies during the 0.1-second grace period after leaving the
		// ground.
		float acceleration = (collisions.below || PlayerController.Instance.OldCollisionBelow) ? HorizontalAcceleration : HorizontalAirAcceleration;

		// Stop immediately if move direction changed on the ground
		if (velocity.x != 0 && horizontalInput != Mathf.Sign(velocity.x) && horizontalInput != 0 && collisions.below) {
			velocity.x = 0;
		}

		// Handle horizontal input
		if (horizontalInput == -1) {
			// At 1000 acceleration and a 0.02-second frame, each frame adds 20 units per second,
			// so the 120 cap is reached six frames after starting from rest.
			velocity.x = Mathf.Max(
				velocity.x - (acceleration * variableDeltaTime),
				-MaxHorizontalVelocity);
		}
		else if (horizontalInput == 1) {
			velocity.x = Mathf.Min(
				velocity.x + (acceleration * variableDeltaTime),
				MaxHorizontalVelocity);
		}
		// No horizontal input - decelerate
		else {
			// With 2000 deceleration and a 0.02-second frame, each frame removes 40, and the speed
			// stops at zero instead of reversing.
			if (velocity.x > 0) {
				velocity.x = Mathf.Max(0, velocity.x - HorizontalDeceleration * variableDeltaTime);
			}
			else if (velocity.x < 0) {
				velocity.x = Mathf.Min(0, velocity.x + HorizontalDeceleration * variableDeltaTime);
			}
		}

		// Apply gravity
		velocity.y = Mathf.Max(
			velocity.y - (Gravity * variableDeltaTime),
			-MaxFallingSpeed);

		// Handle jumping
		if (jumpDown && (collisions.below || (PlayerController.Instance.OldCollisionBelow && velocity.y <= 0))) {
			velocity.y = JumpKickAcceleration;

			StartedJumpingTimer = 0.001f;

			PlayerController.Instance.Animator.Play("jump");
		}
		// Holding jump button - apply more accelleration (frog jump style) for a total of JumpApplyTime
		else if (jumpContinuous && StartedJumpingTimer > 0) {
			float jumpAcc = JumpAcceleration;
			if (PlayerController.Instance.Inventory.HasUniqueItem(EUniqueItemId.HighJumpBoots)) {
				jumpAcc = HighJumpAcceleration;
			}

			// The final step is clipped so the boost lasts at most JumpApplyTime. Starting at
			// 0.001 with 0.02-second frames, four frames add 20 each and a fifth adds 19, which
			// brings the timer to 0.1; the timer then resets and the boost ends.
			float deltaTime = Mathf.Min(variableDeltaTime, JumpApplyTime - StartedJumpingTimer);
			velocity.y += jumpAcc * deltaTime;
			StartedJumpingTimer += deltaTime;
			if (StartedJumpingTimer >= JumpApplyTime) {
				StartedJumpingTimer = 0;
			}
		}
		else {
			// Releasing the button clears the timer, so a released jump cannot be extended again.
			StartedJumpingTimer = 0f;
		}

		// Calculate amount to move player
		UpdateRaycastOrigins();
		// Origins must be current and flags cleared before the casts below fill them in.
		collisions.Reset();

		Vector2 moveDelta = velocity * variableDeltaTime * (waterDrag);

		// The pre-collision velocity feeds PlayerController's landing thresholds, and the
		// unadjusted delta lets HorizontalCollisions restart when a descent turns into a climb.
		collisions.velocityOld = velocity;
		collisions.moveDeltaOld = moveDelta;
		// Order matters: descent adjusts the delta first, the horizontal casts may turn it into a
		// climb, and the vertical casts then work on the resulting y.
		if (moveDelta.y < 0) {
			DescendSlope(ref moveDelta);
		}

		if (moveDelta.x != 0) {
			HorizontalCollisions(ref moveDelta);
		}

		if (moveDelta.y != 0) {
			VerticalCollisions(ref moveDelta);
		}

		// Handle landing or hitting the ceiling
		if (collisions.below || collisions.above) {
			velocity.y = 0f;
		}

		// Handle running into wall
		if (collisions.right || collisions.left) {
			velocity.x = 0f;
		}

		// Apply movement
		transform.Translate(new Vector3(moveDelta.x, moveDelta.y));

		// Clamp to map
		if (PlayerController.Instance.Minimap.CurrentEntry != null && !PlayerController.Instance.IsChangingScenesAnimation) {
			// Keeps x between 0 and MapData.Size.x * 30 * 16 - 16; with Size.x of 2 the range is 0
			// to 944. The clamp is skipped while a scene transition animation runs.
			transform.position = transform.position.VectorChangeX(
				Mathf.Clamp(transform.position.x, 0, PlayerController.Instance.Minimap.CurrentEntry.MapData.Size.x * 30 * 16 - 16));
		}
	}

	private void UpdateRaycastOrigins() {
		Bounds bounds = col.bounds;
		// Shrinks the bounds by SkinWidth on every side.
		bounds.Expand(SkinWidth * -2);

		raycastOrigins.bottomLeft = new Vector2(bounds.min.x, bounds.min.y);
		raycastOrigins.bottomRight = new Vector2(bounds.max.x, bounds.min.y);
		raycastOrigins.topLeft = new Vector2(bounds.min.x, bounds.max.y);
		raycastOrigins.topRight = new Vector2(bounds.max.x, bounds.max.y);
	}

	/// <summary>
	/// Casts HorizontalRaycasts rays spaced evenly from the bottom to the top of the leading side;
	/// with 5 rays over a 20-unit inset box they are 5 units apart. The spacing divides by
	/// HorizontalRaycasts - 1, so at least two rays are expected. Each hit shortens the remaining
	/// rays, so only the closest obstacle counts.
	/// </summary>
	private void HorizontalCollisions(ref Vector2 moveDelta) {
		float directionX = Mathf.Sign(moveDelta.x);
		float rayLength = Mathf.Abs(moveDelta.x) + SkinWidth;

		float raySpacing = (raycastOrigins.topLeft.y - raycastOrigins.bottomLeft.y) / (HorizontalRaycasts - 1);

		for (int i = 0; i < HorizontalRaycasts; i++) {
			Vector2 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
			rayOrigin += Vector2.up * (raySpacing * i);

			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right * directionX, rayLength, CollisionMask);

			Debug.DrawRay(rayOrigin, Vector2.right * directionX * rayLength, Color.red);
			
			if(hit) {
				float slopeAngle = Vector2.Angle(hit.normal, Vector2.up);
				if(i == 0 && slopeAngle <= MaxClimbAngle) {
					if(collisions.descendingSlope) {
						collisions.descendingSlope = false;
						// Leaving a descent straight into a climb restarts from this frame's
						// unadjusted move.
						moveDelta = collisions.moveDeltaOld;
					}

					float distanceToSlopeStart = 0;
					// On a new slope the player first moves flat to where the slope starts, only
					// the rest of the move becomes the climb, and the flat part is added back
					// after ClimbSlope.
					if(slopeAngle != collisions.slopeAngleOld) {
						distanceToSlopeStart = hit.distance - SkinWidth;
						moveDelta.x -= distanceToSlopeStart * directionX;
					}

					ClimbSlope(ref moveDelta, slopeAngle, distanceToSlopeStart);

					moveDelta.x += distanceToSlopeStart * directionX;
				}

				if (!collisions.climbingSlope || slopeAngle > MaxClimbAngle) {
					moveDelta.x = (hit.distance - SkinWidth) * directionX;
					rayLength = hit.distance;

					// When a wall ends a climb, x is capped and y is recomputed from the slope
					// angle so the player stays on the slope's surface.
					if(collisions.climbingSlope) {
						moveDelta.y = Mathf.Tan(collisions.slopeAngle * Mathf.Deg2Rad) * Mathf.Abs(moveDelta.x);
					}

					collisions.left = (directionX == -1);
					collisions.right = (directionX == 1);
				}
			}
		}
	}

	/// <summary>
	/// Casts VerticalRaycasts rays from the leading edge, starting at the right corner and stepping
	/// left, each offset by this frame's x move so they test where the box will be. Every hit
	/// shortens the move and the ray length; below accumulates across rays, while above is set by
	/// each hit.
	/// </summary>
	private void VerticalCollisions(ref Vector2 moveDelta) {
		float directionY = Mathf.Sign(moveDelta.y);
		float rayLength = Mathf.Abs(moveDelta.y) + SkinWidth;

		float raySpacing = (raycastOrigins.bottomRight.x - raycastOrigins.bottomLeft.x) / (VerticalRaycasts - 1);

		for (int i = 0; i < VerticalRaycasts; i++) {
			Vector2 rayOrigin = (directionY == -1) ? raycastOrigins.bottomRight : raycastOrigins.topRight;
			rayOrigin += Vector2.left * (raySpacing * i - moveDelta.x);

			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, CollisionMask);

			Debug.DrawRay(rayOrigin, Vector2.up * directionY * rayLength, Color.red, 20f, false);

			if (hit) {
				moveDelta.y = (hit.distance - SkinWidth) * directionY;
				rayLength = hit.distance;

				// On a slope, x is recomputed from the shortened y so the movement stays along the
				// slope.
				if(collisions.climbingSlope) {
					moveDelta.x = moveDelta.y / Mathf.Tan(collisions.slopeAngle * Mathf.Deg2Rad) * Mathf.Sign(moveDelta.x);
				}

				collisions.below |= (directionY == -1);
				collisions.above = (directionY == 1);
			}
		}
		
		// Looks ahead at the new height for a change in slope angle; if one is found, x stops at
		// the new slope and the stored angle is updated.
		if(collisions.climbingSlope) {
			float directionX = Mathf.Sign(moveDelta.x);
			rayLength = Mathf.Abs(moveDelta.x) + SkinWidth;
			Vector2 rayOrigin = ((directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight) + Vector2.up * moveDelta.y;
			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right * directionX, rayLength, CollisionMask);

			if(hit) {
				float slopeAngle = Vector2.Angle(hit.normal, Vector2.up);
				if(slopeAngle != collisions.slopeAngle) {
					moveDelta.x = (hit.distance - SkinWidth) * directionX;
					collisions.slopeAngle = slopeAngle;
				}
			}
		}
	}

	/// <summary>
	/// Casts 16 units down from 16 units above the bottom centre of the inset box, so it detects
	/// collider geometry within that span ending at the bottom centre.
	/// </summary>
	public bool CheckGroundCollision() {
		UpdateRaycastOrigins();

		float checkRange = 16f;

		Vector2 rayOrigin = ((raycastOrigins.bottomRight + raycastOrigins.bottomLeft) / 2f) + Vector2.up * checkRange;

		RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.down, checkRange, CollisionMask);

		return hit;
	}

	/// <summary>
	/// Redirects the horizontal distance along the slope: at 30 degrees, a 10-unit move becomes
	/// 8.66 across and 5 up. This applies only when y is not already higher, so a jump keeps its
	/// upward motion. A final downward ray from the new foot position trims y when the ground there
	/// has a different angle.
	/// </summary>
	private void ClimbSlope(ref Vector2 moveDelta, float slopeAngle, float distanceToSlopeStart) {
		float moveDistance = Mathf.Abs(moveDelta.x);
		float climbVelocityY = Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * moveDistance;

		float directionX = Mathf.Sign(moveDelta.x);

		if(moveDelta.y <= climbVelocityY) {
			moveDelta.y = climbVelocityY;
			moveDelta.x = Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * moveDistance * Mathf.Sign(moveDelta.x);
			collisions.below = true;
			collisions.climbingSlope = true;
			collisions.slopeAngle = slopeAngle;

			Vector2 rayOrigin = (directionX == 1) ? raycastOrigins.bottomRight : raycastOrigins.bottomLeft;
			rayOrigin += moveDelta + (Vector2.right * distanceToSlopeStart * directionX);
			float rayLength = Mathf.Abs(moveDelta.y) + SkinWidth;
			RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.down, rayLength, CollisionMask);

			if (hit && Vector2.Angle(hit.normal, Vector2.up) != collisions.slopeAngle) {
				moveDelta.y -= hit.distance - SkinWidth;
			}
		}
	}

	/// <summary>
	/// Casts straight down without a length limit from the trailing bottom corner. The move follows
	/// the slope when the slope falls away in the movement direction, is within MaxDescendAngle and
	/// is close enough to reach this frame. At 45 degrees and 10 units across, the foot must be
	/// within 10 units of the slope, and the move becomes 7.07 across and 7.07 further down.
	/// </summary>
	private void DescendSlope(ref Vector2 moveDelta) {
		float directionX = Mathf.Sign(moveDelta.x);
		Vector2 rayOrigin = (directionX == -1) ? raycastOrigins.bottomRight : raycastOrigins.bottomLeft;

		RaycastHit2D hit = Physics2D.Raycast(rayOrigin, -Vector2.up, Mathf.Infinity, CollisionMask);

		if (hit) {
			float slopeAngle = Vector2.Angle(hit.normal, Vector2.up);
			if(slopeAngle != 0 && slopeAngle <= MaxDescendAngle) {
				// A normal whose x sign matches the movement direction means the ground drops away
				// ahead.
				if(Mathf.Sign(hit.normal.x) == directionX) {
					if(hit.distance - SkinWidth <= Mathf.Tan(slopeAngle * Mathf.Deg2Rad) * Mathf.Abs(moveDelta.x)) {
						float moveDistance = Mathf.Abs(moveDelta.x);
						float descendVelocityY = Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * moveDistance;
						moveDelta.x = Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * moveDistance * Mathf.Sign(moveDelta.x);
						moveDelta.y -= descendVelocityY;

						collisions.slopeAngle = slopeAngle;
						collisions.descendingSlope = true;
						collisions.below = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Collision state is saved along with velocity so the grounding flags are restored on load.
	/// </summary>
	public void SaveGame(SaveGameData saveGameData) {
		saveGameData.Velocity = velocity;
		saveGameData.CollisionInfo = collisions;
	}

	public void LoadGame(SaveGameData saveGameData) {
		velocity = saveGameData.Velocity;
		collisions = saveGameData.CollisionInfo;
	}

	struct RaycastOrigins {
		public Vector2 topLeft, topRight;
		public Vector2 bottomLeft, bottomRight;
	}
}
