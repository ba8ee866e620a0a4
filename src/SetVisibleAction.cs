/*
 * Shows or hides a target, instantly when FadeTime is not positive, otherwise by tweening its
 * colour between gray and transparent gray while a cinematic runs, playing or stopping child
 * particles to match.
 */
using UnityEngine;

public class SetVisibleAction : ScriptAction
{
	public GameObject Target;
	public bool SetVisible;
	public float FadeTime;

	private float timer;

	public override void StartNode(ScriptImpulse impulse)
	{
		if (FadeTime > 0)
		{
			timer = 0;			
			StartCinematic();

			if (SetVisible)
			{
				// Activated before fading in so the tween is visible; fading out deactivates it
				// through a timer after FadeTime.
				GetTarget().SetActive(true);
				ColorTween.StartTween(GetTarget(), GameDefines.GrayZeroA, GameDefines.Gray, FadeTime, ColorTween.Type.Linear);
			}
			else
			{
				ColorTween.StartTween(GetTarget(), GameDefines.Gray, GameDefines.GrayZeroA, FadeTime, ColorTween.Type.Linear);
				Timer.StartTimer(GetTarget(), FadeTime, TargetDisappear);
			}

			ParticleSystem[] particles = GetTarget().GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem p in particles)
			{
				if (SetVisible)
				{
					p.Play();
				}
				else
				{
					p.Stop();
				}
			}
		}
		else
		{
			GetTarget().SetActive(SetVisible);
			Finish();
		}
	}

	private void TargetDisappear()
	{	
		GetTarget().SetActive(false);
	}

	public override void Update()
	{
		if (FadeTime > 0)
		{
			timer += Time.deltaTime;
			if (timer > FadeTime)
			{
				EndCinematic();
				Finish();
			}
		}
	}

	/// <summary>
	/// Unlike ScriptNode.GetTarget, this skips the follower and player redirects.
	/// </summary>
	protected GameObject GetTarget()
	{
		return Target != null ? Target : ScriptOwner.gameObject;
	}
}
