/*
 * Moves the player into combat through a state machine. StartCombat fades the sprite out; the
 * pause state moves the player to the combat position; the fade-in state restores visibility
 * before the machine reaches Combat. Start wires each state's callback, follow-up state and
 * duration, so StartCombat must not run before Start. Update advances the machine every frame.
 */
using UnityEngine;

public class PlayerStateManager : MonoBehaviour
{
    private PlayerController player;

    private tk2dSprite sprite;

    private const float CombatStartFadeoutTime = 0.3f;

    private const float CombatStartPauseTime = 1.3f;

    private const float CombatStartFadeinTime = 0.3f;

    public StateMachine<States> State { get; private set; }

    private void Awake()
    {
        player = GetComponent<PlayerController>();
        sprite = GetComponent<tk2dSprite>();
    }

    private void Start()
    {
        State = new StateMachine<States>();
        State.GetState(States.CombatStartFadeout).UpdateFunction = StateCombatStartFadeout;
        State.GetState(States.CombatStartFadeout).FollowUpState = States.CombatStartPause;
        State.GetState(States.CombatStartFadeout).StateDefaultDuration = CombatStartFadeoutTime;
        State.GetState(States.CombatStartPause).StateEnterFunction = TransitionToCombatPos;
        State.GetState(States.CombatStartPause).FollowUpState = States.CombatStartFadein;
        State.GetState(States.CombatStartPause).StateDefaultDuration = CombatStartPauseTime;
        State.GetState(States.CombatStartFadein).UpdateFunction = StateCombatFadeIn;
        State.GetState(States.CombatStartFadein).FollowUpState = States.Combat;
        State.GetState(States.CombatStartFadein).StateDefaultDuration = CombatStartFadeinTime;
    }

    public void StartCombat()
    {
        // The animator stays paused through the fade-out and resumes on entering the pause state.
        State.SetState(States.CombatStartFadeout, CombatStartFadeoutTime);
        player.Animator.Pause();
    }

    private void Update()
    {
        State.Update();
    }

    private void StateCombatStartFadeout()
    {
        // Alpha is 1 minus the elapsed share reported by the state machine, so the half-grey
        // sprite fades to transparent; StateCombatFadeIn runs the same ramp in reverse.
        sprite.color = new Color(0.5f, 0.5f, 0.5f, 1 - State.GetTimePassedInPercent());
    }

    private void StateCombatFadeIn()
    {
        sprite.color = new Color(0.5f, 0.5f, 0.5f, State.GetTimePassedInPercent());
    }

    private void TransitionToCombatPos()
    {
        // Runs on entering the pause, while the sprite is faded out. The exploring position is
        // saved in PreCombatPosition before the jump so it can be restored later.
        player.Animator.Play("idle");
        player.Animator.Resume();
        player.PreCombatPosition = transform.position;
        transform.position = player.CombatPosition;
    }

    public enum States
    {
        Exploring,
        CombatStartFadeout,
        CombatStartPause,
        CombatStartFadein,
        CombatStartFadeinColor,
        Combat
    }
}
