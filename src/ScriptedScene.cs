/*
 * Lets the player skip a scripted scene that is not the main menu by pressing Cancel twice. The
 * first press shows the skip prompt. The second marks the intro as played, closes dialogue, fades
 * out, changes the scene and locks every script impulse from continuing.
 */
using UnityEngine;

public class ScriptedScene : MonoBehaviour {
	public WorldData WorldData;

	public bool IsMainMenu;

	private bool escapePressed;

	void Start() {
		if(UIController.Instance != null)
			UIController.Instance.SkipIntro.gameObject.SetActive(false);
	}

	void Update() {
		if(!IsMainMenu && InputController.Instance.GetKeyDown(EInputType.Cancel)) {
			if(!escapePressed) {
				escapePressed = true;
				UIController.Instance.SkipIntro.gameObject.SetActive(true);
			} else if(!GameStateManager.Instance.State.IsState(GameStateManager.GameStates.PreparingChangeScene)) {
				ProgressManager.Instance.SetBool("IntroPlayed", true);

				if(DialogueView.Instance.IsOpen)
					DialogueView.Instance.Close();

				UIController.Instance.SkipIntro.gameObject.SetActive(false);
				ScriptOwner ownerScript = GetComponent<ScriptOwner>();

				OverlayController.Instance.StartFadeOut(Color.black, 1);
				GameController.Instance.StartSceneChange("MountainPath_North1", PlayerController.Instance.transform.position, GameController.SceneChangeType.ScriptedSceneChange, 1f);

				foreach(ScriptImpulse impulse in ownerScript.Impulses) {
					impulse.LockContinue = true;
				}
			}
		}
	}
}
