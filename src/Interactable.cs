/*
 * The base for scene objects the player can touch or interact with. By default, interaction is
 * allowed and not consumed. Interact and PlayerContact forward to a ScriptOwner on the same object
 * when one exists. ID is the key subclasses use in minimap and progress records.
 */
using UnityEngine;

public class Interactable : MonoBehaviour {

    [ReadOnly]
    public int ID = -1;

    public bool Disabled { get; set; }

    protected virtual void Awake() { }

    protected virtual void Start() { }

    public virtual bool CanInteract() {
        return true;
    }

    public virtual bool ConsumesIneraction() {
        return false;
    }

    public virtual void Interact() {
        ScriptOwner owner = GetComponent<ScriptOwner>();
        if (owner != null) {
            owner.Interact();
        }
    }

    public virtual void PlayerContact() {
        ScriptOwner owner = GetComponent<ScriptOwner>();
        if (owner != null) {
            owner.Touch();
        }
    }
}
