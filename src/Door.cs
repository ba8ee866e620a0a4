/*
 * A locked door that consumes one key for this map's area. With a key, it fades out, hides its
 * lock at 0.2 s, destroys itself at 0.5 s, and records its ID in the current minimap entry. Update
 * then destroys the door on later loads. Without a key, it plays a cancel sound and shows which
 * area's key is needed. Awake finds the scene's MapSettings by tag and registers the door with
 * GameController.Doors.
 */
using System;
using UnityEngine;

public class Door : Interactable {

    public AudioClip SFXOpenDoor;
    public tk2dSprite Lock;

    protected MapSettings mapSettings;
    protected bool isOpening;

    public override bool CanInteract() {
        return !isOpening;
    }

    public override void Interact() {
        base.Interact();
        // The key is looked up by the MapArea of the scene's MapSettings, which Awake stored.
        InventoryItem key = PlayerController.Instance.Inventory.GetKey(mapSettings.MapData.MapArea);

        if (key != null) {
            PlayerController.Instance.Inventory.RemoveItem(key.Item, 1);
            UIController.Instance.Minimap.UpdateKeys();
            SFXController.Instance.PlaySFX(SFXOpenDoor, 1, 1);
            // The door tweens from gray to white over 0.2 s, then from white to transparent over
            // 0.3 s starting at 0.2 s. The timers match this: the lock hides as the fade begins,
            // and the object is destroyed as it ends.
            ColorTween.StartTween(gameObject, Color.gray, Color.white, 0.2f, ColorTween.Type.Linear, 0, true);
            ColorTween.QueueTween(gameObject, Color.white, GameDefines.WhiteZeroA, 0.3f, ColorTween.Type.Linear, 0.2f, true);
            Timer.StartTimer(gameObject, 0.2f, HideLock);
            Timer.StartTimer(gameObject, 0.5f, Disappear);
            PlayerController.Instance.Minimap.CurrentEntry.ActivateInteractable(ID);
            // The activation was already recorded above. Without this flag, Update's
            // CheckIfDoorWasOpened would destroy the door on the next frame, before the fade
            // finishes. The flag also blocks a second interaction.
            isOpening = true;
        }
        else {
            SFXController.Instance.PlaySFX(SFXController.Instance.SFXMenuCancel, 1, 1);
            PopupController.Instance.ShowMessage("Locked", mapSettings.MapData.MapArea.GetComponent<MapArea>().Name + " key required");
        }
    }

    private void HideLock() {
        Lock.gameObject.SetActive(false);
    }

    private void Disappear() {
        Destroy(gameObject);
    }

    protected override void Awake() {
        base.Awake();
        // The scene must contain an object tagged MapSettings that has a MapSettings component.
        mapSettings = GameObject.FindWithTag("MapSettings").GetComponent<MapSettings>();
        if (GameController.Instance != null) {
            GameController.Instance.Doors.Add(this);
        }
    }

    private void Update() {
        // With no GameController, the door never checks the minimap record.
        if (GameController.Instance == null) { return; }
        if (!isOpening) {
            CheckIfDoorWasOpened();
        }
    }

    public void CheckIfDoorWasOpened() {
        if (PlayerController.Instance != null && PlayerController.Instance.Minimap.CurrentEntry != null && PlayerController.Instance.Minimap.CurrentEntry.IsInteractableActivated(ID)) {
            Destroy(gameObject);
        }
    }
}
