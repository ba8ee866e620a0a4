/*
 * Moves an NPC into and out of a combat spot behind a fade. The NPC fades to transparent, jumps to
 * the new spot on a timer, then fades back in. The pre-combat position is saved when combat starts
 * so EndCombat can return the NPC there.
 */
using UnityEngine;

public class NPC : MonoBehaviour {
	public Vector2 PortraitOffset;
	public string Name;
	public float DialogueOffset;

	public Vector3 CombatPosition { get; set; }
	public Vector3 PreCombatPosition { get; set; }
	
	public void StartCombat(Vector3 combatPosition) {
		CombatPosition = combatPosition;
		// Saved so PositionAfterCombat can restore it.
		PreCombatPosition = transform.position;

		ColorTween.StartTween(gameObject, GameDefines.Gray, GameDefines.GrayZeroA, .3f, ColorTween.Type.Linear, 0);
		// The 0.5 s timer fires after the 0.3 s fade-out, so the jump happens while the NPC is
		// invisible.
		Timer.StartTimer(gameObject, .5f, new Timer.TimeoutFunction(PositionForCombat));
		ColorTween.QueueTween(gameObject, GameDefines.GrayZeroA, GameDefines.Gray, .3f, ColorTween.Type.Linear, 1.3f);
	}

	protected void PositionForCombat() {
		transform.position = CombatPosition;
	}

	public void EndCombat() {
		ColorTween.StartTween(gameObject, GameDefines.Gray, GameDefines.GrayZeroA, .3f, ColorTween.Type.Linear, 0);
		// Here the timer matches the fade length, so the NPC moves back just as it reaches full
		// transparency.
		Timer.StartTimer(gameObject, .3f, new Timer.TimeoutFunction(PositionAfterCombat));
		ColorTween.QueueTween(gameObject, GameDefines.GrayZeroA, GameDefines.Gray, .3f, ColorTween.Type.Linear, 0);
	}

	protected void PositionAfterCombat() {
		transform.position = PreCombatPosition;
	}
}
