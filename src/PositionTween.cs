/*
 * Moves a GameObject's local position from a start point to an end point over time, with an
 * optional delay, queueing and an upward arc. The static StartTween and QueueTween add the
 * component when missing, call Init and return the component, so callers can set JumpOffset or
 * read CurrentTween. Init replaces the running tween or appends it to QueuedTweens. Update waits
 * out the delay, advances dTimeAcc and sets localPosition along the chosen curve; CheckEnd then
 * calls EndTween, which snaps to the final position and either starts the next queued tween or
 * disables the component. There is no priority and no recursion here.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionTween : MonoBehaviour
{
    public enum Type
    {
        Linear,
        PulseOnce,            
        PulseEndless,
        /// <summary>
        /// Jump travels toward the end point and back along a parabola, finishing at the start.
        /// </summary>
        Jump,
        Accelerated,
        Decelerated
    }

    [System.Serializable]
    public class PositionTweenData
    {
        public Vector3 startPosition    = new Vector3();
        public Vector3 endPosition      = new Vector3();
        public float    duration;
        public Type     type;
        public float    delay;
    }
        

    public PositionTweenData        TweenData;  
    public List<PositionTweenData>  QueuedTweens;    
    /// <summary>
    /// Height of an extra upward arc added for Linear, Accelerated and Decelerated, peaking at the
    /// midpoint; 0 gives no arc. It is stored on the component, so it applies to every tween,
    /// queued ones included.
    /// </summary>
    public float                    JumpOffset { get; set; }

    public PositionTweenData        CurrentTween { get { return currentTween; } }

    PositionTweenData               currentTween;
    /// <summary>
    /// Used by EndTween(true); Awake sets it to zero and nothing here changes it, so a reset moves
    /// the object to its parent's origin.
    /// </summary>
    Vector3                         originPosition;
    float                           dTimeAcc;

    float                           currentDelay;


    public void Init(Vector3 startPosition, Vector3 endPosition, float duration, Type type = Type.Linear, float delay = 0, bool queued = false)
    {
        PositionTweenData newTween = new PositionTweenData();        
        newTween.endPosition     = endPosition;   
        newTween.startPosition   = startPosition;   
        newTween.duration   = duration;
        newTween.type       = type;
        newTween.delay      = delay;

        // A queued tween starts at once when nothing is running.
        if(queued && enabled && currentTween != null)
        {
            if(QueuedTweens == null)
                QueuedTweens = new List<PositionTweenData>();
            QueuedTweens.Add(newTween);
        }    
        else
        {
            SetCurrentTween(newTween);
        }              
        enabled = true;
    }

    protected void SetCurrentTween(PositionTweenData tween)
    {
        currentTween = tween;
        dTimeAcc     = 0;

        if(tween.delay == 0)
        {
            currentDelay = 0;
            // With no delay the start position applies at once; with a delay the object stays
            // where it is until Update reaches the end of the delay.
            transform.localPosition = tween.startPosition;
        } 
        else 
        {
            currentDelay = tween.delay;
        }
    }

    public void EndTween(bool resetPosition = false)
    {
        if(resetPosition)
        {
            transform.localPosition = originPosition;
        }
        else
        {
            // Arriving types end at endPosition; PulseOnce, PulseEndless and Jump return to
            // startPosition.
            if(currentTween.type == Type.Linear || currentTween.type == Type.Accelerated || currentTween.type == Type.Decelerated)
            {
                transform.localPosition = currentTween.endPosition;
            }
            else
            {
                transform.localPosition = currentTween.startPosition;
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
        originPosition = Vector3.zero;

        if(TweenData != null)
        {   
            SetCurrentTween(TweenData);
            transform.localPosition = TweenData.startPosition;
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
        // Time that overshoots below zero is dropped, so the motion starts from percent 0 on the
        // next frame.
        if(currentDelay > 0)
        {
            currentDelay -= Time.deltaTime;
            if(currentDelay <= 0)
            {
                transform.localPosition = currentTween.startPosition;
            }
        }
        else
        {
            dTimeAcc += Time.deltaTime;

            switch(currentTween.type)
            {
            case Type.Linear:
                {
                    float percent = dTimeAcc / currentTween.duration;
                    transform.localPosition = Vector3.Lerp(currentTween.startPosition, currentTween.endPosition, percent);
                    // The arc factor 1-(2p-1)^2 is 0 at p=0 and p=1 and 1 at p=0.5, so with
                    // JumpOffset 2 the object is 2 units above the straight line halfway through.
                    // On the overshoot frame p passes 1 and the factor turns slightly negative,
                    // but CheckEnd then snaps to endPosition.
                    transform.localPosition += Vector3.up * JumpOffset * (1 - Mathf.Pow(percent * 2 - 1, 2));
                    CheckEnd();
                }
                break;
            case Type.PulseOnce:
                {
                    float percent = dTimeAcc / currentTween.duration;
                    if(percent < 0.5f)
                    {
                        transform.localPosition = Vector3.Lerp(currentTween.startPosition, currentTween.endPosition, percent * 2);
                    }
                    else
                    {
                        transform.localPosition = Vector3.Lerp(currentTween.endPosition, currentTween.startPosition, (percent - 0.5f) * 2);
                    }
                    CheckEnd();
                }
                break;
            case Type.PulseEndless:
                {
                    float percent = 0.5f - 0.5f * Mathf.Cos(dTimeAcc / currentTween.duration * Mathf.PI * 2.0f);
                    transform.localPosition = Vector3.Lerp(currentTween.startPosition, currentTween.endPosition, percent);
                }
                break;     
            case Type.Jump:
                {
                    // The parabola reaches the end point at half the duration: with duration 1,
                    // time 0.25 gives 0.75, time 0.5 gives 1, and time 1 gives 0, back at the
                    // start.
                    float percent = 1 - Mathf.Pow(dTimeAcc / currentTween.duration * 2 - 1, 2);
                    transform.localPosition = Vector3.Lerp(currentTween.startPosition, currentTween.endPosition, percent);
                    CheckEnd();
                }
                break;
            case Type.Accelerated:
                {
                    float percent = Mathf.Pow(dTimeAcc / currentTween.duration, 2);
                    transform.localPosition = Vector3.Lerp(currentTween.startPosition, currentTween.endPosition, percent);
                    // The arc uses linear time, not the eased percent, so its peak stays at half
                    // the duration while the movement itself is eased.
                    transform.localPosition += Vector3.up * JumpOffset * (1 - Mathf.Pow(dTimeAcc / currentTween.duration * 2 - 1, 2));
                    CheckEnd();
                }
                break;
            case Type.Decelerated:
                {
                    // Eases out: at half the duration the object has covered 0.75 of the way.
                    float percent = 1 - Mathf.Pow(1 - dTimeAcc / currentTween.duration, 2);
                    transform.localPosition = Vector3.Lerp(currentTween.startPosition, currentTween.endPosition, percent);
                    transform.localPosition += Vector3.up * JumpOffset * (1 - Mathf.Pow(dTimeAcc / currentTween.duration * 2 - 1, 2));
                    CheckEnd();
                }
                break;
            }
        }
    }

    void CheckEnd()
    {
        if(dTimeAcc >= currentTween.duration)
        {
            this.EndTween();
        }
    }

    /// <summary>
    /// Replaces any running tween; the queue is kept.
    /// </summary>
    public static PositionTween StartTween(GameObject gameObject, Vector3 startPosition, Vector3 endPosition, float duration, Type type = Type.Linear, float delay = 0)
    {                
        PositionTween positionTween = gameObject.GetComponent<PositionTween>();

        if(positionTween == null)
        {
            positionTween = gameObject.AddComponent<PositionTween>();
        }   

        positionTween.Init(startPosition, endPosition, duration, type, delay);

        return positionTween;
    }

    /// <summary>
    /// Passes queued, so the tween waits behind a running one and starts at once when nothing runs.
    /// </summary>
    public static PositionTween QueueTween(GameObject gameObject, Vector3 startPosition, Vector3 endPosition, float duration, Type type = Type.Linear, float delay = 0)
    {                
        PositionTween positionTween = gameObject.GetComponent<PositionTween>();

        if(positionTween == null)
        {
            positionTween = gameObject.AddComponent<PositionTween>();
        }   

        positionTween.Init(startPosition, endPosition, duration, type, delay, true);

        return positionTween;
    }

    /// <summary>
    /// Does nothing when the component is missing or disabled.
    /// </summary>
    public static void EndTween(GameObject gameObject, bool resetPosition = false)
    {
        PositionTween positionTween = gameObject.GetComponent<PositionTween>();
        if(positionTween != null && positionTween.enabled)
        {
            positionTween.EndTween(resetPosition);
        }
    }
}
