/*
 * Owns the game's top-level state machine. Cinematics are counted by source object: the state
 * before the first source starts is saved and restored once the last source ends, so a cinematic
 * entered from combat still counts for IsCombat. OnStateChanged raises a flag that Update clears
 * before ticking the machine, and IsInputAllowed refuses input while that flag is set.
 */
using UnityEngine;

public class GameStateManager : MonoBehaviour
{
    public enum GameStates
    {
        MainMenu= 0,
        Exploring,
        Combat,
        IngameMenu,
        PreparingChangeScene,
        ChangingScene,
        Cinematic,
    }

    public static GameStateManager Instance
    {
        get
        {
            return GameController.Instance.GameState;
        }
    }

    public StateMachine<GameStates> State
    {
        get;
        private set;
    }
    
    protected GameStates lastState;
    protected bool stateChanged;
    protected System.Collections.Generic.List<System.Object> cinematicSources;

    private void Awake()
    {
        this.State = new StateMachine<GameStates>();
        // The first state is set before OnStateChanged is assigned, so it never raises the change
        // flag.
        SetState(GameStates.Exploring);

        this.State.OnStateChanged = new StateMachine<GameStates>.StateChangedFunction(this.OnStateChanged);

        this.cinematicSources = new System.Collections.Generic.List<System.Object>();

        // PreparingChangeScene gets a 0.2 s default duration, and its timeout handler switches the
        // scene and removes the follower from the map.
        this.State.GetState(GameStates.PreparingChangeScene).StateDefaultDuration = 0.2f;
        this.State.GetState(GameStates.PreparingChangeScene).TimeoutFunction = new StateFunction(this.OnPreparingChangeSceneFinished);
    }

    public bool IsCombat()
    {
        return this.State.IsState(GameStates.Combat) || (this.State.IsState(GameStates.Cinematic) && this.lastState == GameStates.Combat);
    }

    public void ClearCinematicSources()
    {
        this.cinematicSources.Clear();
    }

    public void SetState(GameStates state, float duration = 0.0f)
    {
        Debug.Log("SetState: " + state.ToString());
        this.State.SetState(state, duration);
    }

    public bool IsInputAllowed(GameStates state)
    {
        // Requires both that the given state is current and that no change was flagged since the
        // last Update, so input in the frame a state switches is refused.
        return this.State.IsState(state) && !this.stateChanged;
    }

    public void StartCinematic(System.Object source)
    {
        // A source that is already registered is ignored, and lastState is saved only when leaving
        // a non-cinematic state; sources A and B started together keep the cinematic running until
        // both have ended.
        if (!this.cinematicSources.Contains(source))
        {
            this.cinematicSources.Add(source);
            if (this.State.CurrentState.ID != GameStates.Cinematic)
            {
                this.lastState = this.State.CurrentState.ID;
                SetState(GameStates.Cinematic);
            }
        }
    }

    public void EndCinematic(System.Object source)
    {
        this.cinematicSources.Remove(source);
        // Removing an unknown source has no effect, and the saved state returns only when the list
        // is empty while still in Cinematic.
        if (this.cinematicSources.Count == 0 && this.State.IsState(GameStates.Cinematic))
        {
            SetState(this.lastState);
        }
    }

    public bool IsCombatPopupOpen()
    {
        return this.State.IsState(GameStates.Cinematic) && this.lastState == GameStates.Combat;
    }

    protected void OnStateChanged(GameStates prevState, GameStates newState)
    {
        this.stateChanged = true;
    }

	private void Update()
    {
        this.stateChanged = false;

        this.State.Update();
    }

    private void OnPreparingChangeSceneFinished()
    {
        GameController.Instance.ChangeScene();
        PlayerController.Instance.Follower.LeaveMap();
    }
}
