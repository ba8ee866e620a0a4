/*
 * A chest that the player opens once for a reward. Interact moves it from Closed to Opening, plays
 * the animation and sound, and starts a cinematic. When the 0.3 s Opening timeout ends, OpenChest
 * ends the cinematic, gives Item × Quantity, and records the activation in the current minimap
 * entry. On later loads, Update reads that record and shows the chest already open.
 */
using UnityEngine;

class Chest : Interactable {

    public enum States {
        Closed, Opening, Open
    }

    public int Quantity = 1;
    public GameObject Item;

    public AudioClip SFXOpenChest;
    public AudioClip SFXGetReward;

    protected tk2dSpriteAnimator animator;

    protected StateMachine<States> state;

    protected override void Start() {
        base.Start();
        animator = GetComponent<tk2dSpriteAnimator>();

        state = new StateMachine<States>();
        // Opening lasts 0.3 s, and then the state machine calls OpenChest. This timeout is the
        // only path to the reward, so it depends on Update calling state.Update every frame.
        state.GetState(States.Opening).StateDefaultDuration = 0.3f;
        state.GetState(States.Opening).TimeoutFunction = OpenChest;
    }

    private void Update() {
        // A chest opened on an earlier visit jumps straight to Open. It plays from the last frame
        // of "opening", so it looks open without replaying the animation or granting the reward
        // again.
        if (state.CurrentState.ID == States.Closed && GameController.Instance != null && PlayerController.Instance.Minimap.CurrentEntry.IsInteractableActivated(ID)) {
            state.SetState(States.Open);
            animator.PlayFromFrame("opening", animator.GetClipByName("opening").frames.Length - 1);
        }
        state.Update();
    }

    public override bool CanInteract() {
        return state.IsState(States.Closed);
    }

    public override bool ConsumesIneraction() {
        return true;
    }

    public override void Interact() {
        // This repeats the CanInteract check, so a second Interact during Opening does nothing.
        if (!state.IsState(States.Closed)) { return; }
        state.SetState(States.Opening);
        animator.Play("opening");
        SFXController.Instance.PlaySFX(SFXOpenChest, 1, 1);
        // The cinematic started here is ended in OpenChest when the timeout fires.
        GameStateManager.Instance.StartCinematic(this);
    }

    protected void OpenChest() {
        state.SetState(States.Open);
        GameStateManager.Instance.EndCinematic(this);
        if (Item != null) {
            BaseItem item = Item.GetComponent<BaseItem>();
            if (item != null) {
                SFXController.Instance.PlaySFX(SFXGetReward, 0.5f, 1);
                UIController.Instance.PopupController.ShowReceiveItem(item, Quantity, true);
                PlayerController.Instance.Inventory.AddItem(item, Quantity);

                // Recording the activation is what lets Update restore the open look later. It is
                // skipped when Item is missing or has no BaseItem.
                UIController.Instance.Minimap.UpdateKeys();
                PlayerController.Instance.Minimap.CurrentEntry.ActivateInteractable(ID);
            }
        }
    }
}
