// Stand-in for the engine's AudioMixerSnapshot (UnityEngine.Audio): a transition is only recorded in AudioSource.Log.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach)
        {
            AudioSource.Log.Add("snapshot " + AudioSource.NameOf(this));
        }
    }
}
