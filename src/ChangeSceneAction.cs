/*
 * Starts a black fade-out and a scripted scene change to SceneName, both timed by FadeoutTime and
 * carrying the player's current position, then finishes without waiting for either.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeSceneAction : ScriptAction
{
    public String SceneName;
    public float FadeoutTime = 1;

    public override void StartNode(ScriptImpulse impulse)
    {
        OverlayController.Instance.StartFadeOut(Color.black, FadeoutTime);
        GameController.Instance.StartSceneChange(SceneName, PlayerController.Instance.transform.position, GameController.SceneChangeType.ScriptedSceneChange, FadeoutTime);
        Finish();
    }
}
