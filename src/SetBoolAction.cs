/*
 * Stores SetTrue under the named progress flag and finishes at once.
 */
using UnityEngine;

public class SetBoolAction : ScriptAction
{
	public string VariableName;
	public bool SetTrue = true;

	public override void StartNode(ScriptImpulse impulse)
	{
		ProgressManager.Instance.SetBool(VariableName, SetTrue);
		Finish();
	}
}
