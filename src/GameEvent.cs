/*
 * A one-time scene event keyed by the progress bool EventName. The first player contact sets the
 * bool, forces the player's idle animation, and runs any ScriptOwner touch script through the base
 * class. On Start, if the event already happened and DisappearBool is empty or also set, every
 * participant is hidden. Direct interaction is always refused.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameEvent : Interactable {
    public string EventName;
    public string DisappearBool;
    public List<GameObject> Participants;

    public override bool CanInteract() {
        return false;
    }

    protected override void Start() {
        if (GameController.Instance == null) { return; }
        if (ProgressManager.Instance.GetBool(EventName)) {
            // A null or empty DisappearBool means participants vanish as soon as the event has
            // happened.
            if (DisappearBool == null || DisappearBool == string.Empty || ProgressManager.Instance.GetBool(DisappearBool)) {
                foreach (GameObject gObj in Participants) {
                    gObj.SetActive(false);
                }
            }
        }
    }

    public override void PlayerContact() {
        if (!ProgressManager.Instance.GetBool(EventName)) {
            ProgressManager.Instance.SetBool(EventName, true);
            PlayerController.Instance.Animator.Play("idle");
            base.PlayerContact();
        }
    }
}
