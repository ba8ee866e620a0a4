/*
 * Interacting opens the in-game map menu. After a scene change, the player is placed at the
 * teleporter and moved up until the ground check no longer reports contact.
 */
using UnityEngine;

class Teleporter : Interactable {
	public override void Interact() {
		GameStateManager.Instance.SetState(GameStateManager.GameStates.IngameMenu);
		UIController.Instance.IngameMenu.Map.Open(true);
	}

	public void AppearAfterSceneChange() {
		OverlayController.Instance.StartFadeIn(Color.black, .2f);

		Vector3 position = transform.position;
		position.z = 0;
		PlayerController.Instance.transform.position = position;

		CameraController.Instance.AssignMap();
		CameraController.Instance.FocusPlayer();

		// Moving player to the ground
		while(PlayerController.Instance.Physics.CheckGroundCollision()) {
			position.y += 1;
			PlayerController.Instance.transform.position = position;
		}
	}
}
