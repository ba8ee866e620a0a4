using UnityEngine;

/// <summary>
/// Tracks whether one skill is learned within a tree.
/// </summary>
public class SkillTreeEntry
{
	public BaseSkill Skill { get; set; }
	public bool Learned { get; set; }

	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
