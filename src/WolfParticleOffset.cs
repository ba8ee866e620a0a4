/*
 * Each frame, this nudges two particle emitters to follow the sprite's pose. It adds a small
 * offset, chosen by the current animation clip name and frame, to positions captured in Awake. Any
 * clip or frame that is not listed gets a zero offset, which returns the emitter to its start
 * position.
 */
using UnityEngine;

public class WolfParticleOffset : MonoBehaviour
{
    public ParticleSystem BackParticle;
    public ParticleSystem TailParticle;
    public tk2dSpriteAnimator Animator;

    protected Vector3 originBackPos;
    protected Vector3 originTailPos;

	private void Awake()
	{
        // These base positions are captured once, and offsets are applied to them each frame
        // rather than accumulated, so the emitters never drift.
        originBackPos = BackParticle.transform.localPosition;
        originTailPos = TailParticle.transform.localPosition;
	}

    private void Update()
    {
        Vector3 backParticleOffset = Vector3.zero;
        Vector3 tailParticleOffset = Vector3.zero;

        // With no clip playing, both emitters stay wherever they were last placed.
        if (Animator.CurrentClip != null)
        {
            if (Animator.CurrentClip.name == "walk")
            {
                // Walk frame 3 is not listed, so both emitters return to their base position on
                // it.
                switch (Animator.CurrentFrame)
                {
                    case 0:
                        tailParticleOffset = new Vector3(-1, 0, 0);
                        break;
                    case 1:
                        tailParticleOffset = new Vector3(-1, 1, 0);
                        backParticleOffset = new Vector3(0, 1, 0);
                        break;
                    case 2:
                        tailParticleOffset = new Vector3(-1, 0, 0);
                        break;
                    case 4:
                        tailParticleOffset = new Vector3(1, 0, 0);
                        backParticleOffset = new Vector3(-1, 0, 0);
                        break;
                    case 5:
                        tailParticleOffset = new Vector3(1, 0, 0);
                        backParticleOffset = new Vector3(-1, 0, 0);
                        break;
                }
            }
            else if (Animator.CurrentClip.name == "jump")
            {
                switch (Animator.CurrentFrame)
                {
                    case 0:
                        tailParticleOffset = new Vector3(-1, 0, 0);
                        break;
                    case 1:
                        tailParticleOffset = new Vector3(0, -2, 0);
                        backParticleOffset = new Vector3(0, 2, 0);
                        break;
                }
            }
            else if (Animator.CurrentClip.name == "startFalling")
            {
                switch (Animator.CurrentFrame)
                {
                    case 0:
                        tailParticleOffset = new Vector3(-1, 1, 0);
                        backParticleOffset = new Vector3(0, 1, 0);
                        break;
                    case 1:
                        tailParticleOffset = new Vector3(-1, 0, 0);
                        break;
                    case 2:
                        tailParticleOffset = new Vector3(0, 2, 0);
                        break;
                    case 3:
                        tailParticleOffset = new Vector3(0, 4, 0);
                        break;
                }
            }
            else if (Animator.CurrentClip.name == "falling")
            {
                // The tail is raised 4 units on every falling frame, while the back emitter stays
                // at its base.
                tailParticleOffset = new Vector3(0, 4, 0);
            }
            else if (Animator.CurrentClip.name == "landing")
            {
                switch (Animator.CurrentFrame)
                {
                    case 0:
                        tailParticleOffset = new Vector3(1, 0, 0);
                        backParticleOffset = new Vector3(-1, 0, 0);
                        break;
                    case 1:
                    // Frames 1 and 2 share the same offsets through the empty case above.
                    case 2:

                        tailParticleOffset = new Vector3(1, 0, 0);
                        backParticleOffset = new Vector3(0, -2, 0);
                        break;
                }
            }
            else if (Animator.CurrentClip.name == "hit")
            {
                // The hit offsets match landing frames 1 and 2 and apply to every frame of the
                // clip.
                tailParticleOffset = new Vector3(1, 0, 0);
                backParticleOffset = new Vector3(0, -2, 0);
            }


            // These are local positions, so offsets are measured in the parent's space.
            TailParticle.transform.localPosition = originTailPos + tailParticleOffset;
            BackParticle.transform.localPosition = originBackPos + backParticleOffset;
        }
    }
}
