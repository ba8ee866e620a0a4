/*
 * Draws four corner arrows around a selectable target and makes that target pulse in color. A
 * three-state machine, updated every frame, drives the arrows: Intro slides them in from the
 * sides, Idle keeps them on the corners with a small horizontal sway, and Moving interpolates from
 * the previous target's corners to the new one's. SetTarget swaps the pulse from the old target to
 * the new one. SetEnabled and SetLocked turn the arrows off or freeze the sway and pulse. Init
 * must run before SetEnabled or SetTarget, since both index the arrow list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectionView : MonoBehaviour
{
	/// <summary>
	/// Bright end of the endless pulse on live targets; the other end is gray.
	/// </summary>
	public Color GlowingColor = new Color(0.75f, 0.75f, 0.75f, 1.00f);
	public enum States { Intro, Idle, Moving }
	
	protected const int SELECTION_ARROW_COUNT = 4;
	protected const float MovingTime = 0.08f;
	protected const float IntroTime = 0.1f;
	protected const float AnimDuration = 0.5f;
	protected const float ArrowAnimDistance = 2f;
	
	protected List<tk2dSprite> selectionArrows;
	protected ISelectionViewSelectable target = null;
	protected GameObject targetGO = null;
	protected ISelectionViewSelectable oldTarget = null;
	/// <summary>
	/// Seconds added every frame to drive the arrow sway; ResetAnim sets it back to zero.
	/// </summary>
	protected float dTimeAcc = 0;
	/// <summary>
	/// Locking freezes the sway and stops the pulse; SetEnabled(true) unlocks again.
	/// </summary>
	protected bool isLocked = false;	
	protected bool useRecursiveColorTween = true;
	
	public StateMachine<States> State { get; set; }
	
	public bool UseRecursiveColorTween
	{
		set 
		{
			useRecursiveColorTween = value;
		}
		get
		{
			return useRecursiveColorTween;
		}
	}
	
	private void Awake()
	{
		State = new StateMachine<States>();
        // Intro and Moving end on their own after their set duration and fall back to Idle; Idle
        // gets no duration or follow-up here.
        State.GetState(States.Intro).StateDefaultDuration = IntroTime;
        State.GetState(States.Intro).FollowUpState = States.Idle;
        State.GetState(States.Intro).UpdateFunction = StateIntro;
		
        State.GetState(States.Idle).UpdateFunction = StateIdle;

        State.GetState(States.Moving).StateDefaultDuration = MovingTime;
        State.GetState(States.Moving).FollowUpState = States.Idle;
        State.GetState(States.Moving).UpdateFunction = StateMoving;
	}
	
	public void Init()
	{
		selectionArrows = new List<tk2dSprite>();
		for(int i = 0; i < SELECTION_ARROW_COUNT; ++i)
		{
		    GameObject arrow = GameObject.Instantiate(Prefabs.Instance.SelectionArrow);
			arrow.transform.SetParent(transform, false);
			arrow.transform.localScale = Vector3.one;
			selectionArrows.Add(arrow.GetComponent<tk2dSprite>());
			selectionArrows[i].gameObject.SetActive(false);
		}
		// Index 0 is unflipped, 1 flips x, 2 flips y and 3 flips both, matching the flag pairs
		// passed to GetArrowPosition.
		selectionArrows[1].FlipX = true;
		selectionArrows[2].FlipY = true;
		selectionArrows[3].FlipX = true;
		selectionArrows[3].FlipY = true;
	}
	
	private void Update()
	{
		dTimeAcc += Time.deltaTime;
		
		State.Update();
	}
	
	public void SetEnabled(bool enabled)
	{
        if(!enabled)
        {
		    if (targetGO != null) EndTween(targetGO);
		    targetGO = null; 
		    target = null;
		}
        else
        {
		    isLocked = false;
        }

        for (int i = 0; i < SELECTION_ARROW_COUNT; ++i)
        {
            selectionArrows[i].gameObject.SetActive(enabled);
        }
	}
		
	public void SetLocked(bool isLocked)
	{
		if (selectionArrows == null) return;
		
		this.isLocked = isLocked;
		if (isLocked) 
		{			
			if (targetGO != null) ColorTween.EndTween(targetGO, false, true);
		}
		else
		{
			StartTween();
		}
	}
	
	public void SetTarget(ISelectionViewSelectable target, bool animate)
	{			
        // The intro plays only when there was no target before.
        if(this.target == null)
        {
            State.SetState(States.Intro);
        }
		
		oldTarget = this.target;
		this.target = target;
		targetGO = ((MonoBehaviour)target).gameObject;
		SetEnabled(true);
		
		if (oldTarget != null) EndTween(((MonoBehaviour)oldTarget).gameObject);
		
		if (target != null) 
		{
			StartTween();
			for (int i = 0; i < SELECTION_ARROW_COUNT; ++i)
			{
				selectionArrows[i].transform.position = GetArrowPosition(target, i == 1 || i == 3, i == 2 || i == 3);
			}
		}
		
		// With no earlier target the intro plays instead of the move.
		if (animate && oldTarget != null)
		{
			State.SetState(States.Moving);
		}
	}
	
	protected void StartTween()
	{
		if (targetGO == null) return;
		Monster m = targetGO.GetComponent<Monster>();
		if (m != null && m.IsDead())
		{
			// Dead monsters pulse between a quarter and three quarters alpha instead of the color
			// glow.
			ColorTween.StartTween(targetGO, new Color(1f, 1f, 1, 0.25f), new Color(1f, 1f, 1, 0.75f), 0.5f, ColorTween.Type.PulseEndless, 0f, useRecursiveColorTween);
		}
		else
		{
			ColorTween.StartTween(targetGO, GlowingColor, Color.gray, 0.5f, ColorTween.Type.PulseEndless, 0.0f, useRecursiveColorTween);
		}
	}
	
	protected void EndTween(GameObject target)
	{
		if (target == null) return;
		ColorTween.EndTween(target, true, useRecursiveColorTween);
		Monster m = target.GetComponent<Monster>();
		if (m != null && m.IsDead())
		{
			// A dead monster's sprite is left fully transparent once it loses the selection.
			m.Sprite.color = new Color(1f, 1f, 1, 0);
		}
	}
	
	public void ResetAnim()
	{
		dTimeAcc = 0;
	}
	
	protected Vector3 GetArrowPosition(ISelectionViewSelectable item, bool xFlipped, bool yFlipped)
	{
		// Unflipped arrows sit on the left and bottom edges and flipped ones on the right and top,
		// with y pulled 2 units inward.
		float xFlip = xFlipped ? 1 : -1;
		float yFlip = yFlipped ? 1 : -1;
		
		Vector3 point = item.GetTargetPosition();		
		if (item.GetBoundingSprite() is tk2dSlicedSprite)
		{
			point.x += ((tk2dSlicedSprite)item.GetBoundingSprite()).dimensions.x / 2f * xFlip;
			point.y += (((tk2dSlicedSprite)item.GetBoundingSprite()).dimensions.y / 2f - 2) * yFlip;
		}
		else 
		{
			point.x += item.GetBoundingSprite().GetUntrimmedBounds().size.x / 2f * xFlip;
			point.y += (item.GetBoundingSprite().GetUntrimmedBounds().size.y / 2f - 2) * yFlip;
		}
		
		if (!isLocked && !State.IsState(States.Intro))
		{
		    // The sway runs from -0.5 to 0.5 over each AnimDuration; times ArrowAnimDistance it
		    // moves 1 unit either way. At dTimeAcc 0 the value is -0.5, so the arrows start 1 unit
		    // inward.
		    float periodicValue = -0.5f * Mathf.Cos((dTimeAcc/AnimDuration) * Mathf.PI * 2);
			point.x += periodicValue * xFlip * ArrowAnimDistance;
		}
		// Rounding keeps the arrows on whole-unit positions.
		point.x = Mathf.Round(point.x);
		point.y = Mathf.Round(point.y);
		// Arrows get a z 0.2 lower than the target point.
		point.z -= 0.2f;
		
		return point;
	}
	
	private void StateIntro()
	{			
		if (target == null) return;
		
		for (int i = 0; i < SELECTION_ARROW_COUNT; ++i)
		{
			float flipX = i == 1 || i == 3 ? 1: -1;
			// The offset shrinks from twice the first arrow's width to 0 as the state runs, so
			// left arrows start further left and right arrows further right.
			float offset = selectionArrows[0].GetBounds().size.x * flipX * (1 - State.GetTimePassedInPercent()) * 2;
			selectionArrows[i].transform.position = GetArrowPosition(target, i == 1 || i == 3, i == 2 || i == 3) + Vector3.right * offset;
		}
	}
    
	private void StateIdle()
	{
		if (target == null) return;
		
	    for(int i = 0; i < SELECTION_ARROW_COUNT; ++i)
        {
			selectionArrows[i].transform.position = GetArrowPosition(target, i == 1 || i == 3, i == 2 || i == 3);
        }
	}
	
	protected void StateMoving()
	{
		// Switched off mid-move, the arrows wait for the next target.
		if (target == null) return;

        for(int i = 0; i < SELECTION_ARROW_COUNT; ++i)
        {
            // Moving is entered only by an animated SetTarget call that had an earlier target.
            Vector3 start = GetArrowPosition(oldTarget, i == 1 || i == 3, i == 2 || i == 3);
            Vector3 to = GetArrowPosition(target, i == 1 || i == 3, i == 2 || i == 3);

            // Both ends are recomputed every frame, so the move follows a shifting target and the
            // sway.
            selectionArrows[i].transform.position = Vector3.Lerp(start, to, State.GetTimePassedInPercent());
        }
	}
}
