/*
 * Opens a multi-choice popup with Title and Options and finishes when one is picked. The script
 * continues through the output slot whose index equals the chosen option.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ChoiceAction : ScriptAction
{
    public String Title;
    public List<String> Options;

    protected int selectionOption;

    public override void StartNode(ScriptImpulse impulse)
    {
        UIController.Instance.MultiChoicePopup.Open(false, OnChoiceSelected, Title, Options.ToArray());
    }

    public override int ConnectionSlots
    {
        get
        {
            // Always at least one slot: null or empty Options give 1, and three options give 3.
            return Options != null ? Mathf.Max(1, Options.Count) : 1;
        }
    }

    public override int GetImpulseConnectionIndex()
    {
        // Valid only after OnChoiceSelected has stored the pick.
        return selectionOption;
    }

    protected void OnChoiceSelected(int selectedIndex)
    {
        selectionOption = selectedIndex;
        Finish();
    }

}
