// Stand-in for the 2D toolkit's sprite animation (library, clips, animator): plays clips on game time, draws nothing.
using System;
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode
    {
        Loop,
        LoopSection,
        Once,
        PingPong,
        RandomLoop,
        Single
    }

    public string name;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;
}

[Serializable]
public class tk2dSpriteAnimationFrame
{
    public int spriteId;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;
    // Clip of the library that Play() and PlayFromFrame(int) start when none was played yet.
    public int defaultClipId;
    // Set in the scene or prefab: the default clip starts when the animator starts.
    public bool playAutomatically;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    private void Start()
    {
        if (playAutomatically && currentClip == null)
        {
            Play();
        }
    }

    private tk2dSpriteAnimationClip currentClip;
    private int currentFrame;
    private float clipTime; // in frames
    private bool playing;
    private bool paused;

    public tk2dSpriteAnimationClip CurrentClip
    {
        get { return currentClip; }
    }

    public int CurrentFrame
    {
        get { return currentFrame; }
    }

    public float ClipTimeSeconds
    {
        get { return currentClip != null && currentClip.fps > 0f ? clipTime / currentClip.fps : 0f; }
    }

    // True from Play until Stop or the end of a Once clip; pausing does not change it.
    public bool Playing
    {
        get { return playing; }
    }

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        if (Library == null || Library.clips == null)
        {
            return null;
        }
        foreach (tk2dSpriteAnimationClip clip in Library.clips)
        {
            if (clip != null && clip.name == name)
            {
                return clip;
            }
        }
        return null;
    }

    public bool IsPlaying(string name)
    {
        return playing && currentClip != null && currentClip.name == name;
    }

    public void Play()
    {
        Play(currentClip ?? DefaultClip());
    }

    public void Play(string name)
    {
        Play(GetClipByName(name));
    }

    // Playing the clip that is already playing goes on where it is.
    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null || (playing && clip == currentClip))
        {
            return;
        }
        Begin(clip, 0f);
    }

    public void PlayFrom(string name, float clipStartTime)
    {
        tk2dSpriteAnimationClip clip = GetClipByName(name);
        if (clip != null)
        {
            Begin(clip, clipStartTime * clip.fps);
        }
    }

    public void PlayFromFrame(int frame)
    {
        PlayFromFrame(currentClip ?? DefaultClip(), frame);
    }

    public void PlayFromFrame(string name, int frame)
    {
        PlayFromFrame(GetClipByName(name), frame);
    }

    public void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame)
    {
        if (clip != null)
        {
            Begin(clip, frame);
        }
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public void Stop()
    {
        playing = false;
        paused = false;
    }

    private tk2dSpriteAnimationClip DefaultClip()
    {
        if (Library == null || Library.clips == null || defaultClipId < 0 || defaultClipId >= Library.clips.Length)
        {
            return null;
        }
        return Library.clips[defaultClipId];
    }

    private void Begin(tk2dSpriteAnimationClip clip, float startTime)
    {
        currentClip = clip;
        clipTime = startTime;
        playing = true;
        paused = false;
        currentFrame = 0;
        if (FrameCount() > 0)
        {
            SetFrameFromTime(false);
        }
    }

    private int FrameCount()
    {
        return currentClip.frames == null ? 0 : currentClip.frames.Length;
    }

    private bool IsOnce()
    {
        return currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once
            || currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single;
    }

    // Returns true when a Once clip has run past its last frame.
    private bool SetFrameFromTime(bool allowFinish)
    {
        int count = currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single ? 1 : FrameCount();
        int index = (int)System.Math.Floor(clipTime);
        if (IsOnce())
        {
            currentFrame = Mathf.Clamp(index, 0, count - 1);
            return allowFinish && index >= count;
        }
        if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.PingPong && count > 1)
        {
            int period = 2 * count - 2;
            int i = index % period;
            currentFrame = i < count ? i : period - i;
            return false;
        }
        // LoopSection and RandomLoop fall through to a plain loop over all frames here, unlike the
        // toolkit, which loops from the clip's loop start or picks frames at random.
        currentFrame = index % count;
        return false;
    }

    private void Update()
    {
        if (!playing || paused || currentClip == null)
        {
            return;
        }
        bool finished;
        if (FrameCount() == 0 || currentClip.fps <= 0f)
        {
            finished = true;
        }
        else
        {
            // Only currentFrame moves; unlike the toolkit's animator, which sets each frame's
            // sprite on the attached sprite, no sprite is ever changed.
            clipTime += Time.deltaTime * currentClip.fps;
            finished = SetFrameFromTime(true);
        }
        if (finished)
        {
            playing = false;
            if (AnimationCompleted != null)
            {
                AnimationCompleted(this, currentClip);
            }
        }
    }
}
