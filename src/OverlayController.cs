/*
 * Color overlay reached through UIController. It fades alpha from 0 up to a color, from that color
 * down to 0, or pulses once, each time activating itself first.
 */
using UnityEngine;

public class OverlayController : MonoBehaviour
{
    public static OverlayController Instance
    {
        get
        {
            return UIController.Instance.Overlay;
        }
    }
	
	void Update () 
	{
	
	}
	
	public void StartFadeOut(Color color, float duration)
	{
		gameObject.SetActive(true);
		ColorTween.StartTween(gameObject, new Color(color.r, color.g, color.b, 0.0f), color, duration, ColorTween.Type.Linear, 0.0f);
	}

    public void StartFadeIn(Color color, float duration)
    {
		
		gameObject.SetActive(true);
		// Unlike the other two methods, this fade passes 0.1 instead of 0 as the last tween
		// argument.
		ColorTween.StartTween(gameObject, color, new Color(color.r, color.g, color.b, 0.0f), duration, ColorTween.Type.Linear, 0.1f);
	}
	
	public void StartFlash(Color color, float duration)
	{
		gameObject.SetActive(true);
		ColorTween.StartTween(gameObject, new Color(color.r, color.g, color.b, 0.0f), color, duration, ColorTween.Type.PulseOnce, 0.0f);
	}
}
