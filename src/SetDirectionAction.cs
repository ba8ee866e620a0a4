/*
 * Turns the target right or left and finishes at once.
 */
using UnityEngine;

public class SetDirectionAction : ScriptAction
{
	public GameObject Target;

	public EHorizontalDirection Direction;

	public enum EHorizontalDirection
	{
		Right,
		Left
	}

	protected float distanceTravelled;

	public override void StartNode(ScriptImpulse impulse)
	{
		GameObject target = GetTarget(Target);
		PlayerController player = target.GetComponent<PlayerController>();
		if (player != null)
		{
			// The player turns through SetDirection with 1 or -1; other objects have their scale x
			// set to the same value.
			player.SetDirection(Direction == EHorizontalDirection.Right ? 1 : -1);
		}
		else
		{
			target.transform.localScale = Utils.VectorChangeX(target.transform.localScale, Direction == EHorizontalDirection.Right ? 1 : -1);
		}

		Finish();
	}
}
