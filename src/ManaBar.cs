/*
 * Shows a monster's mana as two overlaid bars and a number. When an action is given, the Mana bar
 * shrinks to what would remain after its cost. The Preview bar stays at current mana and pulses in
 * colour, so the difference shows the cost. SetMonster must come first, because UpdateMana reads
 * Monster.
 */
using UnityEngine;

public class ManaBar : MonoBehaviour 
{
	[SerializeField]
	private tk2dSlicedSprite Mana;
	[SerializeField]
	private tk2dSlicedSprite Preview;
	[SerializeField]
	private tk2dTextMesh Text;

    public Monster Monster { get; protected set; } 

	private void Start()
	{
	}

	public void SetMonster(Monster monster)
	{
		Monster = monster;
		UpdateMana(null);

		ColorTween.StartTween(Preview.gameObject, new Color(0.2f, 0.25f, 0.5f), new Color(0.5f, 0.4f, 0.2f), 0.75f, ColorTween.Type.PulseEndless);
    }

	public void SetSelected(bool isSelected)
	{
		if(isSelected)
		{
			Text.color = Color.gray;
			Mana.color = new Color(0.125f, 0.19f, 0.5f);
		}
		else
		{
			Text.color = new Color(0.125f, 0.125f, 0.125f);
			Mana.color = new Color(0.0625f, 0.125f, 0.3f);
		}
	}

	public void UpdateMana(BaseAction previewAction)
	{
		float percent = Mathf.Clamp((float)Monster.CurrentMana / Monster.MaxMana, 0f, 1f);
		float previewPercent = percent;
		if (previewAction != null)
		{
			// The cost is taken from current mana and clamped to 0 to 1; with 10 of 20 mana and a
			// cost of 4, the Mana bar shows 0.3 and the Preview bar 0.5.
			previewPercent = Mathf.Clamp((float)(Monster.CurrentMana - previewAction.GetManaCost(Monster)) / Monster.MaxMana, 0f, 1f);
		}

		ScaleBar(previewPercent, Mana);
		ScaleBar(percent, Preview);
		Text.text = Monster.CurrentMana.ToString();
	}

	/// <summary>
	/// Any value above zero but under one pixel of the bar's width is raised to 1 / width, so a
	/// small amount still shows.
	/// </summary>
	private void ScaleBar(float percent, tk2dSlicedSprite bar)
	{
		Vector3 newScale = bar.scale;
		newScale.x = percent;
		if (percent > 0 && percent < (1 / Mana.dimensions.x))
		{
			newScale.x = 1 / Mana.dimensions.x;
		}
		bar.scale = newScale;
	}
}
