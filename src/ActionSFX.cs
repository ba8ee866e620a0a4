/*
 * Plays a sound once at start when there are no timings; otherwise it plays at each entry of
 * SfxTimings, with pitch rising by PitchIncrease per play.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionSFX : ActionModifier
{
    public AudioClip SFX;
    public float Volume = 1f;
    public float Pitch = 1f;
    public float PitchIncrease;
    public List<float> SfxTimings;
    protected int currentSFX;
    protected float timer;

    // Use this for initialization
    void Start()
    {
        if (SfxTimings == null || SfxTimings.Count == 0)
            GameController.Instance.SFX.PlaySFX(SFX, Volume, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        if (currentSFX < SfxTimings.Count && SFX != null)
        {
            timer += Time.deltaTime;
            if (timer > SfxTimings[currentSFX])
            {
                // With Pitch 1 and PitchIncrease 0.1, the third play uses pitch 1.2.
                GameController.Instance.SFX.PlaySFX(SFX, Volume, Pitch + currentSFX * PitchIncrease);

                currentSFX++;
            }
        }
    }
}
