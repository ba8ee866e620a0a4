/*
 * Base for conditions that compare a number against CompareValue using the operator picked in
 * Operation; subclasses supply the number and call EvaluateOperation from their EvaluateCondition.
 */
using UnityEngine;

[System.Serializable]
public abstract class ArithmeticCondition : ScriptCondition
{
	public ArithmeticOperation Operation;
	public float CompareValue;

	protected bool EvaluateOperation(float value)
	{
		switch (Operation)
		{
		case ArithmeticOperation.Equal:
			return value == CompareValue;
		case ArithmeticOperation.Greater:
			return value > CompareValue;
		case ArithmeticOperation.Lower:
			return value < CompareValue;
		case ArithmeticOperation.GreaterEqual:
			return value >= CompareValue;
		case ArithmeticOperation.LowerEqual:
			return value <= CompareValue;
		// Not means "not equal", so with CompareValue 3 a value of 2 passes.
		case ArithmeticOperation.Not:
			return value != CompareValue;
		default:
			return false;
		}
	}

	public enum ArithmeticOperation
	{
		Equal,
		Greater,
		Lower,
		GreaterEqual,
		LowerEqual,
		Not
	}
}
