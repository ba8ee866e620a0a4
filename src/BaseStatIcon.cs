/*
 * Draws one stat as a row of bar sprites: up to the total count are shown, and the base part of
 * them is greyed out.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseStatIcon : MonoBehaviour 
{
	public List<tk2dTiledSprite> bars;
	
	public List<tk2dTiledSprite> Bars
	{
		get {return bars;}	
	}
	
	public int BarsCount { get; protected set; }
	
	public void SetBars(int baseCount, int totalCount)
	{
		BarsCount = totalCount;
		for (int i = 0; i < bars.Count; i++)
		{
			ScaleTween.EndTween(bars[i].gameObject);
			ColorTween.EndTween(bars[i].gameObject);
			bars[i].gameObject.SetActive(i < totalCount);
			// Example: baseCount 2 and totalCount 5 give two grey bars, three in ColorInfo, and
			// any further bars hidden.
			bars[i].color = i < baseCount ? new Color(0.4f, 0.4f, 0.4f) : GameDefines.ColorInfo;
		}
	}
	
	private void Start()
	{
	}
	
	private void Update () 
	{
	}	
}
