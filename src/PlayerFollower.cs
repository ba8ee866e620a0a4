/// <summary>
/// Makes an object trail the player by replaying the player's recorded positions, facing and
/// animation about Delay seconds late. Each RecordFrame adds a frame and, unless a forced position
/// is set, walks back summing frame times to find the frame Delay seconds old. It then snaps there
/// and drops older frames. ForcePosition pins the follower to a spot, on the ground when ground is
/// found, and ClearForcedPosition fades it out and resumes trailing after 0.2 s.
/// </summary>
public class PlayerFollower : UnityEngine.MonoBehaviour
{
    public tk2dBaseSprite Sprite;
    public tk2dSpriteAnimator Animator;
    public System.Collections.Generic.List<UnityEngine.ParticleSystem> ParticleEffects;
    public float Delay = 1.5f;
    protected struct FollowerData
    {
        public UnityEngine.Vector3 Position;
        public int Direction;
        public string Animation;
        /// <summary>
        /// The frame time at recording, summed backwards to measure how old a frame is.
        /// </summary>
        public float DTime;
        public RopeBridge RopeBridge;
    }
    protected bool forcePosition;
    protected System.Collections.Generic.List<PlayerFollower.FollowerData> recordedFrames = new System.Collections.Generic.List<PlayerFollower.FollowerData>();
    protected bool isVisible = true;

    public PlayerFollower()
    {
    }

    public void RecordFrame(UnityEngine.Vector3 position, int direction, string animation)
    {
        FollowerData frame;
        frame.Position = position;
        frame.Direction = direction;
        frame.Animation = animation;
        frame.DTime = UnityEngine.Time.deltaTime;
        frame.RopeBridge = null;
        recordedFrames.Add(frame);
        if (forcePosition)
        {
            return;
        }
        // With 1/30 s frames and Delay 1.5, the walk stops about 45 frames back from the newest.
        float elapsed = 0f;
        int index = recordedFrames.Count - 1;
        for (; index >= 0; index--)
        {
            elapsed += recordedFrames[index].DTime;
            if (elapsed >= Delay)
            {
                break;
            }
        }
        // If the history spans less than Delay, nothing moves and no frame is removed.
        if (elapsed >= Delay)
        {
            SetVisible(true, false);
            FollowerData target = recordedFrames[index];
            // Raised by half the untrimmed sprite height and pushed 0.05 in z.
            transform.position = target.Position + new UnityEngine.Vector3(0f, Sprite.GetUntrimmedBounds().size.y / 2f, 0.05f);
            if (target.RopeBridge != null)
            {
                target.RopeBridge.FollowerContact();
                // On a bridge, the follower notifies the bridge and sits 7 units above its y.
                gameObject.transform.position = Utils.VectorChangeY(gameObject.transform.position, target.RopeBridge.transform.position.y + 7f);
            }
            // Direction is used as x scale, so -1 mirrors the follower.
            transform.localScale = new UnityEngine.Vector3(target.Direction, 1f, 1f);
            if (Animator.CurrentClip.name != target.Animation)
            {
                Animator.Play(target.Animation);
            }
            // The target frame ends at index 0 and is counted again on the next call, so the sum
            // always starts from the shown frame.
            recordedFrames.RemoveRange(0, index);
        }
    }

    public void Pause()
    {
        Animator.Pause();
        foreach (UnityEngine.ParticleSystem particle in ParticleEffects)
        {
            particle.Pause();
        }
    }

    public void Unpause()
    {
        Animator.Resume();
        // A hidden follower keeps its particles stopped.
        if (isVisible)
        {
            foreach (UnityEngine.ParticleSystem particle in ParticleEffects)
            {
                particle.Play();
            }
        }
    }

    public void RecordConnectedBridge(RopeBridge bridge)
    {
        // Tags the newest frame, so it must follow a RecordFrame and throws on an empty list. The
        // struct is copied out, changed and written back, because the list indexer returns a copy.
        FollowerData frame = recordedFrames[recordedFrames.Count - 1];
        frame.RopeBridge = bridge;
        recordedFrames[recordedFrames.Count - 1] = frame;
    }

    public void ForcePosition(UnityEngine.Vector3 forcedPosition, int forceDirection)
    {
        transform.localScale = new UnityEngine.Vector3(forceDirection, 1f, 1f);
        forcePosition = true;
        // Hiding first makes the show call take effect, since SetVisible ignores no-change calls.
        // This forces a fresh fade-in and restarts the particles.
        SetVisible(false, false);
        SetVisible(true, false);
        Animator.Play("idle");
        // Looks for ground up to 32 units from the forced spot.
        UnityEngine.RaycastHit2D groundHit = Utils.CheckForGround(forcedPosition, 32f);
        if (groundHit)
        {
            transform.position = new UnityEngine.Vector3(groundHit.point.x, groundHit.point.y + Sprite.GetUntrimmedBounds().size.y / 2f, forcedPosition.z + 0.05f);
        }
        else
        {
            transform.position = forcedPosition;
        }
    }

    public void ClearForcedPosition()
    {
        // Fades out over 0.2 s, then trailing resumes when the timer fires. The next RecordFrame
        // that finds a Delay-old frame shows the follower again.
        SetVisible(false, true);
        Timer.StartTimer(gameObject, 0.2f, UnsetForcedPosition);
    }

    public void Clear()
    {
        recordedFrames.Clear();
        SetVisible(false, false);
    }

    private void UnsetForcedPosition()
    {
        forcePosition = false;
    }

    public void LeaveMap()
    {
        recordedFrames.Clear();
        SetVisible(false, false);
    }

    public void StartCombat()
    {
        recordedFrames.Clear();
        // Unlike Clear, this also drops a forced position at once.
        forcePosition = false;
        SetVisible(false, false);
    }

    public void SetVisible(bool isVisible, bool fadeout = false)
    {
        // Returning early on an unchanged state stops repeated calls from restarting tweens or
        // particles.
        if (this.isVisible == isVisible)
        {
            return;
        }
        this.isVisible = isVisible;
        if (isVisible)
        {
            // A 0.2 s fade from transparent to gray.
            ColorTween.StartTween(gameObject, GameDefines.GrayZeroA, GameDefines.Gray, 0.2f, ColorTween.Type.Linear, 0f, true, 0, false);
            foreach (UnityEngine.ParticleSystem particle in ParticleEffects)
            {
                particle.Play();
            }
        }
        else
        {
            if (fadeout)
            {
                // With fadeout the particles stop emitting but existing ones are left to die out.
                // Without it, the tween is ended, the sprite goes transparent at once and the
                // particles are cleared.
                ColorTween.StartTween(gameObject, GameDefines.Gray, GameDefines.GrayZeroA, 0.2f, ColorTween.Type.Linear, 0f, true, 0, false);
            }
            else
            {
                ColorTween.EndTween(gameObject, false, false, 0);
                Sprite.color = GameDefines.GrayZeroA;
            }
            foreach (UnityEngine.ParticleSystem particle in ParticleEffects)
            {
                particle.Stop();
                if (!fadeout)
                {
                    particle.Clear();
                }
            }
        }
    }

    private void Start()
    {
        // The follower survives scene loads. isVisible starts true, so this hide call really runs.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        SetVisible(false, false);
    }

    private void Update()
    {
    }
}
