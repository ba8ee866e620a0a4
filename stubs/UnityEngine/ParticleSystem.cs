// Stand-in for the engine's ParticleSystem (UnityEngine): play state and duration timing, plus a particle array scripts may edit; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : MonoBehaviour
    {
        public struct Particle
        {
            public Vector3 position;
            public float remainingLifetime;
            public float startLifetime;
        }

        // Like the engine's module: a handle whose setters change the system itself.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }
        }

        public bool playOnAwake = true;
        [SerializeField] private float duration = 5f;
        [SerializeField] private bool looping = true;

        private bool playing;
        private bool paused;
        private float playTime;
        private readonly List<Particle> alive = new List<Particle>();

        public MainModule main { get { return new MainModule(this); } }
        public int particleCount { get { return alive.Count; } }

        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.PlaySelf();
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.playing = false;
                ps.paused = false;
                ps.playTime = 0f;
            }
        }

        public void Pause()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.paused = true;
            }
        }

        public void Clear()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.alive.Clear();
            }
        }

        // Alive while playing, paused or holding particles, counting the child systems.
        public bool IsAlive()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                if (ps.playing || ps.paused || ps.alive.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Mathf.Min(particles.Length, alive.Count);
            alive.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            alive.Clear();
            for (int i = 0; i < size; i++)
            {
                alive.Add(particles[i]);
            }
        }

        // Starts from time 0 (Stop and the end of the duration reset it), or resumes after Pause.
        private void PlaySelf()
        {
            playing = true;
            paused = false;
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                PlaySelf();
            }
        }

        private void OnDisable()
        {
            playing = false;
            paused = false;
            playTime = 0f;
            alive.Clear();
        }

        /// <summary>
        /// Unlike the engine, this update never emits particles: it only ages and removes the ones
        /// already in the list and moves the duration clock. Particles therefore exist only after
        /// SetParticles, and a system that plays with none set reports zero particles.
        /// </summary>
        private void Update()
        {
            if (paused)
            {
                return;
            }
            float dt = Time.deltaTime;
            for (int i = alive.Count - 1; i >= 0; i--)
            {
                Particle p = alive[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f)
                {
                    alive.RemoveAt(i);
                }
                else
                {
                    alive[i] = p;
                }
            }
            if (playing)
            {
                playTime += dt;
                if (playTime >= duration)
                {
                    if (looping)
                    {
                        playTime -= duration;
                    }
                    else
                    {
                        playing = false;
                        playTime = 0f;
                    }
                }
            }
        }
    }
}
