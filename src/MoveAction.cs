/*
 * Moves a target by Translate, instantly when Teleport is set, otherwise by walking it along the
 * ground each frame until the distance is covered, with walk and idle clips and an optional flip
 * at the end.
 */
using UnityEngine;

public class MoveAction : ScriptAction
{
	public GameObject Target;
	public Vector3 Translate;
	public float Speed = 120;
	public bool TurnAtTheEnd = false;
	public bool Teleport = false;
	public bool IsCinematic = true;

	protected float distanceTravelled;

	public override void StartNode(ScriptImpulse impulse)
	{
		if (Teleport)
		{
			Vector3 newPos = GetTarget(Target).transform.position;
			newPos += Translate;
			GetTarget(Target).transform.position = newPos;

			// Mathf.Sign treats 0 as positive, so a Translate.x of 0 gives scale 1, or -1 when
			// turning.
			if (TurnAtTheEnd)
			{
				GetTarget(Target).transform.localScale = new Vector3(-Mathf.Sign(Translate.x), 1, 1);
			}
			else
			{
				GetTarget(Target).transform.localScale = new Vector3(Mathf.Sign(Translate.x), 1, 1);
			}

			Finish();
		}
		else
		{
			if (IsCinematic)
			{
				StartCinematic();
			}

			tk2dSpriteAnimator sprAnim = GetTarget(Target).GetComponent<tk2dSpriteAnimator>();
			if (sprAnim != null)
			{
				sprAnim.Play("walk");
			}

			if (Translate.x != 0)
			{
				GetTarget(Target).transform.localScale = new Vector3(Mathf.Sign(Translate.x), 1, 1);
			}

			distanceTravelled = 0;
		}
	}

	public override void Update()
	{
		float dist = Time.deltaTime * Speed;
		distanceTravelled += dist;
		
		// Each step is Speed times frame time, 2.4 units at Speed 120 and 0.02 s; the new point is
		// snapped to the ground hit and raised by half the sprite's untrimmed height, rounded.
		Vector3 newPos = GetTarget(Target).transform.position + Translate.normalized * dist;
		RaycastHit2D hit = Utils.CheckForGround(newPos, 16.0f);
		newPos.x = hit.point.x;
		newPos.y = hit.point.y + Mathf.RoundToInt(GetTarget(Target).GetComponent<tk2dBaseSprite>().GetUntrimmedBounds().size.y / 2);
		GetTarget(Target).transform.position = newPos;
		
		// Arrival counts the steps taken: with Translate (100,0,0) and 2.4-unit steps it ends on
		// frame 42, at 100.8.
		if (distanceTravelled > Translate.magnitude)
		{
			tk2dSpriteAnimator sprAnim = GetTarget(Target).GetComponent<tk2dSpriteAnimator>();
			if (sprAnim != null)
			{
				sprAnim.Play("idle");
			}
			
			if (IsCinematic)
			{
				EndCinematic();
			}
			
			if (TurnAtTheEnd)
			{
				GetTarget(Target).transform.localScale = new Vector3(-GetTarget(Target).transform.localScale.x, 1, 1);
			}

			Finish();
		}
	}
}
