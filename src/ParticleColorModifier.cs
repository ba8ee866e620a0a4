using UnityEngine;

/// <summary>
/// The tint ColorTween gives the particles of the particle system on this object.
/// </summary>
public class ParticleColorModifier : MonoBehaviour
{
    public Color Color = Color.white;
}
