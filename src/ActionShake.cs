/*
 * Shakes the camera once at start when ShakeTimings is empty, or once per timing otherwise, with
 * at most one shake per frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionShake : ActionModifier
{
    public float ShakeDuration = 0.2f;
    public float ShakeStrength = 5f;
    public List<float> ShakeTimings;
    protected int shakeCount;
    protected float timer;

    private void Start()
    {
        if (ShakeTimings == null || ShakeTimings.Count == 0)
            GameController.Instance.Camera.StartShake(ShakeStrength, ShakeDuration);
    }

    private void Update()
    {
        if (shakeCount < ShakeTimings.Count)
        {
            // The timer runs only while shakes remain, measured from the modifier's first update.
            timer += Time.deltaTime;
            if (timer >= ShakeTimings[shakeCount])
            {
                GameController.Instance.Camera.StartShake(ShakeStrength, ShakeDuration);
                ++shakeCount;
            }
        }
    }
}
