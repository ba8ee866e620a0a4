/*
 * Plays an attack on the target. It jumps 8 units forward over 0.3 s, with forward taken from the
 * sign of its x scale, so scale -1 moves left. A start effect and a grey-to-white colour pulse
 * fire when the jump ends. The cinematic closes and the node finishes at 1.0 s.
 */
using UnityEngine;

public class AttackAnimationAction : ScriptAction
{
    public GameObject Target;

    public override void StartNode(ScriptImpulse impulse)
    {
        GameObject target = GetTarget(Target);
        PositionTween tween = PositionTween.StartTween(target, target.transform.position, target.transform.position + target.transform.localScale.x * 8 * Vector3.right, 0.3f, PositionTween.Type.Linear, 0.0f);
        tween.JumpOffset = 5.0f;

        Timer.StartTimer(target, 0.3f, StartActionEffect);
        Timer.StartTimer(target, 1.0f, EndEffect);

        StartCinematic();
    }

    protected void StartActionEffect()
    {
        GameObject target = GetTarget(Target);
        // The effect component is added on first use and reused on later attacks by the same
        // target.
        ActionStartEffect effect = target.GetComponent<ActionStartEffect>();
        if (effect == null)
        {
            effect = target.AddComponent<ActionStartEffect>();
        }
        effect.StartAction();
        ColorTween.StartTween(target, Color.gray, Color.white, 0.6f, ColorTween.Type.PulseOnce, 0.1f, false, 0, false);
    }

    protected void EndEffect()
    {
        EndCinematic();
        Finish();
    }
}
