/*
 * Plays a clip through the game's SFX player. With Interval 0 it plays once: in Start if Delay is
 * 0, otherwise when the timer reaches Delay. With Interval above 0 it repeats while the element's
 * time has not expired.
 */
using UnityEngine;

public class AnimElementSFX : MonoBehaviour
{
    public AudioClip SFX;
    public float Volume = 1f;
    public float Pitch = 1f;
    public float Delay;
    public float Interval;

    protected float timer;
    protected int counter;

    // Use this for initialization
    protected virtual void Start()
    {
        if (Delay == 0)
        {
            PlaySFX();
        }
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        timer += Time.deltaTime;

        if (Delay != 0 && counter == 0 && Interval == 0 && timer >= Delay)
        {
            PlaySFX();
        }

        // counter counts plays, so with Delay 0.2 and Interval 0.1 the plays fall at 0.2, 0.3, 0.4
        // and so on, at most one per frame.
        if (Interval > 0 && !GetComponent<AnimElement>().TimeExpired() && timer >= Delay + counter * Interval)
        {
            PlaySFX();
        }
    }

    protected virtual void PlaySFX()
    {
        GameController.Instance.SFX.PlaySFX(SFX, Volume, Pitch);
        counter++;
    }
}
