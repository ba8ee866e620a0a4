/*
 * Spawns a copy of an effect prefab as a timed visual element, places it at a target point, and
 * destroys it once its work is done. PlayAnimElement instantiates the copy and places it in one of
 * two ways: it sets the position directly, or it offsets the waypoints of the copy's
 * PositionTween. It also records IsFlipped and TargetPosition, which sibling components such as
 * AnimElementParticle read. Update counts time and, after Duration, hides the tk2d sprite
 * renderers once. It then destroys the object only when every AnimElementParticle has played and
 * no child objects remain.
 */
using UnityEngine;

public class AnimElement : MonoBehaviour
{
    public float Duration;
    public bool IsFlipped { get; protected set; }
    public Vector3 TargetPosition { get; protected set; }
    public Monster Caster { get; set; }
    protected float timer;
    protected bool deactivatedSprites;

    /// <summary>
    /// True once the accumulated timer reaches Duration, so a Duration of 0 counts as expired on
    /// the first Update.
    /// </summary>
    public bool TimeExpired()
    {
        return timer >= Duration;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        timer += Time.deltaTime;

        if (TimeExpired())
        {
            if (!deactivatedSprites)
            {
                var sprites = GetComponents<tk2dBaseSprite>();

                foreach (var sprite in sprites)
                {
                    sprite.GetComponent<Renderer>().enabled = false;
                }

                deactivatedSprites = true;
            }

            // Waiting here keeps the element alive while a delayed particle is still pending and
            // while locally spawned particles are still parented under it.
            bool waitingForParticles = false;
            AnimElementParticle[] particleEffects = GetComponents<AnimElementParticle>();
            foreach (var particleEffect in particleEffects)
            {
                if (!particleEffect.PlayedParticleEffect)
                {
                    waitingForParticles = true;
                    break;
                }
            }

            if (deactivatedSprites && !waitingForParticles && transform.childCount == 0)
            {
                Destroy(gameObject);
            }
        }
    }

    public static AnimElement PlayAnimElement(GameObject animElementGO, Vector3 targetPos, bool flip = false)
    {
        GameObject newAnimElementGo = Instantiate(animElementGO);
        AnimElement animElement = newAnimElementGo.GetComponent<AnimElement>();

        // Keeps the prefab's own depth: a target of (3,1,0) with a prefab local z of -2 becomes
        // (3,1,-2).
        targetPos += Vector3.forward * animElementGO.transform.localPosition.z;

        if (flip)
        {
            newAnimElementGo.transform.localScale = Utils.VectorChangeX(newAnimElementGo.transform.localScale, -newAnimElementGo.transform.localScale.x);
        }

        PositionTween tween = newAnimElementGo.GetComponent<PositionTween>();
        // With a tween, the tween's waypoints are treated as offsets from the target rather than
        // setting the position directly.
        if (tween != null)
        {
            AdjustPositionForTween(tween.CurrentTween, targetPos, flip);
            foreach (var followingTween in tween.QueuedTweens)
            {
                AdjustPositionForTween(followingTween, targetPos, flip);
            }
        }
        else
        {
            newAnimElementGo.transform.position = targetPos;
        }

        animElement.IsFlipped = flip;
        animElement.TargetPosition = targetPos;

        return animElement;
    }

    /// <summary>
    /// Mirrors x of both waypoints when flipped, then adds the target: a start of (1,0,0), flipped,
    /// with target (5,2,0) gives (4,2,0).
    /// </summary>
    protected static void AdjustPositionForTween(PositionTween.PositionTweenData tween, Vector3 targetPos, bool flip)
    {
        if (flip)
        {
            tween.startPosition = Utils.VectorChangeX(tween.startPosition, -tween.startPosition.x);
            tween.endPosition = Utils.VectorChangeX(tween.endPosition, -tween.endPosition.x);
        }

        tween.startPosition += targetPos;
        tween.endPosition += targetPos;
    }
}
