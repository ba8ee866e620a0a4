using UnityEngine;

/// <summary>
/// Scales game time down by TimeScale for Duration after Delay, then takes its factor out again.
/// </summary>
public class ActionSlowDown : ActionModifier
{
    public float Delay;
    public float Duration = 0.25f;
    public float TimeScale = 0.1f;
    protected float scaleBeforeSlowdown;
    protected bool isSlowedDown;

    protected float dTimeAcc;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        dTimeAcc += Time.deltaTime;
        if (!isSlowedDown)
        {
            if (dTimeAcc >= Delay)
                SlowDown();
        }
        else
        {
            // Timing uses scaled delta time, so multiplying by TimeScale makes Duration last that
            // long in real time.
            if (dTimeAcc >= Delay + Duration*TimeScale)
                FastenUp();
        }
    }

    private void SlowDown()
    {
        scaleBeforeSlowdown = Time.timeScale;
        // Relative to the current scale, so it combines with any slowdown already running.
        Time.timeScale = TimeScale * scaleBeforeSlowdown;
        isSlowedDown = true;
    }

    private void FastenUp()
    {
        // Divides its own factor back out, so overlapping slowdowns may end in any order; then
        // disables itself so it does not run again.
        Time.timeScale /= TimeScale;
        enabled = false;
    }
}
