using UnityEngine;

/// <summary>
/// Destroys its object once none of the particle systems on it or its children is alive any more.
/// </summary>
public class ParticleAutoDestroyer : MonoBehaviour
{
    private void Update()
    {
        foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
        {
            if (system.IsAlive())
            {
                return;
            }
        }
        Destroy(gameObject);
    }
}
