/*
 * Opens the naming menu inside a cinematic and, on confirmation, writes the name to the familiar's
 * data and to the follower's NPC before finishing.
 */
using UnityEngine;

public class NameFamiliarAction : ScriptAction
{
	public override void StartNode(ScriptImpulse impulse)
	{
		StartCinematic();
		UIController.Instance.NameMenu.Open("Name your familiar", "Wolf", ConfirmName);
	}

	protected void ConfirmName(string name)
	{
		PlayerController.Instance.Monsters.Familiar.Name = name;
		PlayerController.Instance.Follower.GetComponent<NPC>().Name = name;
		EndCinematic();
		Finish();
	}
}
