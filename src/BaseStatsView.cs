/*
 * Fills five stat icons from a monster's base and calculated base stats. It can also make the last
 * visible bar of one stat pop in with a scale and fade tween, with the icon picked by the EStat
 * value.
 */
using UnityEngine;

public class BaseStatsView : MonoBehaviour 
{
	public BaseStatIcon IconAttack;
	public BaseStatIcon IconMagic;
	public BaseStatIcon IconDefense;
	public BaseStatIcon IconHealth;
	public BaseStatIcon IconMana;
	
	public void DisplayBaseStats(Monster monster)
	{
		IconAttack.SetBars(monster.BaseStats.attack, monster.CalculatedBaseStats.attack);
		IconMagic.SetBars(monster.BaseStats.magic, monster.CalculatedBaseStats.magic);
		IconDefense.SetBars(monster.BaseStats.defense, monster.CalculatedBaseStats.defense);
		IconHealth.SetBars(monster.BaseStats.health, monster.CalculatedBaseStats.health);
		IconMana.SetBars(monster.BaseStats.mana, monster.CalculatedBaseStats.mana);
	}
	
	public void HighlightLastStat(EStat stat)
	{
		// BarsCount comes from the last SetBars call, so DisplayBaseStats must run first; a count
		// of zero would index -1.
		tk2dTiledSprite bar = GetStatIcon(stat).Bars[GetStatIcon(stat).BarsCount - 1];
		
		Color toColor = bar.color;
		Color fromColor = toColor;
		fromColor.a = 0;
		
		// The bar shrinks from 25 times its size to normal over half a second while fading from
		// alpha 0 to its current color.
		ScaleTween.StartTween(bar.gameObject, Vector2.one * 25f, Vector2.one, 0.5f, ScaleTween.Type.Accelerated, 0);
		ColorTween.StartTween(bar.gameObject, fromColor, toColor, 0.5f, ColorTween.Type.Accelerate, 0);
	}
	
	public BaseStatIcon GetStatIcon(EStat stat)
	{
		// Any value outside the five cases falls back to the attack icon.
		BaseStatIcon icon = IconAttack;
		switch (stat)
		{
			case EStat.Attack:  icon = IconAttack; break;
			case EStat.Magic:   icon = IconMagic; break;
			case EStat.Defense: icon = IconDefense; break;
			case EStat.Health:  icon = IconHealth; break;
			case EStat.Mana:    icon = IconMana; break;
		}
		return icon;
	}
		
	private void Start()
	{
	}
	
	private void Update () 
	{
	}	
}
