/*
 * Moves each animation object from a start point, either the caster or its target plus
 * MoveFromOffset, to its target over moveDuration, with an optional vertical arc and easing by
 * MovementType. Objects start MultipleEnemiesDelay apart by index. After the last one finishes,
 * they stay on their targets and looping clips are switched off.
 */
using UnityEngine;

public class ActionMovingAnimation : ActionAnimation
{
    public Vector3 MoveFromOffset = new Vector3(0f, 0f, -1f);
    public float moveDelay;
    public float moveDuration;
    public float moveCurve;
    public bool moveFromCaster;
    public EMovementType MovementType;
    protected bool isMoving;


    protected override void Start()
    {
        if (IsFlippedHorizontally())
            MoveFromOffset = new Vector3(-MoveFromOffset.x, MoveFromOffset.y, MoveFromOffset.z);

        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        if (isMoving)
        {
            foreach (var go in GOs)
            {
                UpdatePosition(go);

                // Example: moveDuration 0.5, three targets, MultipleEnemiesDelay 0.1 and moveDelay
                // 0.2 end the move at 0.9.
                float duration = moveDuration + (targetCount - 1) * MultipleEnemiesDelay + moveDelay;
                if (timer > duration)
                {
                    isMoving = false;
                }
            }
        }
    }


    protected override void CheckAnimationDeath()
    {
        // delete dead animations
        for (int i = GOs.Count - 1; i >= 0; --i)
        {
            var anim = GOs[i].GetComponent<tk2dSpriteAnimator>();
            // Looping clips are kept only while moving, since they would otherwise keep playing.
            if (!anim.Playing ||
               (anim.CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop && !isMoving))
            {
                GOs[i].SetActive(false);
            }
        }
    }

    protected override void PlayAnimation(Monster monster)
    {
        if (moveDuration > 0f)
            isMoving = true;

        base.PlayAnimation(monster);
    }

    protected override void UpdatePosition(GameObject go)
    {
        Vector3 pos;
        if (isMoving)
        {
            // Object 2, with MultipleEnemiesDelay 0.1 and moveDelay 0.2, reaches t = 1 at timer
            // 0.4 + moveDuration.
            float timerOffset = timer - GOs.IndexOf(go) * MultipleEnemiesDelay - moveDelay;
            float t = Mathf.Clamp01(timerOffset / moveDuration);
            float tOri = t;
            t = Utils.InterpolateMovement(t, MovementType);

            Vector3 start;
            if (moveFromCaster)
                start = action.Caster.transform.position;
            else
                start = GetTargetPosition(go);
            start += MoveFromOffset;

            Vector3 end = GetTargetPosition(go) + Offset;
            pos = Vector3.Lerp(start, end, t);
            if (moveCurve != 0)
            {
                // The arc adds moveCurve * (1 - (2t - 1)^2) from the uneased t: zero at both ends,
                // full at t = 0.5 and three quarters at t = 0.25.
                pos.y += moveCurve * (1 - Mathf.Pow(tOri * 2 - 1, 2));
            }
        }
        else
        {
            pos = GetTargetPosition(go) + Offset;
        }

        go.transform.position = pos;
    }
}
