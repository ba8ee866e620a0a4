/*
 * Places the player's follower 48 units ahead of the player, at Socket, or releases its forced
 * position, then holds a cinematic for 0.2 seconds.
 */
using UnityEngine;

public class PositionFollowerAction : ScriptAction
{
	public GameObject Socket;
	public bool FaceAwayFromPlayer;
	public bool InFrontOfPlayer = true;
	public int Direction = 1;

	protected float timer;

	public override void StartNode(ScriptImpulse impulse)
	{
		StartCinematic();

		if (InFrontOfPlayer)
		{
			// The facing is the player's direction negated, times Direction, negated again for
			// FaceAwayFromPlayer: player Direction 1 with defaults gives -1.
			int dir = (FaceAwayFromPlayer ? -1 : 1) * -PlayerController.Instance.Direction * Direction;
			PositionFollower(PlayerController.Instance.transform.position + PlayerController.Instance.Direction * Vector3.right * 48,
			                 dir);
		}
		else if (Socket != null)
		{
			PositionFollower(Socket.transform.position, Direction);
		}
		else
		{
			PlayerController.Instance.Follower.ClearForcedPosition();
		}

		timer = 0;
	}

	private void PositionFollower(Vector3 targetPos, int direction)
	{
		PlayerController.Instance.Follower.ForcePosition(targetPos, direction);
	}

	public override void Update()
	{
		timer += Time.deltaTime;
		if (timer > 0.2f)
		{
			Finish();
			EndCinematic();
		}
	}
}
