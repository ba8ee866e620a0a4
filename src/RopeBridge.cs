/*
 * Rope bridge segments linked left and right into a chain. Each segment sags by a base amount
 * taken from its distance to the nearer chain end, plus smoothed weights from player and follower
 * contact. Contact sets a target weight on the touched segment and spreads it outward in both
 * directions, 0.03 less per link. Update eases the current weights toward the targets, repositions
 * the segment, picks its sprite, then clears the targets. Contact must therefore renew the weight,
 * or it eases back to zero.
 */
using UnityEngine;

public class RopeBridge : Interactable {
	public RopeBridge LeftLink;
	public RopeBridge RightLink;
	public tk2dSpriteAnimator Animator;

    public float TargetPlayerWeight { get; set; }
    public float TargetFollowerWeight { get; set; }

	protected Vector3 originalPosition;
	public Vector3 OriginalPosition {
		get {
			return originalPosition;
		}
	}

	private float distanceToFixedPoint;

	private float currentPlayerWeight;
	private float currentFollowerWeight;

    public override bool CanInteract() {
        return false;
    }

	protected override void Awake() {
		base.Awake();
		originalPosition = transform.position;
		// Counts segments to the nearer end, this one included. In a five-segment chain the middle
		// gets min(3,3)=3 and each end gets 1. The recursion relies on the links forming a chain
		// without loops.
		distanceToFixedPoint = Mathf.Min(GetDistanceToFixedPoint(-1), GetDistanceToFixedPoint(1));

        // Weights are still zero here, so only the base sag of sqrt(distance)*4 applies.
        UpdatePosition();
    }

	protected override void Start() {
		base.Start();
        UpdateVisuals();
    }

	void Update() {
		if(GameController.Instance == null || !GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Exploring))
			return;

        // Moves 15% of the remaining gap each frame, so the easing speed depends on frame rate.
        if(currentPlayerWeight != TargetPlayerWeight)
            currentPlayerWeight = Mathf.Lerp(currentPlayerWeight, TargetPlayerWeight, .15f);
        if(currentFollowerWeight != TargetFollowerWeight)
            currentFollowerWeight = Mathf.Lerp(currentFollowerWeight, TargetFollowerWeight, .15f);

        UpdatePosition();
        UpdateVisuals();

        // Cleared every frame, so weight lasts only while contact keeps setting it.
        TargetPlayerWeight = 0;
        TargetFollowerWeight = 0;
	}

	public override void PlayerContact() {
		// Weight is applied only when the player is grounded this frame or was last frame.
		if(PlayerController.Instance.Physics.Collisions.below || PlayerController.Instance.OldCollisionBelow) {
			// Heavier toward the middle of the chain, capped at 1. For example, distance 3 gives
			// 0.09.
			TargetPlayerWeight = Mathf.Min(1, distanceToFixedPoint * .03f);
			SpreadPlayerWeight(-1, false);
			SpreadPlayerWeight(1, false);
            PlayerController.Instance.Follower.RecordConnectedBridge(this);
		}
	}

	public void FollowerContact() {
        TargetFollowerWeight = Mathf.Min(1, distanceToFixedPoint * .03f);
        SpreadPlayerWeight(-1, true);
        SpreadPlayerWeight(1, true);
    }

	/// <summary>
	/// Each neighbour gets this segment's target minus 0.03, floored at 0, and then spreads further
	/// in the same direction. The reduction therefore builds up link by link.
	/// </summary>
	public void SpreadPlayerWeight(int direction, bool isFollower) {
		if(direction == -1 && LeftLink != null) {
            if(isFollower)
			    LeftLink.TargetFollowerWeight = Mathf.Max(0, TargetFollowerWeight - .03f);
            else
                LeftLink.TargetPlayerWeight = Mathf.Max(0, TargetPlayerWeight - .03f);
            LeftLink.SpreadPlayerWeight(direction, isFollower);
		} else if(direction == 1 && RightLink != null) {
            if(isFollower)
			    RightLink.TargetFollowerWeight = Mathf.Max(0, TargetFollowerWeight - .03f);
            else
			    RightLink.TargetPlayerWeight = Mathf.Max(0, TargetPlayerWeight - .03f);
			RightLink.SpreadPlayerWeight(direction, isFollower);
		}
	}

	protected void UpdateVisuals() {
		// A neighbour counts as connected when its rounded Y is higher than this segment's. The
		// sprite then leans toward the higher side; "normal" covers both sides or neither.
		bool leftConnected = LeftLink != null && Mathf.RoundToInt(LeftLink.transform.position.y) > Mathf.RoundToInt(transform.position.y);
		bool rightConnected = RightLink != null && Mathf.RoundToInt(RightLink.transform.position.y) > Mathf.RoundToInt(transform.position.y);

		if(leftConnected && rightConnected)
			Animator.Play("normal");
		else if(leftConnected)
			Animator.Play("left");
		else if(rightConnected)
			Animator.Play("right");
		else
			Animator.Play("normal");
	}
	
	public void UpdatePosition() {
		// Example: distance 4, player weight 0.12 and no follower give a drop of 8 + 1.44 = 9.44
		// units.
		this.transform.position = originalPosition + Vector3.down * (Mathf.Sqrt(distanceToFixedPoint) * 4 + currentPlayerWeight * 12 + currentFollowerWeight * 8);
	}

	public float GetDistanceToFixedPoint(int direction) {
		if(direction == 1) {
			if(RightLink == null)
				return 1;
			else
				return 1 + RightLink.GetDistanceToFixedPoint(direction);
		}

		if(LeftLink == null)
			return 1;
		else
			return 1 + LeftLink.GetDistanceToFixedPoint(direction);
	}
}
