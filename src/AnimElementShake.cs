/*
 * Starts one camera shake with ShakeStrength and ShakeDuration. It fires in Start when Delay is 0,
 * and otherwise in the first Update whose accumulated time reaches Delay. triggeredShake limits it
 * to one shake and stops the timer afterwards.
 */
using UnityEngine;

public class AnimElementShake : MonoBehaviour
{
    public float Delay;
    public float ShakeDuration = 0.2f;
    public float ShakeStrength = 5f;
    private bool triggeredShake;
    protected float timer;

    // Use this for initialization
    void Start()
    {
        if (Delay == 0)
        {
            GameController.Instance.Camera.StartShake(ShakeStrength, ShakeDuration);
            triggeredShake = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!triggeredShake)
        {
            timer += Time.deltaTime;

            if (timer >= Delay)
            {
                GameController.Instance.Camera.StartShake(ShakeStrength, ShakeDuration);
                triggeredShake = true;
            }
        }
    }
}
