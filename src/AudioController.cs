/*
 * Plays background music through two audio sources used in turn, starting each new track on the
 * idle source and fading in that source's mixer snapshot. isPrimaryPlaying marks the current
 * source: PlayBGM flips it before picking a source, and EndCombat flips it back to return to the
 * source paused by StartCombat. Update loops the combat clip between its intro and loop end.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioController : MonoBehaviour
{
    public AudioClip Intro;
    public AudioClip MainTheme;

    [SerializeField] private AudioClip combat;
    [SerializeField] private AudioClip boss;
    [SerializeField] private float combatIntroDuration;
    [SerializeField] private float combatLoopDuration;
    [SerializeField] private AudioClip victory;
    [SerializeField] private AudioSource audioSourcePrimary;
    [SerializeField] private AudioSource audioSourceSecondary;
    [SerializeField] private AudioMixerSnapshot primaryPlaying;
    [SerializeField] private AudioMixerSnapshot secondaryPlaying;

    protected bool isPrimaryPlaying = false;

    public AudioClip CurrentLevelBGM { get; protected set; }

    /// <summary>
    /// Forwards to the Audio field of the GameController singleton, so it works only once that
    /// instance is set.
    /// </summary>
    public static AudioController Instance
    {
        get
        {
            return GameController.Instance.Audio;
        }
    }

    public void PlayLevelBGM(AudioClip bgm)
    {
        // Asking for the track already recorded as current does nothing, so it is not restarted.
        if (CurrentLevelBGM != bgm)
        {
            CurrentLevelBGM = bgm;
            PlayBGM(bgm, 0.5f);
        }
    }

    private AudioSource GetAudioSource(bool primary)
    {
        return primary ? audioSourcePrimary : audioSourceSecondary;
    }
    
    private AudioMixerSnapshot GetMixerSnapshot(bool primary)
    {
        return primary ? primaryPlaying : secondaryPlaying;
    }

    protected void PlayBGM(AudioClip bgm, float transitionTime)
    {
        if(GameController.DisableAudio)
        {
            return;
        }
        // Flipping first makes the source picked below the one not being heard, so the previous
        // track stays untouched on the other source; with DisableAudio the flag is left as it was.
        isPrimaryPlaying = !isPrimaryPlaying;

        AudioSource audioSource = GetAudioSource(isPrimaryPlaying);

        audioSource.Stop();
        audioSource.clip = bgm;
        audioSource.timeSamples = 0;

        audioSource.Play();

        GetMixerSnapshot(isPrimaryPlaying).TransitionTo(transitionTime);
    }

    public void StartCombat()
    {
        if (CombatController.Instance.CurrentEncounter.EncounterType == EEncounterType.Champion
            || CombatController.Instance.CurrentEncounter.EncounterType == EEncounterType.ChampionChallenge
            || CombatController.Instance.CurrentEncounter.EncounterType == EEncounterType.InfinityArena)
        {
            if (GetAudioSource(isPrimaryPlaying).clip != boss)
            {
                GetAudioSource(isPrimaryPlaying).Pause();
                PlayBGM(boss, 0.1f);
            }
        }
        else
        {
            if (GetAudioSource(isPrimaryPlaying).clip != combat)
            {
                GetAudioSource(isPrimaryPlaying).Pause();
                PlayBGM(combat, 0.1f);
            }
        }
    }
    
    public void CombatVictory()
    {
    }
    
    public void EndCombat()
    {
        // The level track is on the non-current source, because StartCombat's PlayBGM moved
        // playback away from it; it resumes where it was paused and its snapshot fades in over one
        // second.
        GetAudioSource(!isPrimaryPlaying).UnPause();
        GetMixerSnapshot(!isPrimaryPlaying).TransitionTo(1f);
        isPrimaryPlaying = !isPrimaryPlaying;
    }

    private void Start()
    {

    }

    private void Update()
    {
        // Once combat playback passes intro plus loop length, it jumps back one loop length: with
        // a 5 s intro and a 60 s loop at 44100 Hz the limit is 2866500 samples, and 2646000 are
        // subtracted, landing just after 5 s.
        if (GetAudioSource(isPrimaryPlaying).clip == combat
            && GetAudioSource(isPrimaryPlaying).isPlaying
            && GetAudioSource(isPrimaryPlaying).timeSamples > (combatIntroDuration + combatLoopDuration) * GetAudioSource(isPrimaryPlaying).clip.frequency)
        {
            GetAudioSource(isPrimaryPlaying).timeSamples -= Mathf.RoundToInt(combatLoopDuration * GetAudioSource(isPrimaryPlaying).clip.frequency);
        }
    }
}
