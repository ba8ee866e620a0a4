/// <summary>
/// Pairs an override kind with one value, and Apply writes that value onto the matching component
/// of a spawned AnimElement. The duration overrides also set the element's own Duration, which
/// keeps its lifetime in step with the particle or projectile. Each case expects that component on
/// the element, and any kind without a case does nothing.
/// </summary>
[System.Serializable]
public class AnimElementOverride
{
    public AnimElementOverrideType OverrideType;
    public float Parameter;

    public void Apply(AnimElement animElement)
    {
        switch (OverrideType)
        {
            case AnimElementOverrideType.ParticleDelay:
                animElement.GetComponent<AnimElementParticle>().Delay = Parameter;
                break;
            case AnimElementOverrideType.ParticleDuration:
                animElement.GetComponent<AnimElementParticle>().DurationOverride = Parameter;
                animElement.Duration = Parameter;
                break;
            case AnimElementOverrideType.ProjectileDuration:
                animElement.GetComponent<AnimElementProjectile>().MoveDuration = Parameter;
                animElement.Duration = Parameter;
                break;
            // AnimElementProjectile copies MoveCurve into its tween's JumpOffset when it starts.
            case AnimElementOverrideType.ProjectileCurve:
                animElement.GetComponent<AnimElementProjectile>().MoveCurve = Parameter;
                break;
        }
    }
}
