// Stand-in for the engine's AudioClip and AudioSource (UnityEngine): plays nothing, records what would play in AudioSource.Log.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int frequency { get; private set; }

        public AudioClip(string name, int frequency = 44100)
        {
            this.name = name;
            this.frequency = frequency;
        }
    }

    public class AudioSource : MonoBehaviour
    {
        // "play <clip>", "oneshot <clip>", "stop <clip>", "pause <clip>", "unpause <clip>", "snapshot <name>"; cleared on EngineLoop.ResetAll.
        public static List<string> Log = new List<string>();

        static AudioSource()
        {
            EngineLoop.ResetAll += () => Log.Clear();
        }

        public AudioClip clip;
        public float pitch = 1f;

        private bool playing;
        private bool paused;
        private float samples;

        public bool isPlaying { get { return playing && !paused; } }

        public int timeSamples
        {
            get { return (int)samples; }
            set { samples = value; }
        }

        public void Play()
        {
            if (playing)
            {
                samples = 0f;
            }
            playing = true;
            paused = false;
            Log.Add("play " + NameOf(clip));
        }

        /// <summary>
        /// volumeScale is ignored; Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Log.Add("oneshot " + NameOf(clip));
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            samples = 0f;
            Log.Add("stop " + NameOf(clip));
        }

        public void Pause()
        {
            paused = true;
            Log.Add("pause " + NameOf(clip));
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                Log.Add("unpause " + NameOf(clip));
            }
        }

        private void Update()
        {
            if (!isPlaying || clip == null)
            {
                return;
            }
            // Samples keep counting past the clip's end; Unity stops a source that is not looping
            // when its clip ends.
            samples += Time.unscaledDeltaTime * clip.frequency * pitch;
        }

        internal static string NameOf(Object o)
        {
            return o != null ? o.name : "none";
        }
    }
}
