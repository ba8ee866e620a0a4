/*
 * An interactable that starts a fixed enemy encounter. Enemies are placed 48 units to its right
 * and 16 below, and the other combat position is 48 to its left.
 */
using UnityEngine;
using System.Collections.Generic;

public class StartCombat : Interactable {
	[SerializeField]
	private MonsterEncounter.EncounterConfig enemies;

	public override bool CanInteract() {
		return false;
	}

	void Update() {
		
	}

	public override void Interact() {
		Vector3 combatPosition = new Vector3(transform.position.x + 48, transform.position.y - 16, 0);
		// The second position passed to StartCombat is the same point the enemies are spawned at
		// here.
		List<Monster> enemies = CombatController.Instance.SetupEnemies(this.enemies, combatPosition, true);
		CombatController.Instance.StartCombat(new Vector3(transform.position.x - 48, transform.position.y - 16, 0), new Vector3(transform.position.x + 48, transform.position.y - 16, 0), enemies);
	}
}
