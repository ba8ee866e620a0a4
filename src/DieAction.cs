using UnityEngine;

/// <summary>
/// Plays the death of a target: a hit flash, then the sprite is clipped away from the top over one
/// second while a dying effect tracks the cut edge.
/// </summary>
public class DieAction : ScriptAction
{
	public GameObject Target;

	protected GameObject dyingParticle;
	protected float dTimeAcc;

	public override void StartNode(ScriptImpulse impulse)
	{
		dTimeAcc = 0;
		GameObject target = GetTarget(Target);
		tk2dSpriteAnimator sprAnim = target.GetComponent<tk2dSpriteAnimator>();
		if (sprAnim != null)
		{
			if (sprAnim.GetClipByName("hit") != null)
			{
				sprAnim.Play("hit");
			}
		}

		ColorTween.StartTween(target, Color.gray, Color.white, 0.25f, ColorTween.Type.Linear);
		SFXController.Instance.PlaySFX(SFXController.Instance.SFXMonsterDying, 0.75f, 1.0f);
		ParticleSystem[] particles = target.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p in particles)
		{
			p.Stop();
		}

		StartCinematic();
	}

	public override void Update()
	{
		dTimeAcc += Time.deltaTime;
		// The first 0.25 seconds are left to the grey-to-white flash started in StartNode.
		if (dTimeAcc > 0.25f)
		{
			GameObject target = GetTarget(Target);
			tk2dClippedSprite spr = target.GetComponent<tk2dClippedSprite>();

			if (dyingParticle == null)
			{
				dyingParticle = Object.Instantiate(Prefabs.Instance.MonsterDyingEffectNormal);
				dyingParticle.AddComponent<ParticleAutoDestroyer>();
			}
			
			// Clip progress runs 0 to 1 over the second after the flash; at dTimeAcc 0.75,
			// clipProgress is 0.5 and half the sprite is clipped.
			float clipProgress = Mathf.Clamp01(dTimeAcc - 0.25f);
			spr.clipTopRight = new Vector2(1, 1 - clipProgress);
			Vector3 dyingPos = target.transform.position;
			// Puts the effect at the clip edge: top of the bounds when clipProgress is 0, bottom
			// when it is 1.
			dyingPos.y += (1 - clipProgress * 2) * spr.GetBounds().extents.y;
			// Pulls the effect slightly toward the camera so it draws over the sprite.
			dyingPos.z -= 0.1f;
			dyingParticle.transform.position = dyingPos;
			
			if (clipProgress >= 1)
			{
				spr.clipTopRight = Vector2.one;
				spr.color = GameDefines.WhiteZeroA;
				target.gameObject.SetActive(false);
				// Dropping the reference lets the effect's auto destroyer remove it on its own.
				dyingParticle = null;
				Finish();

				EndCinematic();
			}
		}
	}
}
