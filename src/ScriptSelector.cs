/*
 * Tries its outputs one after another: it registers as the impulse's failure callback, and each
 * failure moves to the next output and returns the impulse to this node. With two outputs, failing
 * on 0 then 1 unregisters it and makes Evaluate return false.
 */
using System;
using UnityEngine;

[Serializable]
public class ScriptSelector : ScriptNode
{
    protected int currentOutConnection;

    public int ConnectionsCount = 2;
    
    public override int ConnectionSlots {
        get {
            return ConnectionsCount;
        }
    }

    public override void StartNode(ScriptImpulse impulse) {
        impulse.CallbackOnFail = this;
        currentOutConnection = 0;
    }

    public override bool Evaluate() {
        return currentOutConnection < ConnectionsCount;
    }
    
    public override bool IsFinished() {
        return true;
    }

    public override int GetImpulseConnectionIndex() {
        return currentOutConnection;
    }

    public override void ImpulseFailedCallback(ScriptImpulse impulse) {
        ++currentOutConnection;
        impulse.CurrentNode = this;
        if (currentOutConnection >= ConnectionsCount) {
            impulse.CallbackOnFail = null;
        }
    }
}
