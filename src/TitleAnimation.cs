/*
 * Plays an intro for each title sprite. Each sprite stretches out and back while fading from
 * transparent white to a dim color, then to a brighter one, then pulses endlessly. Later layers
 * stretch more and use half alpha.
 */
using System.Collections.Generic;
using UnityEngine;

public class TitleAnimation : MonoBehaviour
{
    public List<tk2dSprite> TitleInstances;

    private void Start()
    {
        for (int i = 0; i < TitleInstances.Count; i++)
        {
            // The stretch grows with the layer index: i = 2 gives (1.1, 1.4), while the first
            // layer keeps its scale at 1.
            Vector2 bounceScale = new Vector2(1f + i * 0.05f, 1f + i * 0.2f);
            ScaleTween.StartTween(TitleInstances[i].gameObject, Vector2.one, bounceScale, 1f, ScaleTween.Type.Decelerated, 0f);
            // Queued tweens run after the current one, so the scale returns to 1 after the first
            // second.
            ScaleTween.QueueTween(TitleInstances[i].gameObject, bounceScale, Vector2.one, 1f, ScaleTween.Type.Accelerated, 0f);

            float alphaFactor = i == 0 ? 1.0f : 0.5f;
            Color lowColor = new Color(0.85f, 0.85f, 0.85f, 0.5f * alphaFactor);

            // Color steps run in order: fade in over 1 second, brighten over 1 second, then pulse
            // every 2 seconds.
            ColorTween.StartTween(TitleInstances[i].gameObject, GameDefines.WhiteZeroA, lowColor, 1f, ColorTween.Type.Linear, 0f);
            Color highColor = i == 0 ? new Color(0.56f, 0.56f, 0.56f, 1f * alphaFactor) : new Color(0.75f, 0.75f, 0.75f, 1f * alphaFactor);
            ColorTween.QueueTween(TitleInstances[i].gameObject, lowColor, highColor, 1f, ColorTween.Type.Linear, 0f);

            // The pulse colors are fully opaque for all layers, replacing the half alpha that
            // later layers had until then.
            ColorTween.QueueTween(TitleInstances[i].gameObject, new Color(0.56f, 0.56f, 0.56f, 1f), new Color(0.46f, 0.46f, 0.46f, 1f), 
                                    2f, ColorTween.Type.PulseEndless, 0f);
            
        }      
    }

    private void Update()
    {
        
    }
}
