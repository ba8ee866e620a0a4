/*
 * Each frame, moves every live particle along an arc by its lifetime fraction. The arc runs from
 * the initiator plus InitiatorOffset to the target plus TargetOffset and a per-particle random
 * offset. The start is recomputed each frame, so particles follow a moving initiator.
 */
using UnityEngine;

public class ParticleMoveToTarget : ParticleActionModifier
{
    public Vector3 InitiatorOffset;
    public Vector3 TargetOffset;
    public float RandomTargetOffset;
    public float CurveOffset;

    protected override void OnNewParticleCreated(int particleIndex)
    {
        // Stores a point on a circle of radius RandomTargetOffset in customData1 z and w. With 0
        // nothing is written here.
        if (RandomTargetOffset != 0)
        {
            float random = Random.Range(-Mathf.PI, Mathf.PI);
            this.customData1[particleIndex] = new Vector4(0, 0, Mathf.Sin(random) * RandomTargetOffset, Mathf.Cos(random) * RandomTargetOffset);
        }
    }

    protected override void UpdateParticles(int particlesAlive)
    {
        for (int i = 0; i < particlesAlive; i++)
        {
            float relativeLifetimePosition = 1 - particles[i].remainingLifetime / particles[i].startLifetime;

            Vector3 startPosition = InitiatorOffset + Initiator.transform.position;
            Vector3 endPosition = TargetOffset + Target + new Vector3(customData1[i].z, customData1[i].w, 0);

            // The lift is CurveOffset × (1 − (2t−1)²): 0 at both ends, the full CurveOffset at t =
            // 0.5 and 0.75 × CurveOffset at t = 0.25.
            particles[i].position = Vector3.Lerp(
                startPosition,
                endPosition,
                relativeLifetimePosition) + Vector3.up * CurveOffset * (1f - Mathf.Pow(relativeLifetimePosition * 2 - 1, 2));
        }
    }
}
