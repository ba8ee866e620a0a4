/*
 * Base for event-started nodes: ShouldStartImpulse is false, so the owner's polling never starts
 * them, and Trigger creates an impulse and updates it at once.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class ScriptTrigger : ScriptNode {
    protected ScriptTrigger() {
    }

    public override bool IsFinished() {
        return true;
    }

    public override bool ShouldStartImpulse() {
        return false;
    }

    public void Trigger() {
        ScriptImpulse impulse = this.ScriptOwner.CreateImpulse(this, this);
        this.ScriptOwner.UpdateImpulse(impulse);
    }
}
