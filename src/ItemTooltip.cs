/*
 * Tooltip that slides up into its starting position when shown and slides down when closed,
 * filling its texts from an item. Weapons show their attack and magic values with the weapon
 * description. Any other item shows the plain description instead. Passing null to Open closes the
 * tooltip.
 */
using UnityEngine;

public class ItemTooltip : MonoBehaviour
{
	public tk2dSlicedSprite Root;
	public tk2dSprite Icon;
	public tk2dSprite AttackIcon;
	public tk2dSprite MagicIcon;
	public tk2dTextMesh Name;
	public tk2dTextMesh Description;
	public tk2dTextMesh DescriptionWeapon;
	public tk2dTextMesh AttackValue;
	public tk2dTextMesh MagicValue;
	public tk2dTextMesh ItemType;
	public float AdditionalCloseOffset;
	
	/// <summary>
	/// Local position captured in Awake; every slide tween starts or ends relative to it.
	/// </summary>
	private Vector3 originPos;
	private bool isVisible;
	
	public void Open(BaseItem item)
	{
		if (item == null) 
		{
			Close();
			return;
		}
		gameObject.SetActive(true);
		
		// It slides in only when hidden, so switching items while it is open just refreshes the
		// texts.
		if(!isVisible)
		{
			Vector3 startPos = originPos;
			// The start is -135 minus half the tooltip height; for example, a height of 100 starts
			// at y -185.
			startPos.y = -135f - Root.dimensions.y/2f;
			
			PositionTween.StartTween(gameObject, startPos, originPos, 0.1f, PositionTween.Type.Linear, 0);
		}
		isVisible = true;
		
		if (Icon != null) 
		{
			Icon.SetSprite(item.GetIcon());
		}
		
		if (Name != null) Name.text = item.GetName();
		
		if (ItemType != null) ItemType.text = item.GetItemType();
		
		if (item is Equipment && ((Equipment)item).Type == Equipment.EquipmentType.Weapon)
		{
			Equipment equipmentWeapon = (Equipment) item;
			AttackIcon.gameObject.SetActive(true);
			MagicIcon.gameObject.SetActive(true);
			DescriptionWeapon.gameObject.SetActive(true);
			Description.gameObject.SetActive(false);
		

			AttackValue.text = equipmentWeapon.Attack.ToString();
			MagicValue.text  = equipmentWeapon.Magic.ToString();
			DescriptionWeapon.text =  equipmentWeapon.GetTooltip();
	    }		
		else
		{	
			AttackIcon.gameObject.SetActive(false);
			MagicIcon.gameObject.SetActive(false);
			DescriptionWeapon.text = string.Empty;
			DescriptionWeapon.gameObject.SetActive(false);
			Description.gameObject.SetActive(true);
		
		    Description.text  = item.GetTooltip();
	    }
	}
	
	public void Close()
	{		
		if(isVisible) 
		{
			Vector3 endPos = originPos;
			// Slides down by the tooltip height, adjusted by AdditionalCloseOffset; the object
			// itself stays active.
			endPos.y += - Root.dimensions.y + AdditionalCloseOffset;
			PositionTween.StartTween(gameObject, originPos, endPos, 0.1f, PositionTween.Type.Linear, 0);
			isVisible = false;
		}
	}
	
	private void Awake()
	{
		originPos = transform.localPosition;
	}
	
	private void Start () 
	{
		// Starts hidden; the first Open call activates it.
		gameObject.SetActive(false);
	}
	
	private void Update ()
	{
	}
}
