/*
 * Presents one row of a MenuList: a displayable's name, icon, info text and icon info, or plain
 * text, along with selectable, disabled, locked and expanded state. SetDisplayable(null) empties
 * the row, hiding it unless DisplayWhenEmpty is set. SetExpanded collapses the background and
 * centres the icon for rows outside the current column, either snapped or tweened. Every state
 * change ends in UpdateColor, which picks one of three colour tiers, and the tints rely on the
 * positions and colours recorded in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuListItem : MonoBehaviour, ISelectionViewSelectable
{
	/// <summary>
	/// Duration of the expand and collapse tweens in SetExpanded.
	/// </summary>
	protected const float ChangePositionTime = 0.08f;

	[SerializeField]
	protected tk2dTextMesh text;

	[SerializeField]
	protected tk2dSprite icon;

	[SerializeField]
	protected tk2dBaseSprite background;

	[SerializeField]
	protected tk2dTextMesh infoText;

	[SerializeField]
	protected tk2dTextMesh iconInfo;

	/// <summary>
	/// Keeps an empty slot visible and selectable, labelled "empty", instead of hiding it.
	/// </summary>
	public bool DisplayWhenEmpty;

	/// <summary>
	/// MenuList uses the expanded width for the current column and the expanded height for row
	/// spacing; the shrunk size sets the width of the other columns.
	/// </summary>
	public Vector2 ExpandedItemSize;

	public Vector2 ShrinkedItemSize;

	/// <summary>
	/// Optional; when set, it replaces the background as the sprite SelectionView aims at.
	/// </summary>
	public tk2dBaseSprite boundingSprite;

	public List<GameObject> AdditionalElements;

	public GameObject IconGO;

	public Color DisabledInfoTextCol = new Color(0.3f, 0.3f, 0.3f);

	protected bool isLocked;

	protected Vector3 originalIconPos;

	protected Vector3 originalTextPos;

	/// <summary>
	/// Filled in Awake with one entry per additional element that has a sprite or text mesh.
	/// UpdateColorBaseElements reads it by the same index, so every element needs one of the two.
	/// </summary>
	protected List<Color> AdditionalElementsOriginalColor;

	protected bool isExpanded = true;

	protected bool isSelected;

	public IMenuListDisplayable Displayable { get; protected set; }

	public tk2dTextMesh Text
	{
		get
		{
			return this.text;
		}
	}

	/// <summary>
	/// Null when the background is not a sliced sprite.
	/// </summary>
	public tk2dSlicedSprite Background
	{
		get
		{
			return this.background as tk2dSlicedSprite;
		}
	}

	public tk2dTextMesh InfoText
	{
		get
		{
			return this.infoText;
		}
	}

	public bool IsSelected
	{
		get
		{
			return this.isSelected;
		}
		set
		{
			this.isSelected = value;
		}
	}

	/// <summary>
	/// MenuList navigation skips items where this is false.
	/// </summary>
	public bool IsSelectable { get; set; }

	/// <summary>
	/// A disabled item can still be moved onto, but MenuList ignores confirm on it.
	/// </summary>
	public bool IsDisabled { get; protected set; }

	public tk2dSprite GetIcon()
	{
		return this.icon;
	}

	/// <summary>
	/// An assigned icon overrides any IconGO set in the inspector. SetExpanded and SetTextAnchor
	/// restore the positions recorded here.
	/// </summary>
	protected virtual void Awake()
	{
		this.IsSelectable = true;
		if (this.icon != null)
		{
			this.IconGO = this.icon.gameObject;
		}
		if (this.IconGO != null)
		{
			this.originalIconPos = this.IconGO.transform.localPosition;
		}
		if (this.text != null)
		{
			this.originalTextPos = this.text.transform.localPosition;
		}
		if (this.AdditionalElements.Count > 0)
		{
			this.AdditionalElementsOriginalColor = new List<Color>();
			foreach (GameObject element in this.AdditionalElements)
			{
				tk2dBaseSprite sprite = element.GetComponent<tk2dBaseSprite>();
				tk2dTextMesh textMesh = element.GetComponent<tk2dTextMesh>();
				if (sprite != null)
				{
					this.AdditionalElementsOriginalColor.Add(sprite.color);
				}
				else if (textMesh != null)
				{
					this.AdditionalElementsOriginalColor.Add(textMesh.color);
				}
			}
		}
	}

	/// <summary>
	/// With DisplayWhenEmpty, the slot stays active and selectable, and an empty one reads "empty",
	/// which needs icon to be set. Otherwise the slot is active and selectable only while it has a
	/// displayable. A given displayable's name replaces the label, and an empty icon, info text or
	/// icon info string hides that part.
	/// </summary>
	public virtual void SetDisplayable(IMenuListDisplayable displayable)
	{
		this.Displayable = displayable;
		if (this.DisplayWhenEmpty)
		{
			if (this.Displayable == null)
			{
				this.text.text = "empty";
			}
			this.icon.gameObject.SetActive(this.Displayable != null);
			this.IsSelectable = true;
			if (this.infoText != null)
			{
				this.infoText.gameObject.SetActive(this.Displayable != null);
			}
			if (this.iconInfo != null)
			{
				this.iconInfo.gameObject.SetActive(this.Displayable != null);
			}
			base.gameObject.SetActive(true);
		}
		else
		{
			base.gameObject.SetActive(this.Displayable != null);
			this.IsSelectable = (this.Displayable != null);
		}
		if (this.Displayable != null)
		{
			this.text.text = displayable.GetName();
			string icon = displayable.GetIcon();
			if (this.icon != null)
			{
				if (icon != string.Empty)
				{
					this.icon.SetSprite(icon);
					this.icon.gameObject.SetActive(true);
				}
				else
				{
					this.icon.gameObject.SetActive(false);
				}
			}
			if (this.infoText != null)
			{
				string infoText = displayable.GetInfoText();
				if (infoText != string.Empty)
				{
					this.infoText.gameObject.SetActive(true);
					this.infoText.text = infoText;
				}
				else
				{
					this.infoText.gameObject.SetActive(false);
				}
			}
			if (this.iconInfo != null)
			{
				string iconInfo = displayable.GetIconInfo();
				if (iconInfo != string.Empty)
				{
					this.iconInfo.gameObject.SetActive(true);
					this.iconInfo.text = iconInfo;
				}
				else
				{
					this.iconInfo.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Clears any displayable and hides the icon and info text; iconInfo is not touched.
	/// </summary>
	public virtual void SetText(string textValue)
	{
		this.text.text = textValue;
		this.Displayable = null;
		if (this.icon != null)
		{
			this.icon.gameObject.SetActive(false);
		}
		if (this.infoText != null)
		{
			this.infoText.gameObject.SetActive(false);
		}
		base.gameObject.SetActive(true);
		this.IsSelectable = true;
	}

	/// <summary>
	/// Centre anchoring moves the text to x 0; any other anchor puts it back at the position
	/// recorded in Awake.
	/// </summary>
	public void SetTextAnchor(TextAnchor anchor)
	{
		if (anchor == TextAnchor.MiddleCenter)
		{
			this.text.transform.localPosition = Utils.VectorChangeX(this.text.transform.localPosition, 0f);
		}
		else
		{
			this.text.transform.localPosition = this.originalTextPos;
		}
		this.text.anchor = anchor;
	}

	/// <summary>
	/// Animation is skipped when the state does not change or the object is inactive. Collapsing
	/// scales the background to zero width while shifting it by half the icon's untrimmed width,
	/// and moves the icon to the centre; expanding reverses this. The animated path needs an IconGO
	/// with a tk2dBaseSprite.
	/// </summary>
	public virtual void SetExpanded(bool expanded, bool animate = true)
	{
		if (this.isExpanded == expanded)
		{
			animate = false;
		}
		this.isExpanded = expanded;
		if (animate && base.gameObject.activeSelf)
		{
			if (expanded)
			{
				ScaleTween.StartTween(this.background.gameObject, new Vector2(0f, 1f), Vector2.one, ChangePositionTime, ScaleTween.Type.Linear, 0f);
				PositionTween.StartTween(this.background.gameObject, new Vector3(this.IconGO.GetComponent<tk2dBaseSprite>().GetUntrimmedBounds().size.x / 2f, 0f, 0f), Vector3.zero, ChangePositionTime, PositionTween.Type.Linear, 0f);
				PositionTween.StartTween(this.IconGO, Vector3.zero, this.originalIconPos, ChangePositionTime, PositionTween.Type.Linear, 0f);
			}
			else
			{
				ScaleTween.StartTween(this.background.gameObject, Vector2.one, new Vector2(0f, 1f), ChangePositionTime, ScaleTween.Type.Linear, 0f);
				PositionTween.StartTween(this.background.gameObject, Vector3.zero, new Vector3(this.IconGO.GetComponent<tk2dBaseSprite>().GetUntrimmedBounds().size.x / 2f, 0f, 0f), ChangePositionTime, PositionTween.Type.Linear, 0f);
				PositionTween.StartTween(this.IconGO, this.IconGO.transform.localPosition, Vector3.zero, ChangePositionTime, PositionTween.Type.Linear, 0f);
			}
		}
		else if (expanded)
		{
			this.background.transform.localScale = Vector3.one;
			this.background.transform.localPosition = Vector3.zero;
			if (this.IconGO != null)
			{
				this.IconGO.transform.localPosition = this.originalIconPos;
			}
		}
		else
		{
			this.background.transform.localScale = new Vector3(0f, 1f, 1f);
			if (this.IconGO != null)
			{
				this.IconGO.transform.localPosition = Vector3.zero;
			}
		}
		this.UpdateColor();
	}

	public tk2dBaseSprite GetBoundingSprite()
	{
		if (this.boundingSprite != null)
		{
			return this.boundingSprite;
		}
		return this.background;
	}

	public virtual Vector3 GetTargetPosition()
	{
		return this.GetBoundingSprite().transform.position;
	}

	public virtual void SetDisabled(bool disabled)
	{
		this.IsDisabled = disabled;
		this.UpdateColor();
	}

	public virtual void SetLocked(bool isLocked)
	{
		this.isLocked = isLocked;
		this.UpdateColor();
	}

	/// <summary>
	/// Three tiers: darkest when locked, or when collapsed and disabled; dimmer when only disabled
	/// or only collapsed; Color.gray otherwise. Disabled items always give the info text
	/// DisabledInfoTextCol.
	/// </summary>
	protected virtual void UpdateColor()
	{
		if (this.isLocked || (!this.isExpanded && this.IsDisabled))
		{
			if (this.IsDisabled)
			{
				this.UpdateColorForElement(this.infoText, this.DisabledInfoTextCol);
			}
			else
			{
				this.UpdateColorForElement(this.infoText, new Color(0.15f, 0.15f, 0.15f));
			}
			this.UpdateColorBaseElements(new Color(0.2f, 0.2f, 0.2f));
			this.UpdateColorForElement(this.text, new Color(0.15f, 0.15f, 0.15f));
			this.UpdateColorForElement(this.background, new Color(0.35f, 0.35f, 0.35f));
		}
		else if (this.IsDisabled || !this.isExpanded)
		{
			if (this.IsDisabled)
			{
				this.UpdateColorForElement(this.infoText, this.DisabledInfoTextCol);
			}
			else
			{
				this.UpdateColorForElement(this.infoText, new Color(0.3f, 0.3f, 0.3f));
			}
			this.UpdateColorBaseElements(new Color(0.3f, 0.3f, 0.3f));
			this.UpdateColorForElement(this.text, new Color(0.3f, 0.3f, 0.3f));
			this.UpdateColorForElement(this.background, Color.gray);
		}
		else
		{
			this.UpdateColorForElement(this.infoText, Color.gray);
			this.UpdateColorBaseElements(Color.gray);
			this.UpdateColorForElement(this.text, Color.gray);
			this.UpdateColorForElement(this.background, Color.gray);
		}
	}

	protected virtual void UpdateColorBaseElements(Color color)
	{
		this.UpdateColorForElement(this.icon, color);
		this.UpdateColorForElement(this.iconInfo, color);
		for (int i = 0; i < this.AdditionalElements.Count; i++)
		{
			// The tint is multiplied by the original colour and by 2, so Color.gray, at 0.5 per
			// channel, gives back each element's original RGB.
			this.UpdateColorForElement(this.AdditionalElements[i].GetComponent<tk2dBaseSprite>(), color * this.AdditionalElementsOriginalColor[i] * 2f);
			this.UpdateColorForElement(this.AdditionalElements[i].GetComponent<tk2dTextMesh>(), color * this.AdditionalElementsOriginalColor[i] * 2f);
		}
	}

	protected virtual void UpdateColorForElement(MonoBehaviour element, Color color)
	{
		if (element == null)
		{
			return;
		}
		if (element is tk2dTextMesh)
		{
			((tk2dTextMesh)element).color = color;
		}
		else if (element is tk2dBaseSprite)
		{
			((tk2dBaseSprite)element).color = color;
		}
		// Any colour but Color.gray adds a ColorTweenOverwriter to the object; gray disables it.
		if (color != Color.gray)
		{
			ColorTweenOverwriter.Add(element.gameObject, false);
		}
		else
		{
			ColorTweenOverwriter.Disable(element.gameObject, false);
		}
	}
}
