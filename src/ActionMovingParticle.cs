/*
 * Extends the particle effect so that each particle travels to its target over moveDuration,
 * starting from the caster's sprite edge or from the target, plus MoveFromOffset. The path can arc
 * and accelerate. All particles share one progress value from the timer, and once it passes
 * moveDuration they settle on their targets.
 */
using UnityEngine;

public class ActionMovingParticle : ActionParticle
{
    public Vector3 MoveFromOffset;
    public EOrientation CasterOrientation;
    public float moveDuration;
    public float moveCurve;
    public bool moveFromCaster;
    public bool moveAccelerated;
    protected bool isMoving;

    protected override void Start()
    {
        // Only the combat direction is checked here, not the caster's side as in
        // IsFlippedHorizontally.
        if(FlipDependingOnEnemies && GameController.Instance.Combat.Direction == -1)
            MoveFromOffset = new Vector3(-MoveFromOffset.x, MoveFromOffset.y, MoveFromOffset.z);

        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        if (isMoving)
        {
            foreach(GameObject particleGO in particleGOs)
            {
                UpdatePosition(particleGO);

                float duration = moveDuration + (targetCount - 1) * MultipleEnemiesDelay;
                if(timer > moveDuration)
                {
                    isMoving = false;
                }
            }
        }
    }

    protected override void PlayParticleEffect()
    {
        if (moveDuration > 0f)
            isMoving = true;

        base.PlayParticleEffect();
    }

    protected override void UpdatePosition(GameObject particleGO)
    {
        Vector3 pos;
        if (isMoving)
        {
            float t = Mathf.Clamp01(timer / moveDuration);
            float tOri = t;
            // Squaring gives an ease-in: halfway in time is a quarter of the way.
            if (moveAccelerated)
                t *= t;

            Vector3 start;
            if (moveFromCaster)
                start = GetCasterPosition();
            else
                start = GetTargetPosition(particleGO);
            start += MoveFromOffset;

            Vector3 end = GetTargetPosition(particleGO) + Offset;
            pos = Vector3.Lerp(start, end, t);
            if(moveCurve != 0)
            {
                // The arc uses the unsquared t, so its peak stays at mid-time.
                pos.y += moveCurve * (1 - Mathf.Pow(tOri*2 - 1, 2));
            }
        }
        else
        {
            pos = GetTargetPosition(particleGO) + Offset;
        }

        particleGO.transform.position = pos;
    }

    protected Vector3 GetCasterPosition()
    {
        Bounds b = action.Caster.Sprite.GetUntrimmedBounds();
        Vector3 extents = b.extents;

        var rotation = GameDefines.OrientationToVector(CasterOrientation);
        rotation.x *= action.Caster.Direction;

        // The caster's Direction mirrors the orientation horizontally, picking a point on its
        // untrimmed sprite bounds relative to its pivot.
        return action.Caster.transform.position + new Vector3(extents.x * rotation.x, extents.y * rotation.y, 0f);
    }
}
