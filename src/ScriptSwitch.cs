/*
 * Cycles through its outputs on successive passes: each FinishNode advances the index modulo
 * ConnectionsCount, so three outputs are used 0, 1, 2, 0 across impulses, as the index is never
 * reset.
 */
using System;

[Serializable]
public class ScriptSwitch : ScriptNode {
    protected int currentOutConnection;

    public int ConnectionsCount = 2;

    public override int ConnectionSlots {
        get {
            return ConnectionsCount;
        }
    }

    public override void FinishNode(ScriptImpulse impulse) {
        currentOutConnection = (currentOutConnection + 1) % ConnectionsCount;
    }

    public override bool IsFinished() {
        return true;
    }

    public override int GetImpulseConnectionIndex() {
        return currentOutConnection;
    }
}
