using UnityEngine;

/// <summary>
/// Camera blur that fades out over a given time (combat start); nothing is drawn, it only keeps the
/// strength.
/// </summary>
public class CameraBlurTween : MonoBehaviour
{
    public float MaxBlur = 1f;

    protected float duration;
    protected float elapsed;

    public float Blur { get; protected set; }

    public void StartBlur(float duration)
    {
        this.duration = duration;
        elapsed = 0f;
        Blur = MaxBlur;
    }

    private void Update()
    {
        if (Blur <= 0f)
        {
            return;
        }
        elapsed += Time.deltaTime;
        Blur = elapsed >= duration ? 0f : MaxBlur * (1f - elapsed / duration);
    }
}
