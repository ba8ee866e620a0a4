using UnityEngine;

/// <summary>
/// Destroys its object after DestroyTimer seconds of game time.
/// </summary>
public class AutoDestroyer : MonoBehaviour
{
    public float DestroyTimer;

    private void Update()
    {
        DestroyTimer -= Time.deltaTime;
        if (DestroyTimer <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
