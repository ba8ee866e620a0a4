/*
 * On Start, tweens the element from the edge of the caster's sprite to the element's target, using
 * MoveDuration, MovementType and Delay. MoveCurve becomes the tween's JumpOffset. Caster and
 * TargetPosition must be set before Start runs.
 */
using UnityEngine;
public class AnimElementProjectile : MonoBehaviour
{
    public Vector3 CasterOffset;
    public Vector3 TargetOffset;
    public EOrientation CasterOrientation;
    public float MoveDuration;
    public float MoveCurve;
    public float Delay;
    public PositionTween.Type MovementType;

    void Start()
    {
        AnimElement animElement = GetComponent<AnimElement>();

        Vector2 casterDirection = GameDefines.OrientationToVector(CasterOrientation);
        Vector3 monsterExtents = animElement.Caster.Sprite.GetUntrimmedBounds().extents;
        casterDirection.x *= animElement.Caster.Direction;

        Vector3 targetPosition = animElement.TargetPosition + TargetOffset;
        // If the orientation vector is (1,0) and Direction is -1, x becomes -1, so extents of
        // (0.5,1) shift the source by (-0.5,0,0).
        Vector3 sourcePosition = animElement.Caster.transform.position + CasterOffset + new Vector3(monsterExtents.x * casterDirection.x, monsterExtents.y * casterDirection.y, 0);

        PositionTween tween = PositionTween.StartTween(gameObject, sourcePosition, targetPosition, MoveDuration, MovementType, Delay);
        tween.JumpOffset = MoveCurve;
    }
}
