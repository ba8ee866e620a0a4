using System;
using UnityEngine;

/// <summary>
/// Displays the Level-up text animation
/// </summary>
public class LevelUpAnim : MonoBehaviour
{
    public float Delay;
    public Color Color = Color.gray;

    void Start()
    {
        float duration = 0.2f;

        // Destroys the text once the delayed 1.5 second animation has played out.
        Timer.StartTimer(gameObject, Delay + 1.5f, OnAnimationFinished);
        // Starts fully transparent so nothing shows during Delay.
        gameObject.GetComponent<tk2dTextMesh>().color = GameDefines.GrayZeroA;

        Vector3 resetPosition = transform.localPosition + new Vector3(0, 0, -1);

        //Show text animation, with a slight up and then down movement, a brightness increase and a color change
        PositionTween.StartTween(gameObject, resetPosition + new Vector3(0, -10, 0), resetPosition, 0.4f, PositionTween.Type.Linear, Delay);
        ColorTween.StartTween(gameObject, GameDefines.WhiteZeroA, GameDefines.White, duration, ColorTween.Type.Linear, Delay);
        ColorTween.QueueTween(gameObject, GameDefines.White, Color, duration, ColorTween.Type.Linear, 0F);
        // Queued tweens run after the previous one plus their own delay, so the text waits 0.9
        // seconds before rising and fading out.
        PositionTween.QueueTween(gameObject, resetPosition, resetPosition + new Vector3(0,10,0), 0.2f, PositionTween.Type.Linear, 0.9f);
        ColorTween.QueueTween(gameObject, Color, new Color(Color.r, Color.g, Color.b, 0f), duration, ColorTween.Type.Linear, 0.9f);
    }

    void OnAnimationFinished()
    {
        Destroy(gameObject);
    }
}
