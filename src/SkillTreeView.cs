/*
 * One tier row of the skill tree. Init sizes the background, spreads the fixed pool of icon slots
 * around the centre and hides them all. It then fills slots from the tree's skills for that tier,
 * alternating outward from the middle, and has each icon lay itself out through SetSkill. The
 * other methods let next-tier icons find a learned parent to connect to and let callers find the
 * outermost visible slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillTreeView : MonoBehaviour
{
   public List<SkillTreeIcon> Icons;
   public tk2dSlicedSprite Background;
   public tk2dTextMesh TBD;

   public float TotalWidth
   {
      get { return Background.dimensions.x; }
   }

   public int Tier { get; protected set; }
   public int SkillCount { get; protected set; }
   public SkillTree SkillTree { get; protected set; }
   public int MaxSkills { get; protected set; }
   public Monster Monster { get; protected set; }

   // MonoBehaviour
   void Start()
   {
   }

   void Update()
   {
   }

   /// <summary>
   /// Scans from the right end when mostRight is set, otherwise from the left, and returns the
   /// first slot holding a learned skill with a lower connector.
   /// </summary>
   public Vector3 GetRelatedIconWithConnector(bool mostRight)
   {
      if (mostRight)
      {
         for (int i = Icons.Count - 1; i >= 0; --i)
         {
            if (Icons[i].Skill != null && Icons[i].Skill.Learned && Icons[i].HasLowerConnector)
            {
               return Icons[i].transform.localPosition;
            }
         }
      }
      else
      {
         for (int i = 0; i < Icons.Count; ++i)
         {
            if (Icons[i].Skill != null && Icons[i].Skill.Learned && Icons[i].HasLowerConnector)
            {
               return Icons[i].transform.localPosition;
            }
         }
      }

      return Vector3.zero;
   }

   public void Init(Monster monster, SkillTree tree, int tier, int maxSkills)
   {
      Monster = monster;
      gameObject.SetActive(true);
      Tier = tier;
      SkillTree = tree;
      MaxSkills = maxSkills;
      ClearSkills();

      TBD.gameObject.SetActive(tier >= 3);

      Vector2 backgroundSize = Background.dimensions;
      // Width is 20 per slot plus 10; e.g. 5 slots give 110.
      backgroundSize.x = maxSkills * 20 + 10;
      if (tier == 0)
      {
         backgroundSize.y = 52;
         Background.transform.localPosition = new Vector3(0, -15, 0);
      }
      else if (tier == 1)
      {
         Background.gameObject.SetActive(false);
      }
      Background.dimensions = backgroundSize;

      List<SkillTreeEntry> skills = tree.GetSkillsByTier(tier);
      SkillCount = skills.Count;
      // An odd skill count gives offset 0 and an even count gives 10, shifting every slot half a
      // spacing left; e.g. 5 slots, slot 0 with 4 skills sits at (0 - 2) * 20 - 10 = -50.
      float offset = 10 * ((skills.Count + 1) % 2);
      for (int i = 0; i < Icons.Count; ++i)
      {
         Vector3 pos = Icons[i].transform.localPosition;
         pos.x = (i - Icons.Count / 2) * 20 - offset;
         Icons[i].transform.localPosition = pos;
         Icons[i].gameObject.SetActive(false);
         Icons[i].Index = i;
         // E.g. 5 slots and 3 skills: (1 + 5 - 3) / 2 = 1, so slot 1 gets IndexOfActive 0.
         Icons[i].IndexOfActive = i - (1 + Icons.Count - SkillCount) / 2;
      }

      if (SkillCount > 0)
      {
         for (int i = 0; i < skills.Count; ++i)
         {
            SkillTreeIcon icon = GetIconForSkill(i);
            // Tier 0 skills need no prerequisite; deeper ones need one in the tier before.
            bool isLearnable = tier == 0 || tree.HasPrerequisiteSkill(skills[i].Skill, tier - 1);
            // The first skill of a tier always counts as having a follow-up.
            bool hasNextLevelSkill = i == 0 || tree.HasNextLevelSkill(skills[i].Skill, tier + 1);
            // No lower connector from tier 3 on, or when the next tier is empty.
            bool hasLowerConnector = tier < 3 && tree.GetSkillsByTier(tier + 1).Count > 0 && hasNextLevelSkill;
            icon.SetSkill(this, skills[i], tier, hasLowerConnector, isLearnable);
         }
      }
   }

   /// <summary>
   /// Clears every slot's skill, so GetRelatedIconWithConnector skips slots this Init leaves
   /// unused.
   /// </summary>
   private void ClearSkills()
   {
      for (int i = 0; i < Icons.Count; ++i)
      {
         Icons[i].Skill = null;
      }
   }

   private SkillTreeIcon GetIconForSkill(int index)
   {
      // Maps skill order outward from the centre, with direction -1 for even and +1 for odd
      // indices; with 5 slots, skills 0, 1, 2, 3 and 4 land in slots 2, 3, 1, 4 and 0.
      int direction = index % 2 * 2 - 1;
      int iconIndex = Icons.Count / 2 + (index + 1) / 2 * direction;
      return Icons[iconIndex];
   }

   /// <summary>
   /// Slots become active only in SetSkill, so this and GetRightmostActiveSkill return the
   /// outermost filled slot, or null for an empty tier.
   /// </summary>
   public SkillTreeIcon GetLeftmostActiveSkill()
   {
      for (int i = 0; i < Icons.Count; ++i)
      {
         if (Icons[i].gameObject.activeSelf)
         {
            return Icons[i];
         }
      }

      return null;
   }

   public SkillTreeIcon GetRightmostActiveSkill()
   {
      for (int i = Icons.Count - 1; i >= 0; --i)
      {
         if (Icons[i].gameObject.activeSelf)
         {
            return Icons[i];
         }
      }

      return null;
   }
}
