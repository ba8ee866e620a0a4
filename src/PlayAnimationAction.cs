/*
 * Plays AnimName on the target's sprite animator.
 */
using UnityEngine;

public class PlayAnimationAction : ScriptAction
{
	public GameObject Target;
	public string AnimName;
	public override void StartNode(ScriptImpulse impulse)
	{
		GetTarget(Target).GetComponent<tk2dSpriteAnimator>().Play(AnimName);

		tk2dSpriteAnimationClip.WrapMode mode = GetTarget(Target).GetComponent<tk2dSpriteAnimator>().CurrentClip.wrapMode;
		// Looping clips never stop playing, so the node finishes here and the impulse moves on at
		// once; other clips hold a cinematic until Update sees the clip has stopped.
		if (mode == tk2dSpriteAnimationClip.WrapMode.Loop
			|| mode == tk2dSpriteAnimationClip.WrapMode.LoopSection
			|| mode == tk2dSpriteAnimationClip.WrapMode.RandomLoop
			|| mode == tk2dSpriteAnimationClip.WrapMode.PingPong)
		{
			Finish();
		}
		else
		{
			StartCinematic();
		}
	}

	public override void Update()
	{
		if (GetTarget(Target).GetComponent<tk2dSpriteAnimator>().IsPlaying(AnimName) == false)
		{
			Finish();
			EndCinematic();
		}
	}
}
