/*
 * Spawns a particle effect prefab for the AnimElement on the same object. It spawns in Start when
 * Delay is 0, and otherwise from Update once the timer reaches Delay. Placement has three cases.
 * An effect with a ParticleActionModifier receives the element's target and caster and handles its
 * own movement. Otherwise the effect is parented at Offset under this object, or, when SpawnLocal
 * is false, placed at the target plus Offset and mirrored if the element is flipped. Setting
 * PlayedParticleEffect lets AnimElement destroy the element.
 */
using UnityEngine;

public class AnimElementParticle : MonoBehaviour
{
    public GameObject ParticleEffect;
    public Vector3 Offset;
    public Vector3 Rotation;
    public float Delay;
    public bool SpawnLocal = true;
    /// <summary>
    /// -1 keeps the prefab's own duration, and any other value restarts the system with that
    /// duration.
    /// </summary>
    public float DurationOverride = -1f;

    public bool PlayedParticleEffect { get; protected set; }
    protected float timer;
    protected GameObject particleGO;

    // Use this for initialization
    protected virtual void Start()
    {
        if (ParticleEffect.GetComponent<ParticleSystem>() == null)
        {
            Debug.Log("No particle system! " + this.name + " - " + ParticleEffect.name);
        }

        if (ParticleEffect.GetComponent<ParticleSystem>() == null)
        {
            Debug.Log("No ParticleSystem! " + this.name + " - " + gameObject.name);
        }

        // Update's check excludes a Delay of 0, so the effect plays only once.
        if (Delay == 0)
            PlayParticleEffect();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        timer += Time.deltaTime;

        if (Delay != 0 && !PlayedParticleEffect && timer >= Delay)
        {
            PlayParticleEffect();
        }
    }

    protected virtual void PlayParticleEffect()
    {
        particleGO = Instantiate(ParticleEffect);
        particleGO.transform.Rotate(Rotation);
        PlayedParticleEffect = true;

        ParticleActionModifier actionModifier = particleGO.GetComponent<ParticleActionModifier>();

        if (actionModifier != null)
        {
            actionModifier.Target = GetComponent<AnimElement>().TargetPosition;
            actionModifier.Initiator = GetComponent<AnimElement>().Caster;
        }
        else if (SpawnLocal)
        {
            // As a child, the effect keeps AnimElement from destroying the element while the
            // effect remains.
            particleGO.transform.SetParent(transform, false);
            particleGO.transform.localPosition = Offset;
        }
        else
        {
            particleGO.transform.position = GetComponent<AnimElement>().TargetPosition + Offset;
            particleGO.transform.localScale = (GetComponent<AnimElement>().IsFlipped) ? new Vector3(-1, 1, 1) : Vector3.one;
        }

        if (DurationOverride != -1)
        {
            ParticleSystem ps = particleGO.GetComponent<ParticleSystem>();
            ParticleSystem.MainModule main = ps.main;
            // Unity only lets main.duration change while the system is stopped, so the effect is
            // stopped, changed and played again.
            ps.Stop();
            main.duration = DurationOverride;
            ps.Play();
        }

        particleGO.AddComponent<ParticleAutoDestroyer>();
    }
}
