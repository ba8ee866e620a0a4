/*
 * Plays sound effects through a shared audio source. A clip replayed within 0.05 s is skipped, and
 * any pitch other than 1 is routed to its own added source.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXController : MonoBehaviour
{
    public static SFXController Instance
    {
        get
        {
            return GameController.Instance.SFX;
        }
    }

    public AudioClip SFXMenuNavigate;
    public AudioClip SFXMenuConfirm;
    public AudioClip SFXMenuCancel;
    public AudioClip SFXMonsterTurn;
    public AudioClip SFXMonsterHit;
    public AudioClip SFXMonsterHitCritical;
    public AudioClip SFXMonsterDying;
    public AudioClip SFXBuffApply;
    public AudioClip SFXDebuffApply;
    public AudioClip SFXHealApply;
    public AudioClip SFXLanding;
    public AudioClip SFXRecoverMana;
    public AudioClip SFXEggBreaks;
    public AudioClip SFXBuySell;

    [SerializeField]
    private AudioSource source;

    /// <summary>
    /// Last play time for each clip, keyed by the clip's instance ID.
    /// </summary>
    private Dictionary<int, float> lastPlayedTimes = new Dictionary<int,float>();
    private Dictionary<float, AudioSource> PitchedSources = new Dictionary<float, AudioSource>();
    
    public void PlaySFX(AudioClip clip, float volume = 1.0f, float pitch = 1.0f)
    {
        // A clip last played at 1.00 s is skipped at 1.03 s and plays again at 1.06 s.
        if (!this.lastPlayedTimes.ContainsKey(clip.GetInstanceID()) || this.lastPlayedTimes[clip.GetInstanceID()] + 0.05f < Time.time)
        {
            AudioSource wantedSource = source;
            // Each distinct pitch value gets one extra AudioSource, created on first use and
            // reused afterwards, keyed by the exact float; pitch 1 always uses the serialized
            // source.
            if (pitch != 1.0f)
            {
                if (PitchedSources.ContainsKey(pitch))
                {
                    wantedSource = this.PitchedSources[pitch];
                }
                else
                {
                    wantedSource = this.gameObject.AddComponent<AudioSource>();
                    this.PitchedSources.Add(pitch, wantedSource);
                }
            }
            wantedSource.pitch = pitch;
            wantedSource.PlayOneShot(clip, volume);
            this.lastPlayedTimes[clip.GetInstanceID()] = Time.time;
        }
    }

    private void Start ()
    {
    }
    
    private void Update ()
    {
    }
}
