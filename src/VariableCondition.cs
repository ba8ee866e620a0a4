/*
 * Compares the named integer progress variable against CompareValue with the chosen operation.
 */
using UnityEngine;

[System.Serializable]
public class VariableCondition : ArithmeticCondition
{
	public string VariableName;

	protected override bool EvaluateCondition()
	{
		return EvaluateOperation(ProgressManager.Instance.GetInt(VariableName));
	}
}
