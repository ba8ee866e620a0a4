/*
 * Starts an impulse from this node on an interact event.
 */
using System;
using UnityEngine;

[Serializable]
public class InteractTrigger : ScriptTrigger {
    public override void Interact() {
        Trigger();
    }
}
