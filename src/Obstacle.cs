/*
 * An interactable that always reports it cannot be interacted with.
 */
using UnityEngine;

public class Obstacle : Interactable {
    public override bool CanInteract() {
        return false;
    }
}
