/*
 * Moves the object from its starting speed with constant acceleration until a timer, after
 * LandTime seconds, plays the land animation and stops the motion.
 */
using UnityEngine;

public class VaeroIntro : MonoBehaviour {
	public Vector3 MovementSpeed;
	public Vector3 Acceleration;
	public float LandTime;

	protected Vector3 currentSpeed;
	protected bool landed;

	void Start() {
		currentSpeed = MovementSpeed;
		Timer.StartTimer(gameObject, LandTime, new Timer.TimeoutFunction(Land));
	}

	void Land() {
		GetComponent<tk2dSpriteAnimator>().Play("land");
		landed = true;
	}

	void Update() {
		if(landed)
			return;

		// Speed and position are advanced once per frame, scaled by the frame time.
		currentSpeed += Acceleration * Time.deltaTime;
		transform.position += currentSpeed * Time.deltaTime;
	}
}
