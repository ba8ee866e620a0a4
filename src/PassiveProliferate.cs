/*
 * When a damage action applies a debuff, queues an extra hit of Damage on the target 0.7 seconds
 * after the action's last queued hit. For real actions it also lengthens the action by 0.7
 * seconds. It then schedules the particle effect on the target, timed from the action's hit timer.
 */
using UnityEngine;

public class PassiveProliferate : PassiveSkill
{
	public GameObject ParticleEffect;
	public float Damage = 0.5f;

	public override void OnApplyDebuffToEnemy(BaseAction action, Monster target, BuffManager.DebuffType debuffType)
	{
		var dmgAction = action.GetComponent<ActionDamage>();

		// The action must carry an ActionDamage with a non-empty DamageQueue. The new hit time is
		// read from the last entry before this add, while the timer delay below is computed from
		// the queue's last entry after it.
		dmgAction.AddDamageToQueue(target, Damage, dmgAction.DamageQueue[dmgAction.DamageQueue.Count-1].hitTime + 0.7f, null);
		if (!IsPreview(action))
		{
			action.Duration += 0.7f;
			Timer.StartTimer(target.gameObject, dmgAction.DamageQueue[dmgAction.DamageQueue.Count - 1].hitTime - dmgAction.HitTimer, new Timer.TimeoutFunctionMonster(ProliferateProcEffect), target);
		}
	}
	public void ProliferateProcEffect(Monster target)
	{
		var effect = Instantiate(ParticleEffect);
		// The effect is placed 3 units toward the camera side on z, and ParticleAutoDestroyer is
		// attached to the spawned instance.
		effect.transform.position = target.transform.position + new Vector3(0,0,-3);
		effect.AddComponent<ParticleAutoDestroyer>();
	}
}
