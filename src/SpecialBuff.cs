/// <summary>
/// Base buff holding a stack count and type, with an empty name, description and icon, and a stat
/// hook that changes nothing.
/// </summary>
public class SpecialBuff
{
	public int Stacks { get; set; }

	public BuffManager.ESpecialBuff BuffType { get; set; }

	public virtual string Name
	{
		get
		{
			return string.Empty;
		}
	}

	public virtual string Description
	{
		get
		{
			return string.Empty;
		}
	}

	public virtual string Icon
	{
		get
		{
			return string.Empty;
		}
	}

	public virtual void CalculateCurrentStats(Monster monster)
	{
	}
}
