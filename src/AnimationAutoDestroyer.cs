using UnityEngine;

/// <summary>
/// Destroys its object once the sprite animation on it has stopped playing.
/// </summary>
public class AnimationAutoDestroyer : MonoBehaviour
{
    private void Update()
    {
        tk2dSpriteAnimator animator = GetComponent<tk2dSpriteAnimator>();
        if (animator == null || !animator.Playing)
        {
            Destroy(gameObject);
        }
    }
}
