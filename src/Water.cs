/*
 * Tracks the player against this water surface each frame through three states: out of water,
 * touching, and fully submerged. Entering plays the enter sound and spawns a splash, a big one
 * when falling fast. Rising from fully submerged back to only touching plays the leave sound and a
 * splash. The state is split between the player's IsInWater flag and this object's
 * playerFullInWater.
 */
using UnityEngine;

public class Water : MonoBehaviour {
	public GameObject ParticleOnEnter;
	public GameObject ParticleOnLeave;
	public AudioClip SFXOnEnter;
	public AudioClip SFXOnLeave;

	public float BigParticleSpeedTreshhold = 100f;

	protected bool playerFullInWater;

	void Start() {

	}

	void Update() {
		if(GameController.Instance == null)
			return;

		if(!PlayerController.Instance.IsInWater) {
			if(IsPlayerTouchingWater()) {
				PlayerController.Instance.IsInWater = true;

				// Fast falls produce the big splash
				GameObject splash;
				// With the default threshold, falling faster than 100 units per second selects the
				// big splash; otherwise ParticleOnLeave serves as the small one.
				if(PlayerController.Instance.Physics.Velocity.y < -BigParticleSpeedTreshhold)
					splash = Instantiate<GameObject>(ParticleOnEnter);
				else
					splash = Instantiate<GameObject>(ParticleOnLeave);

				SFXController.Instance.PlaySFX(SFXOnEnter, .4f, 1f);
				splash.AddComponent<ParticleAutoDestroyer>();
				// The splash appears at the player's x on the water surface, 0.1 further back in
				// z.
				splash.transform.position = new Vector3(PlayerController.Instance.transform.position.x, transform.position.y, transform.position.z + .1f);
			}
		} else if(!playerFullInWater) {
			if(IsPlayerFullInWater())
				playerFullInWater = true;

			if(!IsPlayerTouchingWater())
				PlayerController.Instance.IsInWater = false;
		} else if(!IsPlayerFullInWater()) {
			SFXController.Instance.PlaySFX(SFXOnLeave, .4f, 1f);
			playerFullInWater = false;

			GameObject splash = Instantiate<GameObject>(ParticleOnLeave);
			splash.AddComponent<ParticleAutoDestroyer>();
			splash.transform.position = new Vector3(PlayerController.Instance.transform.position.x, transform.position.y, transform.position.z + .1f);
		}
	}

	private bool IsPlayerTouchingWater() {
		Vector3 playerPosition = PlayerController.Instance.transform.position;
		// At scale 1 the water is 32 units wide, centred on its position.
		float halfWidth = 16f * transform.localScale.x;

		if(playerPosition.x > transform.position.x - halfWidth && playerPosition.x < transform.position.x + halfWidth)
			return playerPosition.y - 16f < transform.position.y;

		return false;
	}

	private bool IsPlayerFullInWater() {
		Vector3 playerPosition = PlayerController.Instance.transform.position;
		float halfWidth = 16f * transform.localScale.x;

		if(playerPosition.x > transform.position.x - halfWidth && playerPosition.x < transform.position.x + halfWidth)
			return playerPosition.y + 16f < transform.position.y;

		return false;
	}
}
