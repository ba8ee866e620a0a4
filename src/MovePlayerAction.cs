/*
 * Walks the player horizontally by Translate through a forced movement direction, finishing once
 * the x distance from the start reaches its size.
 */
using UnityEngine;

public class MovePlayerAction : ScriptAction
{
	public float Translate;
	public bool TurnAtTheEnd = false;

	protected float startPosX;

	public override void StartNode(ScriptImpulse impulse)
	{
		StartCinematic();
		startPosX = PlayerController.Instance.transform.position.x;

		// Mathf.Sign(0) is 1, but Translate 0 finishes on the first Update since any distance
		// meets 0.
		PlayerController.Instance.ForceMovementDirection = (int) Mathf.Sign(Translate);
	}

	public override void Update()
	{
		if (Mathf.Abs(PlayerController.Instance.transform.position.x - startPosX) >= Mathf.Abs(Translate))
		{
			PlayerController.Instance.ForceMovementDirection = 0;
			PlayerController.Instance.Animator.Play("idle");
			PlayerController.Instance.Follower.Animator.Play("idle");
			Finish();
			
			if (TurnAtTheEnd)
				PlayerController.Instance.Flip();
			
			EndCinematic();
		}
	}
}
