/*
 * Dims what lies behind one or more targets. The first Show fades the black layer in, the layer
 * follows the newest target's depth, and it fades out only after the last target is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadeLayer : MonoBehaviour
{
	public tk2dTiledSprite layer;
	public float transparency = 0.5f;
	protected List<GameObject> stack = new List<GameObject>();


	public void Show(GameObject target)
	{
        // The layer's z is set 0.1 above the target's z.
        transform.position = Utils.VectorChangeZ(transform.position, target.transform.position.z + 0.1f);
		
		if (stack.Count == 0)
		{
 			ColorTween.StartTween(gameObject, new Color(0.0f, 0.0f, 0.0f, 0.0f), new Color(0.0f, 0.0f, 0.0f, transparency), 0.1f, ColorTween.Type.Linear, 0.0f);
		}
		
		stack.Add(target);
	}
	
	public void Hide(GameObject target)
	{
		// Removes one occurrence, so a target shown twice needs two Hide calls.
		stack.Remove(target);
		if (stack.Count > 0) 
		{
	        transform.position = Utils.VectorChangeZ(transform.position, stack[stack.Count - 1].transform.position.z + 0.1f);
		}
		else 
		{
 			ColorTween.StartTween(gameObject, new Color(0.0f, 0.0f, 0.0f, transparency), new Color(0.0f, 0.0f, 0.0f, 0.0f), 0.1f, ColorTween.Type.Linear, 0.0f);
		}
	}
	
	private void Start()
	{
		layer.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	}
	
	private void Update() 
	{
	}
}
