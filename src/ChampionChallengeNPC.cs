/*
 * Interacting opens the UI controller's ChampionChallenge panel with the assigned Encounter.
 */
using UnityEngine;

public class ChampionChallengeNPC : Interactable {
    public MonsterEncounter Encounter;

    public override void Interact() {
        UIController.Instance.ChampionChallenge.Open(Encounter);
    }
}
