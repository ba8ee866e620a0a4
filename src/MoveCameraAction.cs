/*
 * Pans the camera by Translate over Duration seconds, eased by MovementType, during a cinematic.
 */
using UnityEngine;

public class MoveCameraAction : ScriptAction
{
	public Vector3 Translate;
	public float Duration = 1;
	public EMovementType MovementType;

	protected float startTime;
	protected Vector3 startCameraPos;

	public override void StartNode(ScriptImpulse impulse)
	{
		startTime = Time.time;
		StartCinematic();

		startCameraPos = CameraController.Instance.transform.position;
	}

	public override void Update()
	{
		// t is elapsed time over Duration clamped to 0..1, so with Duration 2 one second in gives
		// 0.5; positions are rounded to whole units.
		float t = Mathf.Clamp01((Time.time - startTime) / Duration);
		Vector3 nextPos = startCameraPos + Utils.InterpolateMovement(t, MovementType) * Translate;
		nextPos.x = Mathf.Round(nextPos.x);
		nextPos.y = Mathf.Round(nextPos.y);

		CameraController.Instance.SetPosition(nextPos);

		if (t >= 1)
		{
			Finish();
			EndCinematic();
		}
	}
}
