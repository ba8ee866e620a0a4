/*
 * Keeps a list of buff, special-buff and debuff types to explain, and while that list is available
 * lets the player hold the buff-info input to open a column or grid of info views. It has two
 * modes. In skill mode, SetInfoAvailable replaces the list with one skill's buffs or debuffs. In
 * monster mode, SetMonsterInfoAvailable gathers what is on the combatants, and later skill calls
 * only add missing entries on top. skillBuffs and skillDebuffs record those extras so
 * ClearSkillInfo can remove them without touching the monster entries. Opening also shows the
 * shade layer, and releasing the input closes everything.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class BuffInfoOverlay : MonoBehaviour
{
	public GameObject BuffViewPrefab;
	/// <summary>
	/// Width and height of one info view, used as the spacing in PositionBuffInfo.
	/// </summary>
	public Vector2 BuffViewSize = new Vector2(224, 42);
	protected List<BuffInfo> buffInfos = new List<BuffInfo>();
	protected List<BuffManager.BuffType> presentBuffs = new List<BuffManager.BuffType>();
	protected List<SpecialBuff> presentSpecialBuffs = new List<SpecialBuff>();
	protected List<BuffManager.DebuffType> presentDebuffs = new List<BuffManager.DebuffType>();
	/// <summary>
	/// Entries a skill added on top of monster mode, kept apart so they can be taken out again.
	/// </summary>
	protected List<BuffManager.BuffType> skillBuffs = new List<BuffManager.BuffType>();
	protected List<BuffManager.DebuffType> skillDebuffs = new List<BuffManager.DebuffType>();
	public GameObject ButtonInfo;
	public tk2dTextMesh ButtonInfoText;
	protected bool IsAvailable;
	protected bool IsMonsterInfoAvailable;
	protected bool IsOpen;
	
	protected enum InfoType { Buff, Debuff, PresentOnMonsters, };
	
	private void Start()
	{
		ButtonInfo.SetActive(false);
	}
	
	public void SetInfoAvailable(List<BuffManager.BuffType> buffs)
	{
		// In monster mode, earlier skill extras are removed first; then this skill's buffs are
		// appended only where missing.
		if (IsMonsterInfoAvailable)
		{
			ClearSkillInfo();
			foreach(BuffManager.BuffType buff in buffs)
			{
				if (!presentBuffs.Contains(buff))
				{
					presentBuffs.Add(buff);
					skillBuffs.Add(buff);
				}
			}
		}
		else
		{
			// In skill mode the whole list is replaced, so only this skill's buffs remain.
			presentSpecialBuffs.Clear();
			presentDebuffs.Clear();
			
			presentBuffs.Clear();
			presentBuffs.AddRange(buffs);
			
			IsAvailable = true;
			SetAvailable();
		}
		// ClearSkillInfo hides the button, so it is shown again here in both modes.
		ButtonInfo.SetActive(true);
		ButtonInfoText.text = "Buff info";
	}
	
	public void SetInfoAvailable(List<BuffManager.DebuffType> debuffs)
	{
		if (IsMonsterInfoAvailable)
		{
			ClearSkillInfo(); 
			foreach(BuffManager.DebuffType debuff in debuffs)
			{
				if (!presentDebuffs.Contains(debuff))
				{
					presentDebuffs.Add(debuff);
					skillDebuffs.Add(debuff);
				}
			}
		}
		else
		{
			presentSpecialBuffs.Clear();
			presentDebuffs.Clear();
			
			presentBuffs.Clear();
			presentDebuffs.AddRange(debuffs);
	
			IsAvailable = true;
			SetAvailable();
		}
		ButtonInfo.SetActive(true);
		ButtonInfoText.text = "Debuff info";
	}
	
	public void SetMonsterInfoAvailable()
	{
		presentDebuffs.Clear();
		presentBuffs.Clear();
		presentSpecialBuffs.Clear();
		// For each buff type, the first living player monster that has it adds it. Enemies are
		// checked only if no player monster had it, so each type is listed at most once.
		for(int i = 0; i < BuffManager.BuffTypeCount; ++i)
		{
			foreach(Monster monster in CombatController.Instance.PlayerMonsters)
			{
				if (!monster.IsDead() && monster.BuffManager.HasBuff((BuffManager.BuffType)i))
				{
					presentBuffs.Add((BuffManager.BuffType)i);
					break;
				}
			}
			if (!presentBuffs.Contains((BuffManager.BuffType)i))
			{
				foreach(Monster monster in CombatController.Instance.Enemies)
				{
					if (!monster.IsDead() && monster.BuffManager.HasBuff((BuffManager.BuffType)i))
					{
						presentBuffs.Add((BuffManager.BuffType)i);
						break;
					}
				}
			}
		}
		// Special buffs are deduplicated by BuffType, and these loops do not skip dead monsters.
		foreach(Monster monster in CombatController.Instance.PlayerMonsters)
		{
			foreach(SpecialBuff specialBuff in monster.BuffManager.SpecialBuffs)
			{
				if(!IsSpecialBuffPresent(specialBuff))
				{
					presentSpecialBuffs.Add(specialBuff);
				}
			}
		}
		foreach(Monster monster in CombatController.Instance.Enemies)
		{
			foreach(SpecialBuff specialBuff in monster.BuffManager.SpecialBuffs)
			{
				if(!IsSpecialBuffPresent(specialBuff))
				{
					presentSpecialBuffs.Add(specialBuff);
				}
			}
		}
		for(int i = 0; i < BuffManager.DebuffTypeCount; ++i)
		{
			foreach(Monster monster in CombatController.Instance.PlayerMonsters)
			{
				if (!monster.IsDead() && monster.BuffManager.HasDebuff((BuffManager.DebuffType)i))
				{
					presentDebuffs.Add((BuffManager.DebuffType)i);
					break;
				}
			}
			if (!presentDebuffs.Contains((BuffManager.DebuffType)i))
			{
				foreach(Monster monster in CombatController.Instance.Enemies)
				{
					if (!monster.IsDead() && monster.BuffManager.HasDebuff((BuffManager.DebuffType)i))
					{
						presentDebuffs.Add((BuffManager.DebuffType)i);
						break;
					}
				}
			}
		}
		
		// If nothing was found, monster mode is not entered and the flags keep their earlier
		// values.
		if (presentBuffs.Count > 0 || presentDebuffs.Count > 0 || presentSpecialBuffs.Count > 0 )
		{
			IsMonsterInfoAvailable = true;
			SetAvailable();

			PlayerController.Instance.BuffInfo.SetActive(true);
			// The player's buff-info object gets its x from -20 times the player's Direction.
			PlayerController.Instance.BuffInfo.transform.localPosition = Utils.VectorChangeX(PlayerController.Instance.BuffInfo.transform.localPosition, -20 * PlayerController.Instance.Direction);
		}
	}
	
	/// <summary>
	/// Compares by BuffType only, so two special buffs of the same type count as one.
	/// </summary>
	protected bool IsSpecialBuffPresent(SpecialBuff buff)
	{
		foreach(SpecialBuff sb in presentSpecialBuffs)
		{
			if(sb.BuffType == buff.BuffType) return true;
		}
		return false;
	}
	
	protected void SetAvailable()
	{
		// Only sets the flag; Update checks IsAvailable before reacting to input.
		IsAvailable = true;
	}
	
	private void ClearSkillInfo()
	{
		foreach (BuffManager.BuffType buff in skillBuffs)
		{
			presentBuffs.Remove(buff);
		}
		foreach (BuffManager.DebuffType debuff in skillDebuffs)
		{
			presentDebuffs.Remove(debuff);
		}
		
		ButtonInfo.SetActive(false);
        skillBuffs.Clear();
        skillDebuffs.Clear();
	}
	
	/// <summary>
	/// In monster mode only the skill extras are dropped and the overlay stays usable. Otherwise it
	/// is switched off and closed if it was open.
	/// </summary>
	public void SetUnavailable()
	{
		if (IsMonsterInfoAvailable)
		{
			ClearSkillInfo();
		}
		else
		{
			IsAvailable = false;
			ButtonInfo.SetActive(false);
			PlayerController.Instance.BuffInfo.SetActive(false);
			if (IsOpen)
			{
				Close();
			}
		}
	}
		
	/// <summary>
	/// The flag must be cleared first so SetUnavailable takes the full shutdown path.
	/// </summary>
	public void SetMonsterInfoUnavailable()
	{
		IsMonsterInfoAvailable = false;
		SetUnavailable();
	}
	
	private void Open()
	{
		// Views are filled in the order buffs, special buffs, debuffs, and each one is placed
		// using the overall total.
		int total = presentBuffs.Count + presentDebuffs.Count + presentSpecialBuffs.Count;
		int index = 0;
		for (int i = 0; i < presentBuffs.Count; ++i)
		{
			GetBuffInfo(index).ShowBuff(presentBuffs[i]);
			PositionBuffInfo(index, total);
			++index;
		}
		for (int i = 0; i < presentSpecialBuffs.Count; ++i)
		{
			GetBuffInfo(index).ShowSpecialBuff(presentSpecialBuffs[i]);
			PositionBuffInfo(index, total);
			++index;
		}
		for (int i = 0; i < presentDebuffs.Count; ++i)
		{
			GetBuffInfo(index).ShowDebuff(presentDebuffs[i]);
			PositionBuffInfo(index, total);
			++index;
		}
		UIController.Instance.ShadeLayer.Show(gameObject);
		IsOpen = true;
	}
	
	private void Close()
	{
		foreach (BuffInfo buffInfo in buffInfos)
		{
			if (buffInfo.IsOpen)
			{
				buffInfo.Close();
			}
		}
		UIController.Instance.ShadeLayer.Hide(gameObject);
		IsOpen = false;
	}
	
	/// <summary>
	/// Fewer than four views form one centred column. Four or more form two columns centred on x,
	/// with rows 5 units tighter once there are more than twelve.
	/// </summary>
	private void PositionBuffInfo(int index, int totalCount)
	{
		if (totalCount.CompareTo(4) < 0)
		{
			// Example: a total of 3 with height 42 gives y values of 42, 0 and -42 for indexes 0,
			// 1 and 2.
			GetBuffInfo(index).transform.localPosition = new Vector3(0, (-index + ((totalCount - 1)/2f)) * BuffViewSize.y, -0.1f);
		}
		else 
		{		
			float size = totalCount <= 12 ? BuffViewSize.y : BuffViewSize.y - 5f;
			
			int rowIndex = index/2;
			int rowCount = (int)Mathf.Ceil(totalCount/2f);
			int colIndex = index%2;
			// Example with the default size: a total of 5 gives rowCount 3, so index 4 is row 2,
			// column 0, at x -112 and y ceil((2 - 1) * 42) = 42.
			GetBuffInfo(index).transform.localPosition = new Vector3(-BuffViewSize.x/2f + BuffViewSize.x * colIndex, Mathf.Ceil((rowIndex - ((rowCount - 1)/2f)) * size), -0.1f);
		}
	}
	
	/// <summary>
	/// Creates views lazily; because indices are requested in order, index never exceeds
	/// buffInfos.Count.
	/// </summary>
	private BuffInfo GetBuffInfo(int index)
	{
		if (index >= buffInfos.Count)
		{
            GameObject buffView = GameObject.Instantiate(BuffViewPrefab);
			BuffInfo buffInfo = buffView.GetComponent<BuffInfo>();
			buffInfo.transform.SetParent(transform);
			buffInfos.Add(buffInfo);			
		}
		return buffInfos[index];
	}
	
	private void Update()
	{
		if (IsAvailable)
		{
			// The views stay open only while the input is held: pressing opens them and releasing
			// closes them.
			if (IsOpen)
			{
				if (InputController.Instance.GetKeyUp(EInputType.BuffInfo))
				{
					Close();
				}
			}
			else
			{
				if (InputController.Instance.GetKeyDown(EInputType.BuffInfo))
				{
					Open();
				}
			}
		}
	}
}
