/*
 * Holds the target point and initiator that AnimElementParticle assigns when it spawns the effect.
 */
using UnityEngine;

public class ParticleActionModifier : ParticleModifier
{
    public Vector3 Target { get; set; }
    public Monster Initiator { get; set; }
}
