/*
 * Passes once, storing a flag keyed "TriggerOnce" plus ID, such as "TriggerOnce7".
 */
using UnityEngine;

[System.Serializable]
public class TriggerOnceCondition : ScriptCondition
{
	protected override bool EvaluateCondition()
	{
		if (ProgressManager.Instance.GetBool("TriggerOnce" + ID) == false)
		{
			ProgressManager.Instance.SetBool("TriggerOnce" + ID, true);
			return true;
		}
		else
		{
			return false;
		}
	}

	public override bool ShouldStartImpulse()
	{
		// No impulse starts once used unless slot 1 has links.
		return ProgressManager.Instance.GetBool("TriggerOnce" + ID) == false || GetConnections(1).Count > 0;
	}
}
