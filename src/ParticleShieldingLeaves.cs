/*
 * Gives each particle a two-phase path. For the first 60% of its lifetime it loops around the
 * initiator, then it arcs from below the initiator to a point beyond the target. customData1 holds
 * a per-particle random offset around the target in x and y, and a loop radius drawn from
 * RotationOffset in w.
 */
using UnityEngine;

public class ParticleShieldingLeaves : ParticleActionModifier
{
    public float RandomTargetOffset;
    public float CurveOffset;
    public float PastTargetDistance;
    public float PastTargetOffset;
    public FloatRange RotationOffset;

    protected override void OnNewParticleCreated(int particleIndex)
    {
        if (RandomTargetOffset != 0)
        {
            float random = Random.Range(-Mathf.PI, Mathf.PI);
            this.customData1[particleIndex] = new Vector4(Mathf.Sin(random) * RandomTargetOffset, Mathf.Cos(random) * RandomTargetOffset, 0, RotationOffset.Random());
        }
        else
        {
            // Without a random target offset, only the loop radius is stored.
            this.customData1[particleIndex] = new Vector4(0, 0, 0, RotationOffset.Random());
        }
    }

    protected override void UpdateParticles(int particlesAlive)
    {
        for (int i = 0; i < particlesAlive; i++)
        {
            float relativeLifetimePosition = 1 - particles[i].remainingLifetime / particles[i].startLifetime;

            if (relativeLifetimePosition < 0.6f)
            {
                // transPos is t / 0.6, running 0 to 1, and curve spans 4π, so each particle makes
                // two loops of radius w at z −3. The loops start and end directly below the
                // initiator, and Direction mirrors x.
                float transPos = (relativeLifetimePosition * 2) / 1.2f;
                float curve = transPos * Mathf.PI * 4;
                particles[i].position =
                    Initiator.transform.position + new Vector3(Mathf.Sin(curve) * Initiator.Direction * customData1[i].w,
                        -Mathf.Cos(curve) * customData1[i].w, -3);
            }
            else
            {
                // transPos rescales the last 40% to 0–1, and the flight starts below the initiator
                // where the loops ended. It ends PastTargetDistance beyond the target along the
                // initiator-to-target direction, raised by PastTargetOffset, and dips by
                // CurveOffset at its midpoint.
                float transPos = (relativeLifetimePosition - 0.6f) / 0.4f;
                Vector3 direction = (Target - Initiator.transform.position).normalized;

                Vector3 startPosition = Initiator.transform.position + Vector3.down * customData1[i].w;
                Vector3 endPosition = Target + new Vector3(customData1[i].x, customData1[i].y, 0) + direction * PastTargetDistance + Vector3.up * PastTargetOffset;

                particles[i].position = Vector3.Lerp(
                    startPosition,
                    endPosition,
                    transPos) + Vector3.down * CurveOffset * (1f - Mathf.Pow(transPos * 2 - 1, 2));
            }
        }
    }
}
