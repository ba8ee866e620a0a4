/*
 * A lever that asks the player to move a platform up or down. It steps a progress integer within
 * MinValue..MaxValue, plays the pull animation and lever sound, and plays the chain sound 0.1 s
 * later. At a limit it only shows "Nothing happened".
 */
using UnityEngine;

public class UpDownSwitch : Interactable {
	public string VariableName;
	public int MinValue;
	public AudioClip Lever;
	public AudioClip Chains;
	public int MaxValue = 4;

	public override void Interact() {
		MultiChoicePopup.Instance.Open(true, new MultiChoicePopup.ConfirmDelegate(OptionSelected), "Move Platform", new string[] { "Up", "Down", "Cancel" });
	}

	/// <summary>
	/// Index 0 is Up and 1 is Down; 2 (Cancel) does nothing.
	/// </summary>
	protected void OptionSelected(int index) {
		int value = ProgressManager.Instance.GetInt(VariableName);

		if(index == 0) {
			if(value < MaxValue) {
				// For example, with MaxValue 4, a value of 3 becomes 4; a further Up then changes
				// nothing.
				ProgressManager.Instance.SetInt(VariableName, value + 1);
				GetComponent<tk2dSpriteAnimator>().Play("PullLeft");
				SFXController.Instance.PlaySFX(Lever, 1f, 1f);
				Timer.StartTimer(gameObject, .1f, new Timer.TimeoutFunction(LeverSFX));
			} else {
				PopupController.Instance.ShowMessage("Move Platform", "Nothing happened", null);
			}
		} else if(index == 1) {
			if(value > MinValue) {
				ProgressManager.Instance.SetInt(VariableName, value - 1);
				GetComponent<tk2dSpriteAnimator>().Play("PullRight");
				SFXController.Instance.PlaySFX(Lever, 1f, 1f);
				Timer.StartTimer(gameObject, .1f, new Timer.TimeoutFunction(LeverSFX));
			} else {
				PopupController.Instance.ShowMessage("Move Platform", "Nothing happened", null);
			}
		}
	}

	protected void LeverSFX() {
		SFXController.Instance.PlaySFX(Chains, 1f, 1f);
	}
}
