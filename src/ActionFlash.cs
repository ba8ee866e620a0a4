/*
 * Triggers one screen flash of the set colour and length at each entry of Timings, counted from
 * the modifier's first update.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionFlash : ActionModifier
{
    public Color Color = Color.gray;
    public List<float> Timings;
    public float Duration = 0.1f;
    protected float dTimeAcc;
    protected int flashCounter;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Only the current entry is checked and at most one flash fires per frame, so entries are
        // taken strictly in list order.
        if (flashCounter >= Timings.Count)
            return;

        dTimeAcc += Time.deltaTime;
        if (dTimeAcc > Timings[flashCounter])
        {
            OverlayController.Instance.StartFlash(Color, Duration);
            ++flashCounter;
        }
    }
}
