/*
 * Plays five stacked frost animations on the single target, fading them in and shrinking all but
 * the first onto it. After DurationTillCollapse it plays their collapse clip, fades them out and
 * drops them down.
 */
using UnityEngine;

public class ActionFrost : ActionAnimation
{
    public float DurationTillCollapse;

    protected override void PlayAnimations()
    {
        for (int i = 0; i < 5; ++i)
        {
            PlayAnimation((Monster)action.Target);
            ColorTween.StartTween(GOs[i], GameDefines.GrayZeroA, GameDefines.GrayAlpha(0.3f), 0.3f, ColorTween.Type.Linear, 0f, false);
            // Layer i starts at i * 0.75 + 1 times its size, so layer 4 shrinks from 4 to 1 over
            // 0.3 s.
            if (i > 0)
                ScaleTween.StartTween(GOs[i], Vector2.one * (i * 0.75f + 1f), Vector2.one, 0.3f, ScaleTween.Type.Accelerated, 0f);
        }

        Timer.StartTimer(gameObject, DurationTillCollapse, Collapse);
    }

    protected override Vector3 GetTargetPosition(GameObject go)
    {
        int index = GOs.IndexOf(go);
        Monster target = (Monster)action.Target;
        // Each layer sits 0.01 lower on z per index, keeping the layers apart in depth.
        return GetTargetPosition(target) + new Vector3(0f, 0f, -0.01f) * index;
    }

    protected void Collapse()
    {
        foreach (var go in GOs)
        {
            tk2dSpriteAnimator anim = go.GetComponent<tk2dSpriteAnimator>();
            anim.Play("collapse");
            ColorTween.StartTween(go, GameDefines.GrayAlpha(0.3f), GameDefines.GrayZeroA, 0.2f, ColorTween.Type.Linear, 0.2f, false);
            PositionTween.StartTween(go, go.transform.position, go.transform.position + new Vector3(0f, -10f, 0f), 0.4f, PositionTween.Type.Linear, 0f);
        }
    }
}
