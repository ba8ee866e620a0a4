/*
 * Reads the named integer from progress, applies the chosen operation with Value, and writes the
 * result back.
 */
using UnityEngine;

public class SetVariableAction : ScriptAction
{
	public string VariableName;
	public VariableAction Action;
	public int Value;

	public override void StartNode(ScriptImpulse impulse)
	{
		int variableValue = ProgressManager.Instance.GetInt(VariableName);
		switch(Action)
		{
			case VariableAction.Set: variableValue = Value; break;
			case VariableAction.Add: variableValue += Value; break;
			case VariableAction.Subtract: variableValue -= Value; break;
			case VariableAction.Multiply: variableValue *= Value; break;
			// Integer division truncates toward zero: 7 divided by Value 2 stores 3, and -7 stores
			// -3.
			case VariableAction.Divide: variableValue /= Value; break;
		}

		ProgressManager.Instance.SetInt(VariableName, variableValue);

		Finish();
	}

	public enum VariableAction
	{
		Set,
		Add,
		Subtract,
		Multiply,
		Divide
	}
}
