/*
 * Starts an impulse from this node when combat finishes.
 */
using System;

[Serializable]
public class FinishCombatTrigger : ScriptTrigger {
    public override void FinishCombat() {
        Trigger();
    }
}
