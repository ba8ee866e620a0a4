/*
 * Moves a head and a tail particle system so they follow the sprite's animation. Each frame it
 * reads the current clip and frame and picks a pixel offset. That offset is added to the positions
 * recorded in Awake, so the offsets never pile up over frames.
 */
using UnityEngine;

public class HawkParticleOffset : MonoBehaviour {

    public ParticleSystem HeadParticle;
    public ParticleSystem TailParticle;

    protected Vector3 originHeadPos;
    protected Vector3 originTailPos;

    protected tk2dSpriteAnimator Animator;

    private void Awake()
    {
        originHeadPos = HeadParticle.transform.localPosition;
        originTailPos = TailParticle.transform.localPosition;
    }

    private void Start()
    {
        // Fetched in Start, before the first Update reads it.
        Animator = GetComponent<tk2dSpriteAnimator>();
    }

    private void Update()
    {
        Vector3 newHeadPos = Vector3.zero;
        Vector3 newTailPos = Vector3.zero;

        // In the idle clip, frames 1 to 6 raise both particles by 1, 2, 3, 4, 4 and 2 units. Frame
        // 0 and any other frame keep the zero offset.
        if (Animator.CurrentClip.name == "idle")
        {
            switch (Animator.CurrentFrame)
            {
                case 1:
                    newTailPos = new Vector3(0, 1);
                    newHeadPos = new Vector3(0, 1);
                    break;
                case 2:
                    newTailPos = new Vector3(0, 2);
                    newHeadPos = new Vector3(0, 2);
                    break;
                case 3:
                    newTailPos = new Vector3(0, 3);
                    newHeadPos = new Vector3(0, 3);
                    break;
                case 4:
                    newTailPos = new Vector3(0, 4);
                    newHeadPos = new Vector3(0, 4);
                    break;
                case 5:
                    newTailPos = new Vector3(0, 4);
                    newHeadPos = new Vector3(0, 4);
                    break;
                case 6:
                    newTailPos = new Vector3(0, 2);
                    newHeadPos = new Vector3(0, 2);
                    break;
            }
        }
        else if (Animator.CurrentClip.name == "hit")
        {
            newTailPos = new Vector3(-1, -1);
            newHeadPos = new Vector3(-2, 0);
        }

        TailParticle.transform.localPosition = originTailPos + newTailPos;
        HeadParticle.transform.localPosition = originHeadPos + newHeadPos;
    }
}
