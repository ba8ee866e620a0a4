/*
 * Opens the dialogue view for the Narrator's NPC component with the configured text, title,
 * narration flag and auto-close time. The node finishes only when the dialogue's close callback
 * fires.
 */
using System;
using UnityEngine;

[Serializable]
public class DialogueAction : ScriptAction
{
    public GameObject Narrator;
    public String Title;
    public bool IsNarration;
    public float AutoCloseTime;
    [TextArea] public String Text = "Dialogue text";

    public override void StartNode(ScriptImpulse impulse)
    {
        var npc = GetTarget(Narrator).GetComponent<NPC>();
        DialogueView.Instance.Open(npc, Text, Title, OnDialogueFinished, IsNarration, AutoCloseTime, true);
    }

    protected void OnDialogueFinished()
    {
        Finish();
    }
}
