/*
 * Offsets the object from its starting position by a progress integer times a multiplier for each
 * axis. For example, value 2 with XMultiplicator 16 moves it 32 units right. Call UpdatePosition
 * again after the value changes.
 */
using UnityEngine;

public class PositionByVariable : MonoBehaviour {
	public string VariableName;
	public float XMultiplicator;
	public float YMultiplicator;

	protected Vector3 basePosition;

	void Start() {
		basePosition = transform.position;
		UpdatePosition();
	}

	public void UpdatePosition() {
		int value = ProgressManager.Instance.GetInt(VariableName);
		transform.position = basePosition + new Vector3(XMultiplicator * value, YMultiplicator * value, 0);
	}
}
