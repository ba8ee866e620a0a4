/*
 * Holds a list of encounter configurations edited in the inspector and picks one of them by
 * weighted random. OnValidate stores the list size from the previous validation. It uses that size
 * to give defaults only to entries that were just added.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterEncounterDefine : MonoBehaviour {
	[SerializeField]
	private List<MonsterEncounter.EncounterConfig> EncounterDefinitions;

	#region HelperVariables
	////////// This region contains helper variables for easier data input //////////
	[HideInInspector][SerializeField]
	private int oldEncounterDefinionsSize;
	#endregion

	private void OnValidate() {
		// We added new definitions, so we set the defaults
		if(EncounterDefinitions.Count > oldEncounterDefinionsSize) {
			// Only the new tail of the list gets defaults, so entries that were already edited
			// keep their values.
			for(int i = oldEncounterDefinionsSize; i < EncounterDefinitions.Count; ++i) {
				EncounterDefinitions[i].SetDefaults();
			}
		}
		
		oldEncounterDefinionsSize = EncounterDefinitions.Count;
	}

	/// <summary>
	/// Weighted pick. For example, weights 1 and 3 give a total of 4; a roll of 2.5 is not below 1
	/// but is below 4, so the second entry is returned. If no entry matches, for instance when all
	/// weights are zero, it falls back to the first entry; on an empty list that fallback throws.
	/// </summary>
	public MonsterEncounter.EncounterConfig GetRandomConfig() {
		float totalWeigth = 0;
		foreach(MonsterEncounter.EncounterConfig config in EncounterDefinitions)
			totalWeigth += config.weight;

		float random = Random.Range(0f, totalWeigth),
			  cumulativeWeight = 0;

		foreach(MonsterEncounter.EncounterConfig config in EncounterDefinitions) {
			cumulativeWeight += config.weight;

			if(random < cumulativeWeight)
				return config;
		}

		return EncounterDefinitions[0];
	}
}
