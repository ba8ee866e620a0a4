/*
 * Copies a monster's direct-child particle systems under this object so its effects can be shown
 * in menus without the monster itself. Init rebuilds the copies only when the monster changes.
 * Passing the same monster again just reactivates the copies after Disable.
 */
using UnityEngine;
using System.Collections.Generic;


public class MonsterVisuals : MonoBehaviour
{
	protected Monster monster;

	protected List<GameObject> particleEffects = new List<GameObject>();
	
	public void Init(Monster monster)
	{
		if (this.monster != monster)
		{
			Cleanup();
			if (monster != null && monster.ShowParticlesInMenus)
			{
				ParticleSystem[] systems = monster.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem system in systems)
				{
					// Only direct children are copied; nested systems come along inside their
					// parent's copy.
					if (system.transform.parent == monster.transform)
					{
						GameObject go = GameObject.Instantiate(system.gameObject);
						go.transform.SetParent(transform, false);
						go.transform.localPosition = system.transform.localPosition;
						particleEffects.Add(go);
					}
				}
			}
		}
		else if (monster != null)
		{
			foreach(GameObject go in particleEffects)
			{
				go.SetActive(true);
			}
		}
		
		this.monster = monster;
	}
	
	public void Disable()
	{
		foreach(GameObject go in particleEffects)
		{
			go.SetActive(false);
		}
	}
	
	public void Cleanup()
	{
		foreach(GameObject go in particleEffects)
		{
			Destroy(go);
		}
		particleEffects.Clear();
        monster = null;
	}
}
