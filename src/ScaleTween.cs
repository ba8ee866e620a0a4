/*
 * Changes a GameObject's local scale in x and y between two sizes over time, with an optional
 * delay and queueing; tweens built through Init have z fixed at 1. The static StartTween and
 * QueueTween add the component when missing and call Init, which replaces the running tween or
 * appends it to QueuedTweens. Update waits out the delay, advances dTimeAcc and lerps localScale
 * along the chosen curve. Once duration has passed it calls EndTween, which snaps to the final
 * scale and either starts the next queued tween or disables the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScaleTween : MonoBehaviour
{
    public enum Type
    {
        Linear,
        PulseOnce,            
        PulseEndless,
        Accelerated,
        Decelerated
    }

    [System.Serializable]
    public class ScaleTweenData
    {
        /// <summary>
        /// Full 3D scales; an inspector TweenData keeps whatever z it was given.
        /// </summary>
        public Vector3 startScale    = new Vector3();
        public Vector3 endScale      = new Vector3();
        public float    duration;
        public Type     type;
        public float    delay;
    }


    public ScaleTweenData       TweenData;  
    public List<ScaleTweenData> QueuedTweens;

    private ScaleTweenData      currentTween;
    /// <summary>
    /// Restored by EndTween(true); Awake sets it to one and nothing here changes it.
    /// </summary>
    private Vector3             originScale;
    private float               dTimeAcc;

    private float               currentDelay;


    public void Init(Vector2 startScale, Vector2 endScale, float duration, Type type = Type.Linear, float delay = 0, bool queued = false)
    {
        ScaleTweenData newTween = new ScaleTweenData();        
        newTween.endScale     = endScale;   
        // The Vector2 converts to a Vector3 with z 0, so z is set to 1 here; otherwise the z scale
        // would be 0.
        newTween.endScale.z   = 1;
        newTween.startScale   = startScale; 
        newTween.startScale.z = 1;
        newTween.duration   = duration;
        newTween.type       = type;
        newTween.delay      = delay;
        // A queued tween starts at once when nothing is running.
        bool running        = enabled && currentTween != null;
        // running is captured before enabled is set, so a component that was disabled still counts
        // as idle and a queued tween starts at once.
        enabled             = true;

        if(queued && running)
        {
            if(QueuedTweens == null)
                QueuedTweens = new List<ScaleTweenData>();
            QueuedTweens.Add(newTween);
        }    
        else
        {
            SetCurrentTween(newTween);
        }              
    }

    protected void SetCurrentTween(ScaleTweenData tween)
    {
        currentTween = tween;
        dTimeAcc     = 0;

        if(tween.delay == 0)
        {
            currentDelay = 0;
            // With no delay the start scale applies at once; otherwise the current scale stays
            // until the delay ends.
            transform.localScale = tween.startScale;
        } 
        else 
        {
            currentDelay = tween.delay;
        }
    }

    public void EndTween(bool resetScale = false)
    {
        if(resetScale)
        {
            transform.localScale = originScale;
        }
        else
        {
            // Pulses end at startScale; Linear, Accelerated and Decelerated end at endScale.
            if(currentTween.type == Type.PulseEndless || currentTween.type == Type.PulseOnce)
            {
                transform.localScale = currentTween.startScale;
            }
            else
            {
                transform.localScale = currentTween.endScale;
            }
        }

        if(QueuedTweens != null && QueuedTweens.Count > 0)
        {
            SetCurrentTween(QueuedTweens[0]);
            QueuedTweens.RemoveAt(0);
        }
        else
        {
            enabled = false;
        }
    }

    void Awake()
    {
        originScale = Vector3.one;

        // Awake does not set the scale again here, so an inspector tween with a delay keeps the
        // object's current scale during the delay.
        if(TweenData != null)
        {   
            SetCurrentTween(TweenData);
        }
    }

    void Start()
    {
    }

    void OnDisable()
    {
        EndTween(gameObject);
    }

    void Update()
    {     
        if(currentDelay > 0)
        {
            currentDelay -= Time.deltaTime;
            if(currentDelay <= 0)
            {
                transform.localScale = currentTween.startScale;
            }
        }
        else
        {
            dTimeAcc += Time.deltaTime;

            switch(currentTween.type)
            {
            case Type.Linear:
                // Vector3.Lerp clamps t, so the overshoot frame lands on endScale before EndTween
                // sets it again.
                transform.localScale = Vector3.Lerp(currentTween.startScale, currentTween.endScale, dTimeAcc / currentTween.duration);
                if(dTimeAcc >= currentTween.duration)
                {
                    EndTween();
                }
                break;
            case Type.PulseOnce:
                float percent = dTimeAcc / currentTween.duration;
                if(percent < 0.5f)
                {
                    transform.localScale = Vector3.Lerp(currentTween.startScale, currentTween.endScale, percent * 2);
                }
                else
                {
                    transform.localScale = Vector3.Lerp(currentTween.endScale, currentTween.startScale, (percent - 0.5f) * 2);
                }
                if(dTimeAcc >= currentTween.duration)
                {
                    EndTween();
                }
                break;
            case Type.PulseEndless:
                // One start-end-start cycle per duration; it never ends by itself.
                float pulsePercent = 0.5f - 0.5f * Mathf.Cos(dTimeAcc / currentTween.duration * Mathf.PI * 2.0f);
                transform.localScale = Vector3.Lerp(currentTween.startScale, currentTween.endScale, pulsePercent);
                break;     
            case Type.Accelerated:
                float acceleratedPercent = Mathf.Pow(dTimeAcc / currentTween.duration, 2);
                transform.localScale = Vector3.Lerp(currentTween.startScale, currentTween.endScale, acceleratedPercent);
                if(dTimeAcc >= currentTween.duration)
                {
                    EndTween();
                }
                break;
            case Type.Decelerated:
                // Cubic ease-out: at half the duration the scale is 0.875 of the way, against 0.75
                // for a squared curve.
                float deceleratedPercent = 1 - Mathf.Pow(1 - (dTimeAcc / currentTween.duration), 3);
                transform.localScale = Vector3.Lerp(currentTween.startScale, currentTween.endScale, deceleratedPercent);
                if(dTimeAcc >= currentTween.duration)
                {
                    EndTween();
                }
                break;
            }
        }
    }

    public static void QueueTween(GameObject gameObject, Vector2 startScale, Vector2 endScale, float duration, Type type = Type.Linear, float delay = 0)
    {                
        ScaleTween scaleTween = gameObject.GetComponent<ScaleTween>();

        if(scaleTween == null)
        {
            scaleTween = gameObject.AddComponent<ScaleTween>();
        }   

        scaleTween.Init(startScale, endScale, duration, type, delay, true);
    }

    public static void StartTween(GameObject gameObject, Vector2 startScale, Vector2 endScale, float duration, Type type = Type.Linear, float delay = 0)
    {                
        ScaleTween scaleTween = gameObject.GetComponent<ScaleTween>();

        if(scaleTween == null)
        {
            scaleTween = gameObject.AddComponent<ScaleTween>();
        }   

        scaleTween.Init(startScale, endScale, duration, type, delay);
    }

    public static void EndTween(GameObject gameObject, bool resetScale = false)
    {
        ScaleTween scaleTween = gameObject.GetComponent<ScaleTween>();
        if(scaleTween != null && scaleTween.enabled)
        {
            scaleTween.EndTween(resetScale);
        }
    }
}
