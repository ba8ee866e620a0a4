/*
 * One slot in a tier row of the skill tree. SkillTreeView.Init calls SetSkill, which binds a skill
 * and decides whether it is learnable from the prerequisite flag and the monster's level. SetSkill
 * also lays out and colours the connector lines to the tiers above and below, sizing the
 * horizontal one to reach the position the previous tier's view reports for a learned parent.
 * UpdateColor sets the icon's look once per SetSkill. Update then repaints the outline and the lit
 * connectors in the learned colour each frame.
 */
using System;
using UnityEngine;

public class SkillTreeIcon : MonoBehaviour, ISelectionViewSelectable
{
   public tk2dSprite Icon;
   public tk2dTiledSprite UpperConnector;
   public tk2dTiledSprite LowerConnector;
   public tk2dTiledSprite HorizontalConnector;
   public tk2dSlicedSprite Outline;
   public tk2dTextMesh Level;

   public SkillTreeEntry Skill { get; set; }
   public SkillTreeView SkillTreeView { get; protected set; }
   /// <summary>
   /// Slot position in the owning view's Icons list, set by Init; it also decides which way the
   /// parent search in SetSkill scans.
   /// </summary>
   public int Index { get; set; }
   /// <summary>
   /// Set by Init as the slot index shifted left by half the unused slots.
   /// </summary>
   public int IndexOfActive { get; set; }
   /// <summary>
   /// True only when the caller's prerequisite flag holds and the monster meets GetRequiredLevel
   /// for this tier.
   /// </summary>
   public bool IsLearnable { get; protected set; }
   public bool HasLowerConnector { get; protected set; }
   /// <summary>
   /// Set by SetSkill when any skill in the next tier is learned; Update then paints the lower
   /// connector in the learned colour.
   /// </summary>
   public bool HasLowerSkillLearned { get; protected set; }
	
	//	MonoBehaviour -------------------------
	void Start()
   {
	}
	
	void Update()
   {
      float woff = 0.5f + 0.5f * Mathf.Sin(Time.time * 3 + Index);

      if (Skill != null && Skill.Learned)
      {
         ColorTween colTween = GetComponent<ColorTween>();
         if (colTween != null && colTween.enabled == false)
         {
         }

         Outline.color = GameDefines.GetLearnedSkillColor();

         if (HasLowerSkillLearned)
         {
            LowerConnector.color = GameDefines.GetLearnedSkillColor();
         }
      }

      // The upper connector is active only for tiers above 0, as SetSkill sets it.
      if (UpperConnector.gameObject.activeSelf)
      {
         if (IsLearnable && Skill.Learned)
         {
            UpperConnector.color = GameDefines.GetLearnedSkillColor();
            HorizontalConnector.color = GameDefines.GetLearnedSkillColor();
         }
      }
	}


   public void SetSkill(SkillTreeView skillTreeView, SkillTreeEntry skill, int tier, bool hasLowerConnector, bool isLearnable)
   {
      SkillTreeView = skillTreeView;
      Skill = skill;
      // GetRequiredLevel reads SkillTreeView.Tier, so SkillTreeView has to be assigned first, as
      // it is above.
      IsLearnable = isLearnable && SkillTreeView.Monster.Level >= GetRequiredLevel();
      HasLowerConnector = hasLowerConnector;
      HasLowerSkillLearned = false;
      BaseAction action = skill.Skill as BaseAction;

      if (action != null)
      {
         Level.text = action.GetIconInfo();
         Level.gameObject.SetActive(true);
      }
      else
      {
         Level.gameObject.SetActive(false);
      }

      // Tier 0 gets a fixed 2 by 6 lower connector; other tiers keep the size they already have.
      if (tier == 0)
      {
         LowerConnector.dimensions = new Vector2(2, 6);
      }

      if (hasLowerConnector)
      {
         // Any learned skill in the whole next tier counts, not only one that depends on this
         // skill.
         foreach (SkillTreeEntry lowerSkill in SkillTreeView.SkillTree.GetSkillsByTier(tier + 1))
         {
            if (lowerSkill.Learned)
            {
               HasLowerSkillLearned = true;
               break;
            }
         }
      }

      if (skill != null)
      {
         gameObject.SetActive(true);
         Icon.SetSprite(skill.Skill.GetIcon());
         UpdateColor();
      }

      UpperConnector.gameObject.SetActive(tier != 0);
      HorizontalConnector.gameObject.SetActive(tier != 0);
      LowerConnector.gameObject.SetActive(hasLowerConnector);
      // The lower connector is lit only when this skill is learned and the level requirement is
      // met. The two lines below use the raw isLearnable argument, without that level check.
      LowerConnector.color = skill.Learned && SkillTreeView.Monster.Level >= GetRequiredLevel() ? new Color(0.3f, 0.3f, 0.3f) : new Color(0.12f, 0.15f, 0.18f);
      HorizontalConnector.color = isLearnable ? new Color(0.3f, 0.3f, 0.3f) : new Color(0.12f, 0.15f, 0.18f);
      UpperConnector.color = isLearnable ? new Color(0.3f, 0.3f, 0.3f) : new Color(0.12f, 0.15f, 0.18f);
      
      // Learned connectors go to z 0.2 and learnable ones to 0.25. For the rest, the horizontal
      // line goes to 0.26 against 0.25 for the upper one.
      if (skill.Learned)
      {
         UpperConnector.transform.localPosition = Utils.VectorChangeZ(UpperConnector.transform.localPosition, 0.2f);
         HorizontalConnector.transform.localPosition = Utils.VectorChangeZ(HorizontalConnector.transform.localPosition, 0.2f);
      }
      else if (IsLearnable)
      {
         UpperConnector.transform.localPosition = Utils.VectorChangeZ(UpperConnector.transform.localPosition, 0.25f);
         HorizontalConnector.transform.localPosition = Utils.VectorChangeZ(HorizontalConnector.transform.localPosition, 0.25f);
      }
      else
      {
         UpperConnector.transform.localPosition = Utils.VectorChangeZ(UpperConnector.transform.localPosition, 0.25f);
         HorizontalConnector.transform.localPosition = Utils.VectorChangeZ(HorizontalConnector.transform.localPosition, 0.26f);
      }

      if (HasLowerSkillLearned)
      {
         LowerConnector.transform.localPosition = Utils.VectorChangeZ(LowerConnector.transform.localPosition, 0.2f);
      }
      else
      {
         LowerConnector.transform.localPosition = Utils.VectorChangeZ(LowerConnector.transform.localPosition, 0.25f);
      }

      if (tier != 0)
      {
         // Index below 2 links to the rightmost learned parent with a connector, otherwise the
         // leftmost, so the line reaches towards the middle, where each tier's first entry, the
         // usual prerequisite, stands; Vector3.zero (the middle) comes back when none exists.
         Vector3 otherPos = UIController.Instance.IngameMenu.Skills.GetFullSkillTreeView(SkillTreeView).GetByTier(tier - 1).GetRelatedIconWithConnector(Index < 2);
         // Width spans the horizontal gap plus 2; e.g. a parent at x -20 and this icon at x 20
         // give a width of 42.
         HorizontalConnector.dimensions = new Vector3(Mathf.Abs(otherPos.x - transform.localPosition.x) + 2, 2); 
         // With the parent to the left, the line's right end is pinned at local x 1 and the line
         // extends left by its width; the else branch mirrors this at x -1.
         if (otherPos.x < transform.localPosition.x)
         {
            HorizontalConnector.anchor = tk2dSprite.Anchor.MiddleRight;
            HorizontalConnector.transform.localPosition = Utils.VectorChangeX(HorizontalConnector.transform.localPosition, 1);
         }
         else
         {
            HorizontalConnector.anchor = tk2dSprite.Anchor.MiddleLeft;
            HorizontalConnector.transform.localPosition = Utils.VectorChangeX(HorizontalConnector.transform.localPosition, -1);
         }
      }
   }

   /// <summary>
   /// Level needed for the owning view's tier: 0 for tiers 0 and 1, 10 for tier 2, 20 for tier 3,
   /// 30 for tier 4, and 0 for any other tier.
   /// </summary>
   public int GetRequiredLevel()
   {
      switch (SkillTreeView.Tier)
      {
         case 0:
         case 1:
            return 0;
         case 2:
            return 10;
         case 3:
            return 20;
         case 4:
            return 30;
      }

      return 0;
   }

   /// <summary>
   /// Learned icons show in gray with their outline on, learnable ones darker, and the rest darker
   /// still and mostly transparent.
   /// </summary>
   public void UpdateColor()
   {
      Outline.gameObject.SetActive(Skill.Learned);
      if (Skill.Learned)
      {
         Icon.color = Color.gray;
         Level.color = Color.gray;
      }
      else if (IsLearnable)
      {
         Icon.color = new Color(0.25f, 0.25f, 0.25f);
         Level.color = new Color(0.25f, 0.25f, 0.25f);
      }
      else
      {
         Icon.color = new Color(0.25f, 0.25f, 0.25f, 0.15f);
         Level.color = new Color(0.25f, 0.25f, 0.3f, 0.20f);
      }

      ColorTweenOverwriter.Add(Icon.gameObject, false);
   }

   /// <summary>
   /// This and GetTargetPosition serve ISelectionViewSelectable, giving this slot's icon sprite and
   /// world position.
   /// </summary>
   public tk2dBaseSprite GetBoundingSprite()
   {
      return Icon;
   }

   public  Vector3 GetTargetPosition()
   {
      return transform.position;
   }
}
