/*
 * Shows a monster's status effects with one buff icon, one debuff icon and a row of special-buff
 * views, driven by callbacks that Init attaches to the monster's BuffManager. A newly added buff
 * or debuff is highlighted with a pulse and sound for 0.5 seconds. Additions that arrive during a
 * highlight wait in a queue. After a highlight, the same effect is shown plainly for 1 second,
 * then Update moves on to the next active type in enum order. Awake must run before any display
 * call, because it records the icon positions that UpdateBuffPositions lays out from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuffView : MonoBehaviour 
{
	public tk2dSprite BuffIcon;
	public tk2dSprite DebuffIcon;
	public tk2dTextMesh DebuffStacks;
	public GameObject SpecialBuffPrefab;
	public GameObject SpecialBuffRoot;

	/// <summary>
	/// Set by Init; every callback and the cycling code read the BuffManager through it, so nothing
	/// works before Init.
	/// </summary>
	private Monster monster;

	/// <summary>
	/// Starts at the first enum value; OnBuffRemoved and the cycling search compare against and
	/// step from this value.
	/// </summary>
	private BuffManager.BuffType currentDisplayedBuff;
	private BuffManager.DebuffType currentDisplayedDebuff;

	private bool isDisplayingHighlightedBuff;
	private bool isDisplayingHighlightedDebuff;

	/// <summary>
	/// Each timer counts down in Update only while above zero, so at zero that icon stays as it is
	/// until a callback calls DisplayBuff or DisplayDebuff.
	/// </summary>
	const float BuffDisplayTime = 1.0f;
	const float HighlightDisplayTime = 0.5f;
	private float CurrentBuffDisplayTimer = 0.0f;
	private float CurrentDebuffDisplayTimer = 0.0f;

	/// <summary>
	/// First-in, first-out list of buff types added while a highlight was showing; Update shows one
	/// each time the timer runs out.
	/// </summary>
	private List<BuffManager.BuffType> highlightQueue = new List<BuffManager.BuffType>();

	/// <summary>
	/// Records the stack count at the moment the debuff was added, so a delayed highlight shows the
	/// count from that time rather than the current one.
	/// </summary>
	private struct DebuffQueueEntry
	{
		public BuffManager.DebuffType DebuffType;
		public int stackCount;
	}
	private List<DebuffQueueEntry> debuffHighlightQueue = new List<DebuffQueueEntry>();

	private Vector3 originalBuffPos;
	private Vector3 originalDebuffPos;

	private List<SpecialBuffView> specialBuffs = new List<SpecialBuffView>();

	/// <summary>
	/// Plain assignment replaces any handler already on the BuffManager, so only the view
	/// initialised last receives its events.
	/// </summary>
	public void Init(Monster monster)
	{
		this.monster = monster;

		monster.BuffManager.OnBuffAdded = OnBuffAdded;
		monster.BuffManager.OnBuffRemoved = OnBuffRemoved;
		monster.BuffManager.OnDebuffAdded = OnDebuffAdded;
		monster.BuffManager.OnDebuffRemoved = OnDebuffRemoved;
		monster.BuffManager.OnSpecialBuffsChanged = OnSpecialBuffsChanged;

		BuffIcon.gameObject.SetActive(false);
		DebuffIcon.gameObject.SetActive(false);
	}

	/// <summary>
	/// Reverse order destroys each special view before the list is cleared; no BuffManager handlers
	/// are detached here.
	/// </summary>
	public void CleanUp()
	{
		CurrentBuffDisplayTimer = 0.0f;
		CurrentDebuffDisplayTimer = 0.0f;
		isDisplayingHighlightedBuff = false;
		isDisplayingHighlightedDebuff = false;
		highlightQueue.Clear();
		debuffHighlightQueue.Clear();

		for (int i = specialBuffs.Count - 1; i >= 0; --i)
		{
			Destroy(specialBuffs[i].gameObject);
		}
		specialBuffs.Clear();
	}

	/// <summary>
	/// With both icons showing, each sits at its recorded spot. A single icon is centred at the
	/// midpoint of the two spots. The special row sits at y 20 above a visible icon, or drops to y
	/// 8 when neither icon shows.
	/// </summary>
	protected void UpdateBuffPositions()
	{
		if (BuffIcon.gameObject.activeSelf && DebuffIcon.gameObject.activeSelf)
		{
			BuffIcon.transform.localPosition = originalBuffPos;
			DebuffIcon.transform.localPosition = originalDebuffPos;
		}
		else if (BuffIcon.gameObject.activeSelf)
		{
			BuffIcon.transform.localPosition = (originalBuffPos + originalDebuffPos) / 2;
		}
		else if (DebuffIcon.gameObject.activeSelf)
		{
			DebuffIcon.transform.localPosition = (originalBuffPos + originalDebuffPos) / 2;
		}

		if (BuffIcon.gameObject.activeSelf || DebuffIcon.gameObject.activeSelf)
		{
			SpecialBuffRoot.transform.localPosition = new Vector3(0, 20);
		}
		else
		{
			SpecialBuffRoot.transform.localPosition = new Vector3(0, 8);
		}
	}

	/// <summary>
	/// Runs in three passes. It creates views for new special buffs, destroys views whose buff type
	/// the manager no longer reports, then pulses any view whose shown stacks differ and lays it
	/// out by index and count.
	/// </summary>
	public void OnSpecialBuffsChanged()
	{
		foreach (SpecialBuff specialBuff in monster.BuffManager.SpecialBuffs)
		{
			GetSpecialBuffView(specialBuff);
		}

		// Iterating backwards keeps RemoveAt from skipping the element that shifts into the freed
		// index.
		for (int i = specialBuffs.Count - 1; i >= 0; --i)
		{
			if (monster.BuffManager.GetSpecialBuff(specialBuffs[i].SpecialBuff.BuffType) == null)
			{
				Destroy(specialBuffs[i].gameObject);
				specialBuffs.RemoveAt(i);
			}
		}

		for (int i = specialBuffs.Count - 1; i >= 0; --i)
		{
			if (specialBuffs[i].VisibleStacks != specialBuffs[i].SpecialBuff.Stacks)
			{
				ScaleTween.StartTween(specialBuffs[i].gameObject, Vector2.one, Vector2.one * 2, 0.5f, ScaleTween.Type.PulseOnce);
				GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXBuffApply, 0.35f);
			}
			specialBuffs[i].UpdateVisuals(i, specialBuffs.Count);
		}

		UpdateBuffPositions();
	}

	/// <summary>
	/// Views are matched to buffs by reference. A missing view is created under SpecialBuffRoot
	/// with its local transform kept (worldPositionStays false).
	/// </summary>
	private SpecialBuffView GetSpecialBuffView(SpecialBuff specialBuff)
	{
		foreach (SpecialBuffView view in specialBuffs)
		{
			if (view.SpecialBuff == specialBuff)
			{
				return view;
			}
		}

		SpecialBuffView newView = Instantiate(SpecialBuffPrefab).GetComponent<SpecialBuffView>();
		newView.transform.SetParent(SpecialBuffRoot.transform, false);
		newView.SpecialBuff = specialBuff;
		specialBuffs.Add(newView);
		return newView;
	}

	/// <summary>
	/// A highlight in progress is never interrupted; the new type waits in the queue and shows when
	/// the current timer runs out.
	/// </summary>
	public void OnBuffAdded(BuffManager.BuffType buffType)
	{
		if (isDisplayingHighlightedBuff)
		{
			highlightQueue.Add(buffType);
		}
		else
		{
			DisplayBuff(buffType, true);
		}
	}

	/// <summary>
	/// Removing a type that is not on screen changes nothing here; the cycle skips it later because
	/// HasBuff returns false.
	/// </summary>
	public void OnBuffRemoved(BuffManager.BuffType buffType)
	{
		if (currentDisplayedBuff == buffType)
		{
			if (monster.BuffManager.HasAnyBuffs())
			{
				DisplayNextBuff((int)currentDisplayedBuff);
			}
			else
			{
				BuffIcon.gameObject.SetActive(false);
				UpdateBuffPositions();
			}
		}
	}

	/// <summary>
	/// The highlight gets the shorter 0.5 s timer; a plain display holds for 1 s before Update
	/// cycles.
	/// </summary>
	private void DisplayBuff(BuffManager.BuffType buffType, bool highlight)
	{
		BuffIcon.gameObject.SetActive(true);
		currentDisplayedBuff = buffType;
		isDisplayingHighlightedBuff = highlight;

		BuffIcon.SetSprite(BuffManager.GetBuffIcon(buffType));

		if (highlight)
		{
			ScaleTween.StartTween(BuffIcon.gameObject, Vector2.one, Vector2.one * 2, 0.5f, ScaleTween.Type.PulseOnce);
			GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXBuffApply, 0.35f);
			CurrentBuffDisplayTimer = HighlightDisplayTime;
		}
		else
		{
			CurrentBuffDisplayTimer = BuffDisplayTime;
		}

		UpdateBuffPositions();
	}

	/// <summary>
	/// The stack count is read now in both branches, so the queued entry and the immediate display
	/// agree on the count at the time the debuff was added.
	/// </summary>
	public void OnDebuffAdded(BuffManager.DebuffType debuffType)
	{
		if (isDisplayingHighlightedDebuff)
		{
			DebuffQueueEntry entry;
			entry.DebuffType = debuffType;
			entry.stackCount = monster.BuffManager.GetDebuffStackCount(debuffType);
			debuffHighlightQueue.Add(entry);
		}
		else
		{
			DisplayDebuff(debuffType, true, monster.BuffManager.GetDebuffStackCount(debuffType));
		}
	}

	public void OnDebuffRemoved(BuffManager.DebuffType debuffType)
	{
		if (currentDisplayedDebuff == debuffType)
		{
			if (monster.BuffManager.HasAnyDebuffs())
			{
				DisplayNextDebuff((int)currentDisplayedDebuff);
			}
			else
			{
				DebuffIcon.gameObject.SetActive(false);
				UpdateBuffPositions();
			}
		}
	}

	/// <summary>
	/// A stackCount of 0 or below leaves the stack label untouched, which is how Update's -1 keeps
	/// the count from the highlight. The label shows only above one, so 3 stacks shows "3" and 1
	/// stack hides it.
	/// </summary>
	private void DisplayDebuff(BuffManager.DebuffType debuffType, bool highlight, int stackCount)
	{
		DebuffIcon.gameObject.SetActive(true);
		currentDisplayedDebuff = debuffType;
		isDisplayingHighlightedDebuff = highlight;

		DebuffIcon.SetSprite(BuffManager.GetDebuffIcon(debuffType));
		if (stackCount > 0)
		{
			DebuffStacks.gameObject.SetActive(stackCount > 1);
			DebuffStacks.text = stackCount.ToString();
		}

		if (highlight)
		{
			ScaleTween.StartTween(DebuffIcon.gameObject, Vector2.one, Vector2.one * 2, 0.5f, ScaleTween.Type.PulseOnce);
			GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXDebuffApply, 0.6f);
			CurrentDebuffDisplayTimer = HighlightDisplayTime;
		}
		else
		{
			CurrentDebuffDisplayTimer = BuffDisplayTime;
		}

		UpdateBuffPositions();
	}

	private void Awake()
	{
		originalBuffPos = BuffIcon.transform.localPosition;
		originalDebuffPos = DebuffIcon.transform.localPosition;
	}

	/// <summary>
	/// When a timer expires there are three outcomes. A queued highlight comes first. Otherwise a
	/// highlighted type is shown again as a plain display for 1 s. Otherwise the view moves on to
	/// the next active type.
	/// </summary>
	private void Update() 
	{
		if (CurrentBuffDisplayTimer > 0)
		{
			CurrentBuffDisplayTimer -= Time.deltaTime;
			if (CurrentBuffDisplayTimer <= 0)
			{
				if (highlightQueue.Count > 0)
				{
					DisplayBuff(highlightQueue[0], true);
					// The head entry is removed only after it is displayed; DisplayBuff sets
					// isDisplayingHighlightedBuff, so further additions keep queueing.
					highlightQueue.RemoveAt(0);
				}
				else if (isDisplayingHighlightedBuff)
				{
					DisplayBuff(currentDisplayedBuff, false);
				}
				else
				{
					DisplayNextBuff((int)currentDisplayedBuff);
				}
			}
		}

		if (CurrentDebuffDisplayTimer > 0)
		{
			CurrentDebuffDisplayTimer -= Time.deltaTime;
			if (CurrentDebuffDisplayTimer <= 0)
			{
				if (debuffHighlightQueue.Count > 0)
				{
					DisplayDebuff(debuffHighlightQueue[0].DebuffType, true, debuffHighlightQueue[0].stackCount);
					debuffHighlightQueue.RemoveAt(0);
				}
				else if (isDisplayingHighlightedDebuff)
				{
					DisplayDebuff(currentDisplayedDebuff, false, -1);
				}
				else
				{
					DisplayNextDebuff((int)currentDisplayedDebuff);
				}
			}
		}
	}

	/// <summary>
	/// Steps through enum indices and wraps to 0 at BuffTypeCount. With buffs A and C active in
	/// order A, B, C, a call from A tries B, finds it absent, recurses, and shows C. If only the
	/// current type is active, the search wraps back to it and its 1 s timer restarts.
	/// </summary>
	private void DisplayNextBuff(int currentBuff)
	{
		if (!monster.BuffManager.HasAnyBuffs())
		{
			BuffIcon.gameObject.SetActive(false);
			UpdateBuffPositions();
			return;
		}

		int nextBuff = currentBuff + 1;
		if (nextBuff >= BuffManager.BuffTypeCount)
		{
			nextBuff = 0;
		}

		if (monster.BuffManager.HasBuff((BuffManager.BuffType)nextBuff))
		{
			DisplayBuff((BuffManager.BuffType)nextBuff, false);
		}
		else
		{
			DisplayNextBuff(nextBuff);
		}
	}

	/// <summary>
	/// Same wrapping search as DisplayNextBuff, over DebuffTypeCount. The found debuff's current
	/// stack count is passed so the label stays up to date while the view cycles.
	/// </summary>
	private void DisplayNextDebuff(int currentDebuff)
	{
		if (!monster.BuffManager.HasAnyDebuffs())
		{
			DebuffIcon.gameObject.SetActive(false);
			UpdateBuffPositions();
			return;
		}

		int nextDebuff = currentDebuff + 1;
		if (nextDebuff >= BuffManager.DebuffTypeCount)
		{
			nextDebuff = 0;
		}

		if (monster.BuffManager.HasDebuff((BuffManager.DebuffType)nextDebuff))
		{
			BuffManager.DebuffType debuffType = (BuffManager.DebuffType)nextDebuff;
			DisplayDebuff(debuffType, false, monster.BuffManager.GetDebuffStackCount(debuffType));
		}
		else
		{
			DisplayNextDebuff(nextDebuff);
		}
	}
}
