/*
 * Sets the Disabled flag of an Interactable component, on the given object or else the script
 * owner, then finishes at once.
 */
using UnityEngine;

public class DisableInteractableAction : ScriptAction
{
	public GameObject Interactable;
	public bool Disable = true;

	public override void StartNode(ScriptImpulse impulse)
	{
		Debug.Log("InteractableAction Disable: " + Disable);

		if (Interactable != null)
		{
			Interactable.GetComponent<Interactable>().Disabled = Disable;
		}
		else
		{
			ScriptOwner.GetComponent<Interactable>().Disabled = Disable;
		}
		
		Finish();
	}
}
