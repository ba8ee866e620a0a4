/*
 * Fades the color of a tk2d sprite, a tk2d text mesh, or a particle system on the same GameObject;
 * the particle system is reached through a ParticleColorModifier. Callers use the static
 * StartTween, QueueTween and EndTween, which add the component when it is missing and then go
 * through Init. Init either replaces the running tween via SetCurrentTween or appends the new one
 * to QueuedTweens. Each Update counts down the delay, then advances dTimeAcc and writes an
 * interpolated color through SetColor until CheckEndTween calls EndTween, which starts the next
 * queued tween or disables the component. When an enabled ColorTweenOverwriter sits on the object,
 * the start and end colors are rebased on its OriginColor.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorTween : MonoBehaviour
{
    public enum Type
    {
        Linear,
        PulseOnce,            
        PulseEndless,
        Accelerate
    }

    [System.Serializable]
    public class ColorTweenData
    {
        public Color startColor = Color.gray;
        public Color endColor = Color.gray;
        /// <summary>
        /// Seconds for one run; Update divides by it, and for PulseEndless it is the length of one
        /// full start-end-start cycle.
        /// </summary>
        public float duration;
        public Type   type;
        public float  delay;
        /// <summary>
        /// Compared by the static StartTween and EndTween: a running tween with higher priority
        /// blocks a new one, and ending needs an equal or higher priority.
        /// </summary>
        public int    priority;
    }


    /// <summary>
    /// Tween set in the inspector; Awake starts it when present.
    /// </summary>
    public ColorTweenData       TweenData;  
    /// <summary>
    /// Tweens waiting to run in order; EndTween takes them from index 0.
    /// </summary>
    public List<ColorTweenData> QueuedTweens;

    private ColorTweenData currentTween;
    /// <summary>
    /// Color that EndTween(true) restores when no enabled overwriter exists; Awake sets it to gray
    /// and nothing here changes it afterwards.
    /// </summary>
    private Color          originColor;
    /// <summary>
    /// Seconds elapsed in the current tween after its delay; SetCurrentTween resets it to 0.
    /// </summary>
    private float          dTimeAcc;

    private tk2dBaseSprite  sprite;
    private tk2dTextMesh    text;

    /// <summary>
    /// Remaining delay in seconds; while it is above zero, Update only counts down and leaves the
    /// color as it was.
    /// </summary>
    private float currentDelay;

    private ParticleColorModifier particleColor;


    /// <summary>
    /// A queued tween waits until the current one ends; with none running it starts at once. A
    /// non-queued tween replaces the current one at once and the queue is kept. Either way the
    /// component is re-enabled.
    /// </summary>
    public void Init(Color startColor, Color endColor, float duration, Type type = Type.Linear, float delay = 0, int priority = 0, bool queued = false)
    {
        ColorTweenData newTween = new ColorTweenData();        
        newTween.endColor   = endColor;   
        newTween.startColor = startColor;   
        newTween.duration   = duration;
        newTween.type       = type;
        newTween.delay      = delay;
        newTween.priority   = priority;

        // A tween counts as running only when the component is enabled and has a currentTween, so
        // a disabled component with an old currentTween is treated as idle.
        if(queued && enabled && currentTween != null)
        {
            if(QueuedTweens == null)
                QueuedTweens = new List<ColorTweenData>();
            QueuedTweens.Add(newTween);
        }    
        else
        {
            SetCurrentTween(newTween);
        }              
        // Re-enabling after either branch lets Update run again after an earlier EndTween disabled
        // the component.
        enabled = true;
    }

    protected void SetCurrentTween(ColorTweenData tween)
    {
        currentTween = tween;
        dTimeAcc     = 0;

        // A zero delay applies the start color at once; otherwise Update sets it when the delay
        // runs out, so the previous color stays visible during the delay.
        if(tween.delay == 0)
        {
            currentDelay = 0;
            SetColor(GetStartColor());
        } 
        else 
        {
            currentDelay = tween.delay;
        }
    }

    public void EndTween(bool resetColor = false)
    {
        // resetColor restores the object's base color: the overwriter's OriginColor when one is
        // enabled, else originColor.
        if(resetColor)
        {
            ColorTweenOverwriter colorTweenOverwriter = gameObject.GetComponent<ColorTweenOverwriter>();
            if(colorTweenOverwriter != null && colorTweenOverwriter.IsEnabled)
            {
                SetColor(colorTweenOverwriter.OriginColor);
            }
            else
            {
                SetColor(originColor);
            }
        }
        else
        {
            // Pulses end at their start color because a full pulse returns there; Linear and
            // Accelerate end at endColor. Both use the raw tween colors, not the
            // overwriter-rebased ones.
            if(currentTween.type == Type.PulseEndless || currentTween.type == Type.PulseOnce)
            {
                SetColor(currentTween.startColor);
            }
            else
            {
                SetColor(currentTween.endColor);
            }
        }

        // The next queued tween starts at once, so the component stays enabled while the queue has
        // items.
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
        sprite          = GetComponent<tk2dBaseSprite>();
        text            = gameObject.GetComponent<tk2dTextMesh>();

        ParticleSystem particleSystem = gameObject.GetComponent<ParticleSystem>();

        originColor = Color.gray;

        // A particle system gets a ParticleColorModifier, added if missing, which SetColor writes
        // into.
        if(particleSystem != null)
        {
            particleColor = GetComponent<ParticleColorModifier>();
            if(particleColor == null)
                particleColor = gameObject.AddComponent<ParticleColorModifier>();
        }

        // SetCurrentTween already sets the start color when the delay is zero; this extra call
        // also applies it when a delay is set, so the object shows the start color during the
        // delay.
        if(TweenData != null)
        {   
            SetCurrentTween(TweenData);
            SetColor(GetStartColor());
        }
    }

    void Start()
    {
    }

    void OnDisable()
    {
        EndTween(gameObject);
    }

    /// <summary>
    /// With an enabled overwriter, the brighter of the two tween colors is taken as an offset from
    /// gray and added onto OriginColor, and the other end becomes OriginColor itself. Example:
    /// start white, end gray, OriginColor (0.2,0.4,0.6,1) gives start (0.7,0.9,1.1,1) and, through
    /// GetEndColor, end (0.2,0.4,0.6,1).
    /// </summary>
    Color GetStartColor()
    {
        ColorTweenOverwriter colorTweenOverwriter = gameObject.GetComponent<ColorTweenOverwriter>();
        if(colorTweenOverwriter != null && colorTweenOverwriter.IsEnabled)
        {
            if(GetColorBrightness(currentTween.startColor) > GetColorBrightness(currentTween.endColor))
            {
                return currentTween.startColor - Color.gray + colorTweenOverwriter.OriginColor;
            }
            else
            {
                return colorTweenOverwriter.OriginColor;
            }
        }

        return currentTween.startColor;
    }

    /// <summary>
    /// Mirror of GetStartColor: when the end is at least as bright as the start, the end is
    /// endColor minus gray plus OriginColor and the start is OriginColor.
    /// </summary>
    Color GetEndColor()
    {
        ColorTweenOverwriter colorTweenOverwriter = gameObject.GetComponent<ColorTweenOverwriter>();
        if(colorTweenOverwriter != null && colorTweenOverwriter.IsEnabled)
        {
            if(GetColorBrightness(currentTween.startColor) > GetColorBrightness(currentTween.endColor))
            {
                return colorTweenOverwriter.OriginColor;
            }
            else
            {
                return currentTween.endColor - Color.gray + colorTweenOverwriter.OriginColor;
            }
        }

        return currentTween.endColor;
    }

    /// <summary>
    /// Unweighted mean of r, g and b; alpha is ignored.
    /// </summary>
    float GetColorBrightness(Color color)
    {
        return (color.r + color.g + color.b) / 3;
    }

    void Update()
    {     
        // During the delay the color is set only once, on the frame the countdown reaches zero;
        // the time that overshoots below zero is not added to dTimeAcc.
        if(currentDelay > 0)
        {
            currentDelay -= Time.deltaTime;
            if(currentDelay <= 0)
            {
                SetColor(GetStartColor());
            }
        }
        else
        {
            dTimeAcc += Time.deltaTime;

            switch(currentTween.type)
            {
            case Type.Linear:
                // Color.Lerp clamps t to 0..1, so the frame that passes duration draws the end
                // color before CheckEndTween ends the tween.
                SetColor(Color.Lerp(GetStartColor(), GetEndColor(), dTimeAcc / currentTween.duration));
                CheckEndTween();
                break;
            case Type.PulseOnce:
                // Example with duration 2: at dTimeAcc 0.5, percent is 0.25 and t is 0.5 toward
                // the end color; at 1.5, percent is 0.75 and t is 0.5 back toward the start.
                float percent = dTimeAcc / currentTween.duration;
                if(percent < 0.5f)
                {
                    SetColor(Color.Lerp(GetStartColor(), GetEndColor(), percent * 2));
                }
                else
                {
                    SetColor(Color.Lerp(GetEndColor(), GetStartColor(), (percent - 0.5f) * 2));
                }
                CheckEndTween();
                break;
            case Type.PulseEndless:
                // The cosine maps time to 0 at the start, 1 at half the duration and 0 again at
                // the full duration; there is no end check, so this runs until EndTween is called.
                float pulsePercent = 0.5f - 0.5f * Mathf.Cos(dTimeAcc / currentTween.duration * Mathf.PI * 2.0f);
                SetColor(Color.Lerp(GetStartColor(), GetEndColor(), pulsePercent));
                break;
            case Type.Accelerate:
                // Squared progress eases in: at half the duration the color is a quarter of the
                // way to the end.
                float acceleratedPercent = Mathf.Pow(dTimeAcc / currentTween.duration, 2);
                SetColor(Color.Lerp(GetStartColor(), GetEndColor(), acceleratedPercent));
                CheckEndTween();
                break;
            }
        }
    }

    void CheckEndTween()
    {
        if(dTimeAcc >= currentTween.duration)
        {
            EndTween();
        }
    }

    void SetColor(Color color)
    {
        if(sprite != null)
            sprite.color = color;
        if(text != null)
            text.color   = color;

        if(particleColor != null)
            particleColor.Color = new Color(Mathf.Clamp01(color.r * 2), Mathf.Clamp01(color.g * 2), Mathf.Clamp01(color.b * 2), color.a * color.a);    
    }
        

    /// <summary>
    /// Tweens only objects with a sprite, text mesh or particle system; other objects are skipped,
    /// but with recursive set their children are still visited.
    /// </summary>
    public static void StartTween(GameObject gameObject, Color startColor, Color endColor, float duration, Type type = Type.Linear, float delay = 0, bool recursive = false, int priority = 0, bool queued = false)
    {
        if(gameObject == null)
            return;

        tk2dBaseSprite sprite       = gameObject.GetComponent<tk2dBaseSprite>();
        tk2dTextMesh   text         = gameObject.GetComponent<tk2dTextMesh>();

        ParticleSystem particleSystem = gameObject.GetComponent<ParticleSystem>();

        // Children are handled before this object, and the priority check below returns only for
        // this object, so children are tweened even when this one is blocked.
        if(recursive)
        {
            foreach(Transform child in gameObject.transform)
            {
                StartTween(child.gameObject, startColor, endColor, duration, type, delay, true, priority, queued);
            }
        }

        if(sprite != null || text != null || particleSystem != null)
        {
            ColorTween colorTween = gameObject.GetComponent<ColorTween>();

            if(colorTween == null)
            {
                colorTween = gameObject.AddComponent<ColorTween>();
            }
            else if(colorTween.enabled && colorTween.currentTween.priority > priority)
            {
                return;
            }       
            
            colorTween.Init(startColor, endColor, duration, type, delay, priority, queued);
        }
    }

    public static void QueueTween(GameObject gameObject, Color startColor, Color endColor, float duration, Type type = Type.Linear, float delay = 0, bool recursive = false, int priority = 0)
    {
        StartTween(gameObject, startColor, endColor, duration, type, delay, recursive, priority, true);
    }

    /// <summary>
    /// Ends this object's tween when it is running and priority is at least the tween's own.
    /// Children are called with the default priority 0, so a child tween above 0 keeps running.
    /// </summary>
    public static void EndTween(GameObject gameObject, bool resetColor = false, bool recursive = false, int priority = 0)
    {
        ColorTween colorTween = gameObject.GetComponent<ColorTween>();
        if(colorTween != null && colorTween.enabled && priority >= colorTween.currentTween.priority)
        {
            colorTween.EndTween(resetColor);
        }

        if(recursive)
        {
            foreach(Transform child in gameObject.transform)
            {
                EndTween(child.gameObject, resetColor, true);
            }
        }
    }
}
