/*
 * Switches the level background music to Audio and finishes immediately.
 */
using UnityEngine;

public class PlayAudioAction : ScriptAction
{
	public AudioClip Audio;

	public override void StartNode(ScriptImpulse impulse)
	{
		AudioController.Instance.PlayLevelBGM(Audio);
		Finish();
	}
}
