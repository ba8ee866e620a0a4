/*
 * Screen-edge doors that move the player to the neighbouring map screen. On contact, the player's
 * 480x320 screen cell is computed and offset by the current minimap entry. That cell is stepped
 * one toward the door's side, and the map containing the result is loaded. The player's height
 * within the door is kept as a fraction, so AppearAfterSceneChange can place the player at the
 * same relative height on arrival.
 */
using UnityEngine;

public class Transition : Interactable {
	public bool Invisible;

    public override bool CanInteract() {
        return false;
    }

	protected override void Awake() {
		base.Awake();
		
		// Registers itself in the controller's Transions list when a controller exists.
		if(GameController.Instance != null)
			GameController.Instance.Transions.Add(this);
	}

	void Update() {
		
	}

	public override void PlayerContact() {
		base.PlayerContact();

		if(!Disabled) {
			OverlayController.Instance.StartFadeOut(Color.black, .2f);

			// Start scene change
			Vector2 playerPosition = PlayerController.Instance.transform.position;
			// For example, x 500 gives screen column 1 before the minimap offset is added.
			playerPosition.x = (int)(playerPosition.x / 480f);
			playerPosition.y = (int)(playerPosition.y / 320f);
			playerPosition += PlayerController.Instance.Minimap.CurrentEntry.Position;

			Vector2 targetPosition = playerPosition;
			switch(GetDoorDirection()) {
				case EDirection.Right:
					targetPosition.x++;
				break;
				case EDirection.Left:
					targetPosition.x--;
				break;
				case EDirection.Top:
					targetPosition.y++;
				break;
				case EDirection.Bottom:
					targetPosition.y--;
				break;
			}

			// The first matching map is used. If none matches, only the fade-out happens.
			foreach(MapData mapData in GameController.Instance.WorldData.Maps) {
				if(mapData.Contains(targetPosition)) {
					GameController.Instance.StartSceneChange(mapData.SceneName, playerPosition, GameController.SceneChangeType.Transition, .2f);

					// Start player walking animation
					float relativeTransitionPosition = (PlayerController.Instance.transform.position.y - transform.position.y) / GetRelativeSize();
					PlayerController.Instance.StartTransition(relativeTransitionPosition);

					UIController.Instance.AreaTitle.Hide();

					break;
				}
			}
		}
	}

	protected float GetRelativeSize() {
		// Half the player sprite's height minus half the door collider's height, used as the scale
		// for the relative transition position.
		return PlayerController.Instance.Sprite.GetUntrimmedBounds().size.y / 2f - GetComponent<BoxCollider2D>().size.y / 2f;
	}

	public void AppearAfterSceneChange() {
		OverlayController.Instance.StartFadeIn(Color.black, .2f);

		Vector3 position = transform.position;
		position.y += GetRelativeSize() * PlayerController.Instance.RelativeTransitionPosition;
		// Moves the player 16 units in the facing direction, away from the arrival door's edge.
		position.x += PlayerController.Instance.Direction * 16;
		position.z = 0;
		PlayerController.Instance.transform.position = position;

		CameraController.Instance.AssignMap();
		CameraController.Instance.FocusPlayer();

		// Disabled so that contact with the arrival door does not send the player straight back.
		Disabled = true;

		// Moving player to the ground
		while(PlayerController.Instance.Physics.CheckGroundCollision()) {
			position.y += 1;
			PlayerController.Instance.transform.position = position;
		}
	}

	public EDirection GetDoorDirection() {
		Vector2 position;
		// Works in 16-unit tiles: column 0 means left, row 0 means bottom, and the last column of
		// a 30-tile width means right (tile 29 gives (0+1)*30-1 = 29). Anything else means top.
		position.x = Mathf.RoundToInt(transform.position.x / 16.0f);
		position.y = Mathf.RoundToInt(transform.position.y / 16.0f);

		if(position.x == 0)
			return EDirection.Left;
		else if(position.y == 0)
			return EDirection.Bottom;
		else if(position.x == ((int)(position.x / 30) + 1) * 30 - 1)
			return EDirection.Right;
		else
			return EDirection.Top;
	}
}
