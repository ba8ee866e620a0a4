/*
 * Passes when the player's keeper rank is at least RequiredRank, by enum order.
 */
using UnityEngine;

[System.Serializable]
public class RankCondition : ScriptCondition
{
	public EKeeperRank RequiredRank;
	
	protected override bool EvaluateCondition()
	{
		return PlayerController.Instance.Rank.GetKeeperRank() >= RequiredRank;
	}
}
