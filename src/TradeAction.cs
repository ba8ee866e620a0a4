/*
 * Offers a trade menu through a choice popup; the scene named "MountainPath_Center3" adds a
 * question option.
 */
using UnityEngine;

[System.Serializable]
public class TradeAction : ScriptAction
{
	public override void StartNode(ScriptImpulse impulse)
	{
		if (GameController.Instance.CurrentSceneName == "MountainPath_Center3")
		{
			MultiChoicePopup.Instance.Open(true, OnPopupConfirmed, "Trade", "Buy", "Sell", "Old Buran?", "Cancel");
		}
		else
		{
			MultiChoicePopup.Instance.Open(true, OnPopupConfirmed, "Trade", "Buy", "Sell", "Cancel");
		}
	}

	protected void OnPopupConfirmed(int selection)
	{
		Finish();

		// Choices 0 and 1 open the trade menu, passing true only for 1 ("Sell"); in that scene
		// choice 2 opens a dialogue line, and Cancel just finishes.
		if (selection <= 1)
		{
			UIController.Instance.TradeMenu.Open(ScriptOwner.gameObject, selection == 1);
		}

		if (selection == 2 && GameController.Instance.CurrentSceneName == "MountainPath_Center3")
		{
			DialogueView.Instance.Open(ScriptOwner.GetComponent<NPC>(),
			                           "Old Buran? You can find him heading further west.", string.Empty,
			                           null, false);
		}
	}
}
