/// <summary>
/// Settings a skill animation element can override: particle delay and duration, projectile
/// duration and curve.
/// </summary>
public enum AnimElementOverrideType
{
    ParticleDelay,
    ParticleDuration,
    ProjectileDuration,
    ProjectileCurve
}
