/*
 * Holds a monster's four equipment slots, a weapon and three accessories, in an array indexed by
 * the EquipmentSlot enum. Equipping, upgrading and loading all call the monster's
 * CalculateCurrentStats after changing slots. Per-slot stat and combat-start hooks go to each item
 * that is not null. Save and load copy the four slot references to and from MonsterSaveGameData,
 * slot by slot.
 */
using UnityEngine;

public class EquipmentManager : MonoBehaviour 
{
	public enum EquipmentSlot
	{
		Weapon,
		Accessorie1,
		Accessorie2,
		Accessorie3,
	};

	protected Monster monster;

	private void Awake()
	{
		monster = GetComponent<Monster>();
		// The array length follows the enum's member count, so a new slot enum value sizes the
		// array automatically.
		Equipment = new Equipment[System.Enum.GetNames(typeof(EquipmentSlot)).Length];
	}

	public Equipment[] Equipment { get; protected set; }

	public Equipment GetEquipment(EquipmentSlot slot)
	{
		return Equipment[(int)slot];
	}

	public void UpgradeEquipment(Equipment equipment)
	{
		// Replaces every slot holding this instance, so a duplicate equipped twice is upgraded in
		// both slots; stats are recalculated afterwards.
		for (int i = 0; i < (int)EquipmentSlot.Accessorie3 + 1; ++i)
		{
			if(Equipment[i] == equipment)
			{
				Equipment[i] = equipment.UpgradesTo.GetComponent<Equipment>();
			}
		}
		monster.CalculateCurrentStats();
	}

	/// <summary>
	/// Returns whatever the slot held before, which may be null, so the caller can take back the
	/// removed item. Null is accepted and empties the slot.
	/// </summary>
	public Equipment Equip(Equipment newEquipment, EquipmentSlot slot)
	{
		Equipment oldEquipment = Equipment[(int)slot];
		Equipment[(int)slot] = newEquipment;
		monster.CalculateCurrentStats();
		return oldEquipment;
	}

	/// <summary>
	/// Starts at index 1 to skip the weapon slot and ignores currentSlot, so replacing an accessory
	/// in its own slot is not counted as a duplicate type.
	/// </summary>
	public bool HasAccessoryTypeEquipped(EquipmentSlot currentSlot, Equipment equipment)
	{
		for (int i = 1; i < (int)EquipmentSlot.Accessorie3 + 1; ++i)
		{
			if( i != (int)currentSlot &&
				Equipment[i] != null && 
				Equipment[i].IsSameEquipmentType(equipment))
			{
				return true;
			}
		}

		return false;
	}

	public void CalculateMonsterStats()
	{
		for(int i = 0; i < Equipment.Length; ++i)
		{
			if(Equipment[i] != null)
			{
				Equipment[i].CalculateMonsterStats(monster);
			}
		}
	}

	public void OnCombatStart()
	{
		for (int i = 0; i < Equipment.Length; ++i)
		{
			if (Equipment[i] != null)
			{
				Equipment[i].OnCombatStart(monster);
			}
		}
	}

	public void SaveGame(MonsterSaveGameData saveGameData)
	{
		saveGameData.Weapon = GetEquipment(EquipmentSlot.Weapon);
		saveGameData.Accessorie1 = GetEquipment(EquipmentSlot.Accessorie1);
		saveGameData.Accessorie2 = GetEquipment(EquipmentSlot.Accessorie2);
		saveGameData.Accessorie3 = GetEquipment(EquipmentSlot.Accessorie3);
	}

	/// <summary>
	/// Each Equip call recalculates stats, so loading runs CalculateCurrentStats four times.
	/// </summary>
	public void LoadGame(MonsterSaveGameData saveGameData)
	{
		Equip(saveGameData.Weapon, EquipmentSlot.Weapon);
		Equip(saveGameData.Accessorie1, EquipmentSlot.Accessorie1);
		Equip(saveGameData.Accessorie2, EquipmentSlot.Accessorie2);
		Equip(saveGameData.Accessorie3, EquipmentSlot.Accessorie3);
    }
    
}
