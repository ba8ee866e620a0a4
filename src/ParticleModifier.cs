using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for scripts that move the live particles of the particle system on their object. Every
/// frame it reads the particles, calls OnNewParticleCreated once for each particle that appeared
/// since the last frame (its custom data starts at zero), lets UpdateParticles change them and
/// writes them back. customData1 holds one Vector4 per particle, by particle index.
/// </summary>
public class ParticleModifier : MonoBehaviour
{
    protected ParticleSystem.Particle[] particles = new ParticleSystem.Particle[0];
    protected List<Vector4> customData1 = new List<Vector4>();

    private ParticleSystem system;

    protected virtual void OnNewParticleCreated(int particleIndex)
    {
    }

    protected virtual void UpdateParticles(int particlesAlive)
    {
    }

    private void Update()
    {
        if (system == null)
        {
            system = GetComponent<ParticleSystem>();
            if (system == null)
            {
                return;
            }
        }

        if (particles.Length < system.particleCount)
        {
            particles = new ParticleSystem.Particle[system.particleCount];
        }
        int particlesAlive = system.GetParticles(particles);

        // Particles are taken as new when the count grows; when it shrinks the data of the
        // last ones is dropped.
        if (customData1.Count > particlesAlive)
        {
            customData1.RemoveRange(particlesAlive, customData1.Count - particlesAlive);
        }
        while (customData1.Count < particlesAlive)
        {
            customData1.Add(new Vector4(0f, 0f, 0f, 0f));
            OnNewParticleCreated(customData1.Count - 1);
        }

        if (particlesAlive == 0)
        {
            return;
        }
        UpdateParticles(particlesAlive);
        system.SetParticles(particles, particlesAlive);
    }
}
