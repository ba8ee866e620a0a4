/*
 * Makes an object hop back and forth near where it starts. After a random JumpDelay, it performs
 * JumpCount.Random() jumps of JumpReach, each lasting JumpDuration with a gap of JumpMinDelay. It
 * turns around before leaving JumpRange around its start, then waits a new random delay and
 * repeats. A chain of Timer callbacks to StartJump drives everything.
 */
using UnityEngine;

public class JumpingMonster : MonoBehaviour {

    public IntRange JumpCount = new IntRange(1, 3);
    public FloatRange JumpRange = new FloatRange(-40, 40);
    public float JumpHeight = 16;
    public float JumpDuration = 0.5f;
    public float JumpReach;

    public float JumpMinDelay = 0.2f;

    public FloatRange JumpDelay = new FloatRange(1, 3);

    protected int RemainingJumps;
    protected Vector3 originPosition;
    protected int direction;
    protected tk2dSprite sprite;

    private void Start() {
        Timer.StartTimer(gameObject, JumpDelay.Random(), StartJump);
        RemainingJumps = JumpCount.Random();
        originPosition = transform.localPosition;
        // The starting direction is random, and the sprite flips when facing left.
        direction = (UnityEngine.Random.Range(0, 1.0f) > 0.5f ? 1 : -1);
        sprite = GetComponent<tk2dSprite>();
        if (direction < 0) {
            sprite.FlipX = true;
        }
    }

    private void StartJump() {
        // The count is decremented first. Starting at N, calls run at N-1 down to 0, giving
        // exactly N jumps. At -1, the object rests and rerolls the count.
        RemainingJumps--;
        if (RemainingJumps >= 0) {
            Timer.StartTimer(gameObject, JumpDuration + JumpMinDelay, StartJump);
            float posDiff = transform.localPosition.x - originPosition.x;
            // The limit is the range end on the side being faced. With JumpRange -40..40 and
            // JumpReach 16 at x +32 facing right, |32+16| = 48 > 40, so it turns and lands at +16.
            float maxDistance = Mathf.Abs(direction > 0 ? JumpRange.Max : JumpRange.Min);

            if (Mathf.Abs(posDiff + JumpReach * direction) > maxDistance) {
                direction *= -1;
                sprite.FlipX = !sprite.FlipX;
            }
            PositionTween pt = PositionTween.StartTween(gameObject, transform.localPosition, transform.localPosition + Vector3.right * direction * JumpReach, JumpDuration, PositionTween.Type.Linear);
            // JumpOffset gives the straight tween its vertical arc.
            pt.JumpOffset = JumpHeight;
        }
        else {
            Timer.StartTimer(gameObject, JumpDelay.Random(), StartJump);
            RemainingJumps = JumpCount.Random();
        }
    }

    private void Update () {

    }
}
