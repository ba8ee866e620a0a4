/*
 * Opens the monster army screen for the owner's NPC and finishes without waiting for it.
 */
using UnityEngine;

[System.Serializable]
public class MonsterArmyAction : ScriptAction
{
	public override void StartNode(ScriptImpulse impulse)
	{
		UIController.Instance.MonsterArmy.Open(ScriptOwner.GetComponent<NPC>());
		Finish();
	}
}
