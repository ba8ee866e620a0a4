/// <summary>
/// Drives a combat monster's visible life cycle through a timed state machine. It covers the
/// fade-in at combat start, the hop forward to act and back, and the dying sequence. Awake creates
/// the machine, and Start wires each state's duration, follow-up state and callbacks. An action
/// starts with StartAction. MovingForAttack's timeout shows the start effect and title, and
/// StartAttackEffect's timeout clones and starts the action. ActionFinished returns the monster and
/// reports to the combat controller.
/// </summary>
public class MonsterStateManager : UnityEngine.MonoBehaviour
{
    public enum States : int
    {
        CombatStartDelay = 0,
        CombatStartFadeinAlpha = 1,
        CombatStartFadeinColor = 2,
        Idle = 3,
        MovingForAttackDelay = 4,
        MovingForAttack = 5,
        StartAttackEffect = 6,
        Attacking = 7,
        MovingAfterAttack = 8,
        IsDyingIntro = 9,
        IsDyingParticle = 10,
        IsDyingOutro = 11,
        Dead = 12,
    }
    private const float CombatStartFadeinAlphaTime = 0.3f;
    private const float CombatStartFadeinColorTime = 0.3f;
    private const float MovingForAttackDelayTime = 0.3f;
    private const float MovingForAttackTime = 0.3f;
    private const float StartAttackEffectTime = 0.8f;
    private const float MovingAfterAttackTime = 0.3f;
    private const float DyingIntroTime = 0.25f;
    private const float DyingParticleTime = 1f;
    private const float DyingOutroTime = 0.25f;
    /// <summary>
    /// World units moved along x toward the monster's facing when it steps forward to act.
    /// </summary>
    private const float AttackMovingDistance = 8f;
    private tk2dClippedSprite sprite;
    private Monster monster;
    private UnityEngine.GameObject dyingParticle;
    public StateMachine<MonsterStateManager.States> State { get; private set; }

    public MonsterStateManager()
    {
    }

    private void Awake()
    {
        sprite = GetComponent<tk2dClippedSprite>();
        State = new StateMachine<MonsterStateManager.States>();
        monster = GetComponent<Monster>();
    }

    private void Start()
    {
        // CombatStartDelay lasts as long as SetupEnemy asks. Leaving it starts the alpha fade.
        // With a 0.5 s delay, the monster waits 0.5 s invisible, fades in over 0.3 s, shifts white
        // to gray over 0.3 s, and reaches Idle at about 1.1 s.
        State.GetState(States.CombatStartDelay).FollowUpState = States.CombatStartFadeinAlpha;
        State.GetState(States.CombatStartDelay).StateLeaveFunction = OnCombatStartDelayFinished;
        // FadeinAlpha has no follow-up; its timeout function moves on to FadeinColor itself.
        State.GetState(States.CombatStartFadeinAlpha).TimeoutFunction = OnFadeInAlphaFinished;
        State.GetState(States.CombatStartFadeinAlpha).StateDefaultDuration = CombatStartFadeinAlphaTime;
        State.GetState(States.CombatStartFadeinColor).FollowUpState = States.Idle;
        State.GetState(States.CombatStartFadeinColor).StateDefaultDuration = CombatStartFadeinColorTime;
        State.GetState(States.MovingForAttackDelay).FollowUpState = States.MovingForAttack;
        State.GetState(States.MovingForAttackDelay).StateDefaultDuration = MovingForAttackDelayTime;
        State.GetState(States.MovingForAttack).FollowUpState = States.StartAttackEffect;
        State.GetState(States.MovingForAttack).StateDefaultDuration = MovingForAttackTime;
        State.GetState(States.MovingForAttack).TimeoutFunction = OnMovingForAttackFinished;
        // Attacking gets no duration or follow-up here, so it lasts until another SetState call,
        // such as the one in ActionFinished.
        State.GetState(States.StartAttackEffect).FollowUpState = States.Attacking;
        State.GetState(States.StartAttackEffect).StateDefaultDuration = StartAttackEffectTime;
        State.GetState(States.StartAttackEffect).TimeoutFunction = OnStartAttackEffectFinished;
        State.GetState(States.MovingAfterAttack).StateDefaultDuration = MovingAfterAttackTime;
        State.GetState(States.MovingAfterAttack).FollowUpState = States.Idle;
        State.GetState(States.IsDyingIntro).StateDefaultDuration = DyingIntroTime;
        State.GetState(States.IsDyingIntro).FollowUpState = States.IsDyingParticle;
        // IsDyingParticle has no follow-up; UpdateDyingParticle switches to the outro itself once
        // progress reaches 100%.
        State.GetState(States.IsDyingParticle).StateDefaultDuration = DyingParticleTime;
        State.GetState(States.IsDyingParticle).UpdateFunction = UpdateDyingParticle;
        State.GetState(States.IsDyingOutro).StateDefaultDuration = DyingOutroTime;
        State.GetState(States.IsDyingOutro).FollowUpState = States.Dead;
    }

    private void Update()
    {
        State.Update();
        // A player's monster gets its health bar shown again whenever it is Idle and the bar's
        // object is inactive.
        if (monster.BelongsToPlayer && State.IsState(States.Idle) && monster.HealthBar != null && !monster.HealthBar.gameObject.activeSelf)
        {
            ShowHealthbar();
        }
    }

    public void ShowHealthbar()
    {
        monster.HealthBar.gameObject.SetActive(true);
    }

    public void SetupEnemy(float fadeinDelay)
    {
        // A positive delay starts the monster transparent and waits. Otherwise it enters Idle at
        // once in the resting gray.
        if (fadeinDelay > 0f)
        {
            State.SetState(States.CombatStartDelay, fadeinDelay);
            sprite.color = new UnityEngine.Color(1f, 1f, 1f, 0f);
        }
        else
        {
            State.SetState(States.Idle, 0f);
            sprite.color = GameDefines.Gray;
        }
        // Undoes any clipping left over from an earlier death animation.
        sprite.clipTopRight = UnityEngine.Vector2.one;
    }

    public void StartCombat()
    {
        // Stats are recalculated before health and mana are set to their maxima, so the maxima are
        // current.
        monster.CalculateCurrentStats();
        monster.CurrentHealth = monster.MaxHealth;
        monster.Shield = 0;
        monster.CurrentMana = monster.MaxMana;
    }

    public void StartAction()
    {
        State.SetState(States.MovingForAttack, 0f);
        // The target is CombatPos + Direction·8 on x. Facing -1 at x = 40, the monster hops to x =
        // 32 over 0.3 s.
        PositionTween tween = PositionTween.StartTween(gameObject, monster.CombatPos, monster.CombatPos + monster.Direction * AttackMovingDistance * UnityEngine.Vector3.right, MovingForAttackTime, PositionTween.Type.Linear, 0f);
        tween.JumpOffset = 5f;
    }

    public void StartDying()
    {
        monster.HealthBar.Hide();
        // The hit clip is optional; monsters without one keep their current clip.
        if (monster.Animator.GetClipByName("hit") != null)
        {
            monster.Animator.Play("hit");
        }
        // Flashes from gray to white over the dying intro.
        ColorTween.StartTween(gameObject, UnityEngine.Color.gray, UnityEngine.Color.white, DyingIntroTime, ColorTween.Type.Linear, 0f, false, 0, false);
        State.SetState(States.IsDyingIntro, 0f);
        foreach (UnityEngine.ParticleSystem particle in monster.ParticleEffects)
        {
            particle.Stop();
        }
        SFXController.Instance.PlaySFX(SFXController.Instance.SFXMonsterDying, 0.75f, 1f);
    }

    public void Revive()
    {
        monster.Animator.Play("idle");
        // Fades in over 0.75 s, then shifts white to gray over another 0.75 s. The 1.5 s timer
        // fires as both tweens finish and sets Idle.
        ColorTween.StartTween(gameObject, new UnityEngine.Color(1f, 1f, 1f, 0f), new UnityEngine.Color(1f, 1f, 1f, 1f), 0.75f, ColorTween.Type.Linear, 0f, false, 0, false);
        ColorTween.QueueTween(gameObject, new UnityEngine.Color(1f, 1f, 1f, 1f), UnityEngine.Color.gray, 0.75f, ColorTween.Type.Linear, 0f, false, 0);
        Timer.StartTimer(gameObject, 1.5f, EndRevive);
        foreach (UnityEngine.ParticleSystem particle in monster.ParticleEffects)
        {
            particle.Play();
        }
    }

    protected void EndRevive()
    {
        State.SetState(States.Idle, 0f);
    }

    public bool IsDyingAnimation()
    {
        return State.IsState(States.IsDyingIntro) || State.IsState(States.IsDyingParticle) || State.IsState(States.IsDyingOutro);
    }

    public void UpdateDyingParticle()
    {
        // The effect is created on the first update of this state and reused afterwards. It is
        // dropped at the end, so the next death makes a new one.
        if (dyingParticle == null)
        {
            dyingParticle = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(Prefabs.Instance.MonsterDyingEffectNormal);
            dyingParticle.AddComponent<ParticleAutoDestroyer>();
        }
        float progress = State.GetTimePassedInPercent();
        // The sprite's clipped top moves from 1 to 0, cutting the sprite away from the top down.
        sprite.clipTopRight = new UnityEngine.Vector2(1f, 1f - progress);
        UnityEngine.Vector3 particlePosition = monster.transform.position;
        // The effect moves down through the sprite: at progress 0 it sits one extent above the
        // centre, at 0.5 on the centre, and at 1 one extent below. It sits 0.1 closer in z.
        particlePosition.y += (1f - progress * 2f) * sprite.GetBounds().extents.y;
        particlePosition.z -= 0.1f;
        dyingParticle.transform.position = particlePosition;
        // At the end the clip is reset but the sprite is left fully transparent, so it stays
        // hidden until a fade-in or Revive.
        if (progress >= 1f)
        {
            State.SetState(States.IsDyingOutro, 0f);
            sprite.clipTopRight = UnityEngine.Vector2.one;
            sprite.color = new UnityEngine.Color(1f, 1f, 1f, 0f);
            dyingParticle = null;
        }
    }

    public void ActionFinished()
    {
        // The skill manager is told first, while CurrentAction is still set. The action is then
        // cleared and stats recalculated.
        monster.SkillManager.OnActionFinished();
        monster.CurrentAction = null;
        monster.CalculateCurrentStats();
        State.SetState(States.MovingAfterAttack, 0f);
        // The reverse of the hop in StartAction, from the forward spot back to CombatPos.
        PositionTween tween = PositionTween.StartTween(gameObject, monster.CombatPos + monster.Direction * AttackMovingDistance * UnityEngine.Vector3.right, monster.CombatPos, MovingAfterAttackTime, PositionTween.Type.Linear, 0f);
        tween.JumpOffset = 5f;
        CombatUIController.Instance.ActionTitle.Hide();
        CombatController.Instance.ComboMeter.ActionFinished();
        // The combat controller is told last, after this monster's state and UI are settled.
        GameController.Instance.Combat.MonsterActionFinished();
    }

    private void OnCombatStartDelayFinished()
    {
        ColorTween.StartTween(gameObject, new UnityEngine.Color(1f, 1f, 1f, 0f), new UnityEngine.Color(1f, 1f, 1f, 1f), CombatStartFadeinAlphaTime, ColorTween.Type.Linear, 0f, false, 0, false);
    }

    private void OnFadeInAlphaFinished()
    {
        ColorTween.StartTween(gameObject, UnityEngine.Color.white, UnityEngine.Color.gray, CombatStartFadeinColorTime, ColorTween.Type.Linear, 0f, false, 0, false);
        State.SetState(States.CombatStartFadeinColor, 0f);
    }

    private void OnMovingForAttackFinished()
    {
        // The effect component is added the first time and reused on later actions.
        ActionStartEffect effect = monster.GetComponent<ActionStartEffect>();
        if (effect == null)
        {
            effect = monster.gameObject.AddComponent<ActionStartEffect>();
        }
        effect.StartAction();
        CombatUIController.Instance.ActionTitle.Show(monster.CurrentAction);
        // Pulses gray to white once over 0.6 s.
        ColorTween.StartTween(gameObject, UnityEngine.Color.gray, UnityEngine.Color.white, 0.6f, ColorTween.Type.PulseOnce, 0.1f, false, 0, false);
    }

    private void OnStartAttackEffectFinished()
    {
        // Instantiate clones the action object, so changes made while it runs land on the clone,
        // not the original.
        monster.CurrentAction = UnityEngine.Object.Instantiate<BaseAction>(monster.CurrentAction);
        monster.SkillManager.OnActionStarted(monster.CurrentAction);
        monster.CurrentAction.StartAction(monster, monster.ActionTarget);
    }
}
