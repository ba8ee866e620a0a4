using UnityEngine;

/// <summary>
/// Marks the moment an actor starts its action: a copy of its sprite grows and fades out behind it.
/// </summary>
public class ActionStartEffect : MonoBehaviour
{
    private const float Duration = 0.3f;
    private const float EndScale = 1.5f;

    public void StartAction()
    {
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (sprite == null)
        {
            return;
        }

        GameObject echo = new GameObject(name + " ActionStartEffect");
        tk2dSprite echoSprite = echo.AddComponent<tk2dSprite>();
        echoSprite.SetSprite(sprite.Collection, sprite.spriteId);
        echoSprite.FlipX = sprite.FlipX;
        echo.transform.position = transform.position + new Vector3(0f, 0f, 0.1f);

        Vector2 scale = transform.localScale;
        ScaleTween.StartTween(echo, scale, scale * EndScale, Duration, ScaleTween.Type.Decelerated, 0f);
        ColorTween.StartTween(echo, GameDefines.GrayAlpha(0.6f), GameDefines.GrayZeroA, Duration, ColorTween.Type.Linear, 0f, false, 0, false);
        echo.AddComponent<AutoDestroyer>().DestroyTimer = Duration;
    }
}
