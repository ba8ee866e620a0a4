/*
 * Compares either the player's total monster count or highest monster level against CompareValue,
 * chosen by Condition; any other Condition value fails.
 */
using UnityEngine;

[System.Serializable]
public class PlayerMonstersCondition : ArithmeticCondition
{
	public ConditionType Condition;
	
	protected override bool EvaluateCondition()
	{
		switch(Condition)
		{
		case ConditionType.Count:
			return EvaluateOperation(PlayerController.Instance.Monsters.TotalCount);
		case ConditionType.HighestLevel:
			return EvaluateOperation(PlayerController.Instance.Monsters.GetHighestMonsterLevel());
		default:
			return false;
		}
	}
	
	public enum ConditionType
	{
		Count,
		HighestLevel
	}
}
