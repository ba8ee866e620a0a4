/*
 * Displays one monster's skill trees, each split into five tier rows, plus a row of its base
 * skills that are not BaseAction components, and lets the player move a highlight over them, learn
 * tree skills and switch monsters. Open and SelectMonster rebuild the layout, reusing pooled tier
 * views and base skill icons and hiding any left over from a monster with more. Update then turns
 * pressed or held directions into moves through GetNextSkillVertically and
 * GetNextSkillHorizontaly. Every move goes through SelectSkill, which keeps CurrentSelected, the
 * SelectionView highlight and the SkillTooltip in step. Learning is confirmed through a popup
 * whose callback, LearnSkill, refreshes the affected tiers, the skill points and the stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillMenu : MonoBehaviour
{
    /// <summary>
    /// Instantiated once per tier view by CreateNewSkillTreeView, which reads a SkillTreeView
    /// component from it.
    /// </summary>
    public GameObject SkillBackgroundPrefab;

    /// <summary>
    /// Instantiated by SetupBaseSkills only when the pooled BaseSkills list runs short; it needs a
    /// BaseSkillIcon component.
    /// </summary>
    public GameObject BaseSkillPrefab;
    public GameObject SkillTreeRoot;
    public UIOpeningAnim OpeningAnim;
    public GameObject TierCaptions;
    public GameObject MonsterData;

    public tk2dSlicedSprite Header;

    public tk2dSprite Monster;
    public tk2dSpriteAnimator Animator;

    public tk2dTextMesh Level;
    public tk2dTextMesh Skillpoints;

    public tk2dSlicedSprite Background;

    public GameObject BaseSkillsContainer;

    public SkillTooltip Tooltip;
    public tk2dTextMesh Name;
    public BaseStatsView BaseStatsView;

    /// <summary>
    /// Lower bound for the frame width only; see SetupPositions.
    /// </summary>
    public float MinWidth;

    public tk2dTextMesh CurrentAttack;
    public tk2dTextMesh CurrentMagic;
    public tk2dTextMesh CurrentDefense;
    public tk2dTextMesh CurrentHealth;
    public tk2dTextMesh CurrentMana;
    public tk2dTextMesh CurrentCritChance;
    public tk2dTextMesh CurrentCritDmg;
    public tk2dTextMesh CurrentManaRegen;

    private Monster monster;

    /// <summary>
    /// Pool of tier-view groups, grown by SetupSkillTree and never shrunk; only the first
    /// skillTreeCount entries belong to the current monster.
    /// </summary>
    private List<FullSkillTreeView> TreeViews = new List<FullSkillTreeView>();
    /// <summary>
    /// Pool of base skill icons; only the first baseSkillCount are in use, kept in row order, which
    /// navigation relies on through IndexOf.
    /// </summary>
    private List<BaseSkillIcon> BaseSkills = new List<BaseSkillIcon>();
    private int baseSkillCount = 0;
    private int skillTreeCount = 0;

    private ISelectionViewSelectable CurrentSelected;

    private SelectionView selectionView;

    private bool isSelecting;
    /// <summary>
    /// Seconds left before Update makes the first selection after Open; zero or below means no
    /// countdown is running.
    /// </summary>
    private float selectDelay;

    /// <summary>
    /// Last frame's direction on each axis and how long it has been held, used by Update for key
    /// repeat; SelectSkill also pulls both timers back.
    /// </summary>
    private int previousVerticalDir = 0;
    private int previousHorizontalDir = 0;
    private float continuousInputTime = 0;
    private float continuousInputTimeHorizontaly = 0;

    private MonsterVisuals monsterVisuals;

    /// <summary>
    /// Groups the five tier views of one skill tree, with tier 0 held in Tier1. As a struct holding
    /// only references, a copy such as the one taken in SetupPositions still moves the same view
    /// objects.
    /// </summary>
    public struct FullSkillTreeView
    {
        public SkillTreeView Tier1;
        public SkillTreeView Tier2;
        public SkillTreeView Tier3;
        public SkillTreeView Tier4;
        public SkillTreeView Tier5;

        /// <summary>
        /// Any tier outside 0 to 4 falls back to Tier1 rather than failing.
        /// </summary>
        public SkillTreeView GetByTier(int tier)
        {
            switch (tier)
            {
                case 0: return Tier1;
                case 1: return Tier2;
                case 2: return Tier3;
                case 3: return Tier4;
                case 4: return Tier5;
            }
            return Tier1;
        }

        /// <summary>
        /// Moves every tier view to the same local x, keeping y and z, so the tiers stay stacked in
        /// one column.
        /// </summary>
        public void SetXPos(float newPos)
        {
            for (int i = 0; i < SkillTree.TierCount; i++)
            {
                SkillTreeView s = GetByTier(i);
                Vector3 pos = s.transform.localPosition;
                pos.x = newPos;
                s.transform.localPosition = pos;
            }
        }
    }

    private void Awake()
    {
        // The highlight and the monster visuals are added at runtime, so they exist before Start
        // and Open use them.
        selectionView = gameObject.AddComponent<SelectionView>();
        selectionView.UseRecursiveColorTween = false;
        monsterVisuals = Monster.gameObject.AddComponent<MonsterVisuals>();

        // Activating the tooltip here lets its own Awake record its resting position before its
        // Start hides it again.
        Tooltip.gameObject.SetActive(true);
    }

    // Use this for initialization
    private void Start()
    {
        gameObject.SetActive(false);
        selectionView.Init();
    }

    // Update is called once per frame
    private void Update()
    {
        // The countdown set by Open runs before the input check below, so the first selection
        // appears even while menu input is blocked.
        if (selectDelay > 0)
        {
            selectDelay -= Time.deltaTime;

            if (selectDelay <= 0)
            {
                // Selecting without animation and only then enabling input puts the highlight
                // straight onto the leftmost active Tier1 skill of the first tree.
                SelectSkill(TreeViews[0].Tier1.GetLeftmostActiveSkill(), false);
                SetSelecting(true);
            }
        }

        if (!GameStateManager.Instance.IsInputAllowed(GameStateManager.GameStates.IngameMenu)) return;
        if (isSelecting)
        {
            if (InputController.Instance.GetKeyDown(EInputType.LeftMonster))
            {
                // Switching monster re-initialises the pooled views, so the selection is reset to
                // the first tree's leftmost Tier1 skill.
                SelectMonster(PlayerController.Instance.Monsters.GetNextMonster(monster, -1));
                SelectSkill(TreeViews[0].Tier1.GetLeftmostActiveSkill(), false);
                SFXController.Instance.PlaySFX(SFXController.Instance.SFXMonsterTurn);
            }
            else if (InputController.Instance.GetKeyDown(EInputType.RightMonster))
            {
                SelectMonster(PlayerController.Instance.Monsters.GetNextMonster(monster, 1));
                SelectSkill(TreeViews[0].Tier1.GetLeftmostActiveSkill(), false);
                SFXController.Instance.PlaySFX(SFXController.Instance.SFXMonsterTurn);
            }
            else if (InputController.Instance.GetKeyDown(EInputType.JumpConfirm))
            {
                TryToLearnSkill();
            }
            else if (InputController.Instance.GetKeyDown(EInputType.Cancel))
            {
                // Returning here skips the navigation below, which would otherwise act on a menu
                // that has just closed.
                Close();
                GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuCancel);
                return;
            }
            int verticalDir = 0;
            // The sign is flipped so a step of -1 goes to a lower tier index, and lower tiers sit
            // higher on screen (see CreateNewSkillTreeView).
            if (InputController.Instance.GetVerticalAxis() != 0) verticalDir = -InputController.Instance.GetVerticalAxis();

            // A move happens on the first frame a new non-zero direction appears, then repeats
            // while it is held once the timer passes MenuList.TimeTreshholdContinuousInput.
            // Because this frame resets the timer to 0 and SelectSkill then subtracts
            // TimeTreshholdContinuousInputSetback, the first repeat needs threshold plus setback
            // seconds of holding, and each later repeat about setback seconds.
            if (verticalDir == previousVerticalDir && verticalDir != 0) continuousInputTime += Time.deltaTime;
            else continuousInputTime = 0;

            bool firstInputDelay = verticalDir != previousVerticalDir && verticalDir != 0;
            bool continuousInput = continuousInputTime > MenuList.TimeTreshholdContinuousInput;
            if (firstInputDelay || continuousInput)
            {
                SelectSkill(GetNextSkillVertically(verticalDir), true);
                GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuNavigate);
            }
            previousVerticalDir = verticalDir;

            // Same scheme horizontally; a move on either axis pulls back both timers in
            // SelectSkill.
            int horizontalDir = 0;
            if (InputController.Instance.GetHorizontalAxis() != 0) horizontalDir = InputController.Instance.GetHorizontalAxis();

            if (horizontalDir == previousHorizontalDir && horizontalDir != 0)
                continuousInputTimeHorizontaly += Time.deltaTime;
            else
                continuousInputTimeHorizontaly = 0;

            firstInputDelay = horizontalDir != previousHorizontalDir && horizontalDir != 0;
            continuousInput = continuousInputTimeHorizontaly > MenuList.TimeTreshholdContinuousInput;
            if (firstInputDelay || continuousInput)
            {
                SelectSkill(GetNextSkillHorizontaly(horizontalDir), true);
                GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuNavigate);
            }
            previousHorizontalDir = horizontalDir;
        }
    }

    /// <summary>
    /// Checks run in a fixed order and only the first failure is reported, so an already learned
    /// skill says so even when no points are left. Base skill icons cannot be learned and only play
    /// the cancel sound.
    /// </summary>
    private void TryToLearnSkill()
    {
        if (CurrentSelected is SkillTreeIcon)
        {
            SkillTreeIcon icon = (SkillTreeIcon)CurrentSelected;
            if (icon.Skill.Learned)
            {
                GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuCancel);
                PopupController.Instance.ShowMessage("Can't Learn", "Already learned");
            }
            else if (icon.GetRequiredLevel() > monster.Level)
            {
                GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuCancel);
                PopupController.Instance.ShowMessage("Can't Learn", "Requires Level " + icon.GetRequiredLevel());
            }
            else if (monster.SkillManager.SkillPoints == 0)
            {
                GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuCancel);
                PopupController.Instance.ShowMessage("Can't Learn", "No skillpoints left");
            }
            else if (!icon.IsLearnable)
            {
                GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuCancel);
                PopupController.Instance.ShowMessage("Can't Learn", "Didn't learn prerequisite skill");
            }
            else
            {
                GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuConfirm);
                // The skill is learned only if the request is accepted; LearnSkill then reads
                // CurrentSelected again rather than this icon.
                PopupController.Instance.ShowRequest("Learn Skill", "Learn " + icon.Skill.Skill.GetName() + "?",
                    LearnSkill);
            }
        }
        else
        {
            GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuCancel);
        }
    }

    private void LearnSkill()
    {
        // Assumes CurrentSelected is still the tree icon that TryToLearnSkill checked.
        SkillTreeIcon icon = (SkillTreeIcon)CurrentSelected;
        monster.SkillManager.LearnSkill(icon.Skill);
        // Re-applies the icon's own view, skill, tier and connector to refresh it after learning.
        icon.SetSkill(icon.SkillTreeView, icon.Skill, icon.SkillTreeView.Tier, icon.HasLowerConnector, true);

        // The tiers directly above and below in the same tree are re-initialised with their
        // current settings; the bounds 0 and 4 match the five tiers of FullSkillTreeView.
        if (icon.SkillTreeView.Tier > 0)
        {
            SkillTreeView s = GetFullSkillTreeView(icon.SkillTreeView).GetByTier(icon.SkillTreeView.Tier - 1);
            s.Init(monster, s.SkillTree, s.Tier, s.MaxSkills);
        }
        if (icon.SkillTreeView.Tier < 4)
        {
            SkillTreeView s = GetFullSkillTreeView(icon.SkillTreeView).GetByTier(icon.SkillTreeView.Tier + 1);
            s.Init(monster, s.SkillTree, s.Tier, s.MaxSkills);
        }

        UpdateSkillpoints();
        UpdateStats();

        // A passive that raises a base stat also gets that stat highlighted in the base stats
        // view.
        if (icon.Skill.Skill is PassiveImproveStat)
        {
            PassiveImproveStat imp = (PassiveImproveStat)icon.Skill.Skill;
            if (imp.IsBaseStat())
            {
                BaseStatsView.HighlightLastStat(imp.Stat);
            }
        }
    }

    public void Open(Monster monster)
    {
        UIController.Instance.ShadeLayer.Show(gameObject);

        // SelectMonster builds the views before OpeningAnim collects them below.
        SelectMonster(monster);

        // Input stays off for 0.3 seconds; Update makes the first selection when the delay runs
        // out.
        SetSelecting(false);
        selectDelay = 0.3f;

        // Keeps only the first sub element, so SubElements must hold at least one, then adds every
        // pooled tier view with its tree's index as the group, including views hidden for this
        // monster.
        OpeningAnim.SubElements.RemoveRange(1, OpeningAnim.SubElements.Count - 1);
        int i = 0;
        foreach (SkillMenu.FullSkillTreeView t in TreeViews)
        {
            for (int j = 0; j < SkillTree.TierCount; j++)
            {
                OpeningAnim.Add(t.GetByTier(j).gameObject, i);
            }
            i++;
        }

        OpeningAnim.Open();
    }

    public void Close()
    {
        UIController.Instance.ShadeLayer.Hide(gameObject);
        OpeningAnim.Close(false);
        isSelecting = false;
        UIController.Instance.IngameMenu.ReturnFromSubmenu();
        Tooltip.Hide();
        Tooltip.gameObject.SetActive(false);
        // Cleared so the next SelectSkill has no old icon to recolour.
        CurrentSelected = null;

        monsterVisuals.Disable();
    }

    public void SelectMonster(Monster monster)
    {
        this.monster = monster;

        SkillTree[] skillTrees = monster.SkillManager.SkillTrees;
        skillTreeCount = skillTrees.Length;
        // Starts with a gap of 2 between neighbouring trees and adds each tree's width: three
        // trees of width 50, 60 and 50 give 4 + 160 = 164.
        float totalWidth = (skillTrees.Length - 1) * 2;
        for (int i = 0; i < skillTrees.Length; i++)
        {
            // Each tree must be set up before its Tier1.TotalWidth is read.
            SetupSkillTree(skillTrees[i], i);
            totalWidth += TreeViews[i].Tier1.TotalWidth;
        }
        SetupPositions(totalWidth);
        SetupBaseSkills();

        monsterVisuals.Init(monster);

        Name.text = monster.Name;
        Level.text = "Level " + monster.Level;

        UpdateSkillpoints();

        // The large sprite copies the monster's sprite id and animation library, then plays its
        // idle clip.
        Monster.spriteId = monster.Sprite.spriteId;
        Animator.Library = monster.Animator.Library;
        Animator.Play("idle");

        UpdateStats();
    }

    private void UpdateStats()
    {
        BaseStatsView.DisplayBaseStats(monster);

        CurrentAttack.text = monster.CurrentStats.attack.ToString();
        CurrentMagic.text = monster.CurrentStats.magic.ToString();
        CurrentDefense.text = monster.CurrentStats.defense.ToString();
        CurrentHealth.text = monster.CurrentStats.health.ToString();
        CurrentMana.text = monster.CurrentStats.mana.ToString();
        // Crit values are stored as fractions and shown as percentages, so 0.05 becomes 5%.
        CurrentCritChance.text = monster.CurrentStats.critChance * 100 + "%";
        CurrentCritDmg.text = monster.CurrentStats.critDamage * 100 + "%";
        CurrentManaRegen.text = monster.ManaRegeneration.ToString();
    }

    private void UpdateSkillpoints()
    {
        Skillpoints.text = "Skillpoints " + GameDefines.ColorCodeTextHighlight + monster.SkillManager.SkillPoints;
    }

    private void SetupPositions(float totalWidth)
    {
        SkillTree[] skillTrees = monster.SkillManager.SkillTrees;

        // Trees are laid out from the left edge of the unclamped width: with widths 50, 60 and 50
        // and a total of 164, centres land at -57, 0 and 57.
        float currentX = -totalWidth / 2;

        // Clamping after currentX is fixed widens only the frame, so a narrow set of trees stays
        // centred inside a wider background.
        if (totalWidth < MinWidth)
            totalWidth = MinWidth;
        for (int i = 0; i < TreeViews.Count; i++)
        {
            if (i < skillTrees.Length)
            {
                FullSkillTreeView fv = TreeViews[i];
                fv.SetXPos(currentX + TreeViews[i].Tier1.TotalWidth / 2);
                currentX += TreeViews[i].Tier1.TotalWidth + 2;
            }
            else
            {
                // Pooled trees the monster does not use are hidden tier by tier.
                for (int j = 0; j < SkillTree.TierCount; j++)
                {
                    TreeViews[i].GetByTier(j).gameObject.SetActive(false);
                }
            }
        }

        // Background and header pad the width by 44 and 38; captions and monster data hang off the
        // left edge, and MonsterData takes its y from TierCaptions.
        Background.dimensions = new Vector2(totalWidth + 44, Background.dimensions.y);
        Header.dimensions = new Vector2(totalWidth + 38, Header.dimensions.y);
        TierCaptions.transform.localPosition = new Vector3(-totalWidth / 2 - 15, TierCaptions.transform.localPosition.y, -0.1f);

        MonsterData.transform.localPosition = new Vector3(-totalWidth / 2 + 5, TierCaptions.transform.localPosition.y, -0.1f);
    }

    private void SetupBaseSkills()
    {
        baseSkillCount = 0;
        for (int j = 0; j < monster.SkillManager.BaseSkills.Count; j++)
        {
            // Base skills whose component is a BaseAction get no icon in this row.
            if (monster.SkillManager.BaseSkills[j].GetComponent<BaseSkill>() is BaseAction) continue;
            // Icons are reused from the pool and new ones made only when it runs out, so the list
            // never shrinks.
            if (baseSkillCount >= BaseSkills.Count)
            {
                GameObject go = Instantiate(BaseSkillPrefab);
                BaseSkillIcon icon = go.GetComponent<BaseSkillIcon>();
                go.transform.SetParent(BaseSkillsContainer.transform, false);

                BaseSkills.Add(icon);
            }

            BaseSkills[baseSkillCount].SetSkill(monster.SkillManager.BaseSkills[j].GetComponent<BaseSkill>());
            baseSkillCount++;
        }

        for (int i = 0; i < baseSkillCount; i++)
        {
            // Centres the row on x 0 with 20 units between icons: for three icons x is -20, 0 and
            // 20.
            BaseSkills[i].transform.localPosition = new Vector3((i - baseSkillCount / 2f) * 20 + 10, 0, -0.1f);
        }

        // Leftover icons from a monster with more base skills are hidden.
        for (int i = baseSkillCount; i < BaseSkills.Count; i++)
        {
            BaseSkills[i].gameObject.SetActive(false);
        }
    }

    private void SetupSkillTree(SkillTree skillTree, int index)
    {
        // Calls come with index rising from 0, so at most one new group is needed and it is
        // appended exactly at index.
        if (index >= TreeViews.Count)
        {
            FullSkillTreeView v = new FullSkillTreeView();
            v.Tier1 = CreateNewSkillTreeView(0);
            v.Tier2 = CreateNewSkillTreeView(1);
            v.Tier3 = CreateNewSkillTreeView(2);
            v.Tier4 = CreateNewSkillTreeView(3);
            v.Tier5 = CreateNewSkillTreeView(4);

            TreeViews.Add(v);
        }

        FullSkillTreeView tv = TreeViews[index];

        // All five tiers are initialised with the largest tier's skill count, and the layout code
        // reads only Tier1.TotalWidth as the width of the whole tree.
        int maxCount = skillTree.Tier1Skills.Count;
        maxCount = Math.Max(maxCount, skillTree.Tier2Skills.Count);
        maxCount = Math.Max(maxCount, skillTree.Tier3Skills.Count);
        maxCount = Math.Max(maxCount, skillTree.Tier4Skills.Count);
        maxCount = Math.Max(maxCount, skillTree.Tier5Skills.Count);

        tv.Tier1.Init(monster, skillTree, 0, maxCount);
        tv.Tier2.Init(monster, skillTree, 1, maxCount);
        tv.Tier3.Init(monster, skillTree, 2, maxCount);
        tv.Tier4.Init(monster, skillTree, 3, maxCount);
        tv.Tier5.Init(monster, skillTree, 4, maxCount);
    }

    private SkillTreeView CreateNewSkillTreeView(int tier)
    {
        GameObject go = Instantiate(SkillBackgroundPrefab);
        // Parented without keeping the world position, so the local position set below is relative
        // to SkillTreeRoot.
        go.transform.SetParent(SkillTreeRoot.transform, false);

        // Tiers stack downwards 30 units apart: tier 0 at y 45, lowered by 3 to 42, then 15, -15,
        // -45 and -75 for tier 4.
        Vector3 pos = new Vector3(0, (3 - tier) * 30 - 45, -0.1f);
        if (tier == 0) pos.y -= 3;
        go.transform.localPosition = pos;

        return go.GetComponent<SkillTreeView>();
    }

    /// <summary>
    /// skill must be a SkillTreeIcon or a BaseSkillIcon, since the tooltip branch below casts to
    /// one or the other.
    /// </summary>
    private void SelectSkill(ISelectionViewSelectable skill, bool animate)
    {
        ISelectionViewSelectable oldSelected = CurrentSelected;
        CurrentSelected = skill;
        selectionView.SetTarget(CurrentSelected, animate);
        selectionView.ResetAnim();

        // Pulling both repeat timers back after any move sets the pace of held-key repeats in
        // Update.
        continuousInputTime -= MenuList.TimeTreshholdContinuousInputSetback;
        continuousInputTimeHorizontaly -= MenuList.TimeTreshholdContinuousInputSetback;

        // An icon that a switch of monster left without a skill has no colour to update.
        if (oldSelected != null && oldSelected is SkillTreeIcon && ((SkillTreeIcon)oldSelected).Skill != null)
        {
            ((SkillTreeIcon)oldSelected).UpdateColor();
        }

        if (skill is SkillTreeIcon)
        {
            Tooltip.ShowTooltip(((SkillTreeIcon)skill).Skill.Skill, monster);
        }
        else
        {
            Tooltip.ShowTooltip(((BaseSkillIcon)skill).Skill, monster);
        }
    }

    private void SetSelecting(bool selecting)
    {
        isSelecting = selecting;
        selectionView.SetEnabled(selecting);
    }

    private ISelectionViewSelectable GetNextSkillVertically(int dir)
    {
        if (CurrentSelected is SkillTreeIcon)
        {
            SkillTreeIcon current = (SkillTreeIcon)CurrentSelected;
            int currentTier = current.SkillTreeView.Tier;
            // Leaving past tier 0 with dir -1 or past tier 4 with dir 1 goes to the base row, but
            // only when the monster has base skills.
            if (baseSkillCount > 0)
            {
                if ((dir == -1 && currentTier == 0) || (dir == 1 && currentTier == 4))
                {
                    return MapTreeSkillToBaseSkill(current);
                }
            }

            // Otherwise step one tier with wrap-around; without base skills, empty tiers are
            // skipped, so moving on from tier 4 lands on the first non-empty tier from 0.
            currentTier = GetNextTier(currentTier, dir);
            SkillTreeView viewToSelect = GetFullSkillTreeView(current.SkillTreeView).GetByTier(currentTier);
            while (baseSkillCount == 0 && viewToSelect.SkillCount == 0)
            {
                currentTier = GetNextTier(currentTier, dir);
                viewToSelect = GetFullSkillTreeView(current.SkillTreeView).GetByTier(currentTier);
            }

            // An empty tier is only reached here when base skills exist, and then it also leads to
            // the base row.
            if (viewToSelect.SkillCount == 0)
            {
                return MapTreeSkillToBaseSkill(current);
            }
            else if (viewToSelect.Icons[current.Index].gameObject.activeSelf)
            {
                return viewToSelect.Icons[current.Index];
            }
            else if (current.Index < 3)
            {
                return viewToSelect.GetLeftmostActiveSkill();
            }
            else
            {
                return viewToSelect.GetRightmostActiveSkill();
            }
        }
        else
        {
            BaseSkillIcon current = (BaseSkillIcon)CurrentSelected;
            int currentIndex = BaseSkills.IndexOf(current);
            // The base row sits above tier 0: moving down from it enters tier 0, moving up wraps
            // round to tier 2, the lowest tier with skills, which moving down leaves for this row.
            return MapBaseSkillToTreeSkill(current, currentIndex, dir == 1 ? 0 : 2);
        }
    }

    /// <summary>
    /// Wraps the tier index within 0 to 4: tier 4 with dir 1 gives 0, tier 0 with dir -1 gives 4.
    /// </summary>
    private int GetNextTier(int tier, int dir)
    {
        int currentTier = tier + dir;
        if (currentTier >= 5)
        {
            currentTier = 0;
        }
        else if (currentTier < 0)
        {
            currentTier = 4;
        }
        return currentTier;
    }

    /// <summary>
    /// Finds the group holding this exact view by comparing at the view's tier; an unmatched view
    /// yields the first group.
    /// </summary>
    public FullSkillTreeView GetFullSkillTreeView(SkillTreeView view)
    {
        foreach (FullSkillTreeView t in TreeViews)
        {
            if (t.GetByTier(view.Tier) == view)
            {
                return t;
            }
        }
        return TreeViews[0];
    }

    /// <summary>
    /// Same search as GetFullSkillTreeView, returning the index, or 0 when nothing matches.
    /// </summary>
    private int GetFullSkillTreeIndex(SkillTreeView view)
    {
        for (int i = 0; i < TreeViews.Count; i++)
        {
            if (TreeViews[i].GetByTier(view.Tier) == view)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Treats the active icons of the current tier, across this monster's trees from left to right,
    /// and the base row as two centred rows, and picks the base icon at the same position. With 7
    /// tier skills and 3 base skills the offset is (7 - 3) / 2 = 2, so positions 0 and 1 map to the
    /// first base icon, 2 to 4 map to base icons 0 to 2, and 5 and 6 to the last. Callers only
    /// reach it with at least one base skill.
    /// </summary>
    private BaseSkillIcon MapTreeSkillToBaseSkill(SkillTreeIcon icon)
    {
        int totalCount = 0;
        int currentIndex = 0;
        foreach (FullSkillTreeView v in TreeViews)
        {
            // Pooled trees past this creature's are hidden and keep their old counts.
            if (TreeViews.IndexOf(v) >= skillTreeCount)
                break;
            if (v.GetByTier(icon.SkillTreeView.Tier) == icon.SkillTreeView)
            {
                // Position in the combined row: the skills in earlier trees plus this icon's place
                // among its own tree's active icons.
                currentIndex = totalCount + icon.IndexOfActive;
            }
            totalCount += v.GetByTier(icon.SkillTreeView.Tier).SkillCount;
        }

        // With more base skills than tier skills the offset goes negative and integer division
        // rounds toward zero: 2 tier skills and 5 base skills give -1, so position 0 maps to base
        // icon 1.
        if (currentIndex < (totalCount - baseSkillCount) / 2)
            return BaseSkills[0];
        if (currentIndex >= (totalCount - baseSkillCount) / 2 + (baseSkillCount))
            return BaseSkills[baseSkillCount - 1];

        return BaseSkills[currentIndex - (totalCount - baseSkillCount) / 2];
    }

    /// <summary>
    /// Inverse of MapTreeSkillToBaseSkill for the given tier: the base icon's index is shifted by
    /// the centring offset, clamped at 0, and located in the combined row of active icons.
    /// </summary>
    private SkillTreeIcon MapBaseSkillToTreeSkill(BaseSkillIcon icon, int index, int tier)
    {
        int totalCount = 0;
        int currentIndex = 0;
        int lastTreeWithSkills = 0;

        for (int i = 0; i < TreeViews.Count; i++)
        {
            if (i < skillTreeCount)
            {
                totalCount += TreeViews[i].GetByTier(tier).SkillCount;
                if (TreeViews[i].GetByTier(tier).SkillCount > 0)
                    lastTreeWithSkills = i;
            }
        }

        int iconOffset = Mathf.Max((totalCount - baseSkillCount) / 2, 0);

        for (int i = 0; i <= lastTreeWithSkills; i++)
        {
            FullSkillTreeView v = TreeViews[i];
            // Walks the trees until the combined position falls inside one, then turns it into a
            // slot index, taking the active icons as centred among the slots: with 5 slots and 3
            // skills the offset is (1 + 5 - 3) / 2 = 1, so they fill slots 1 to 3.
            if (iconOffset + index < currentIndex + v.GetByTier(tier).SkillCount)
            {
                int offset = (1 + v.GetByTier(tier).Icons.Count - v.GetByTier(tier).SkillCount) / 2;
                int iconIndex = iconOffset + index - currentIndex + offset;
                return v.GetByTier(tier).Icons[iconIndex];
            }
            currentIndex += v.GetByTier(tier).SkillCount;
        }

        // A position past the last skill falls back to the leftmost skill of the last tree that
        // has any in this tier.
        return TreeViews[lastTreeWithSkills].GetByTier(tier).GetLeftmostActiveSkill();
    }

    private ISelectionViewSelectable GetNextSkillHorizontaly(int dir)
    {
        if (CurrentSelected is SkillTreeIcon)
        {
            SkillTreeIcon current = (SkillTreeIcon)CurrentSelected;
            int currentTier = current.SkillTreeView.Tier;
            // The order of the || matters: the neighbour slot is indexed only when the icon is not
            // at slot 0 moving left or at slot 4 moving right.
            if ((current.Index == 0 && dir == -1) || (current.Index == 4 && dir == 1)
                || !current.SkillTreeView.Icons[current.Index + dir].gameObject.activeSelf)
            {
                int treeIndex = GetFullSkillTreeIndex(current.SkillTreeView);
                FullSkillTreeView nextView = GetNextViableSkillTreeView(treeIndex, dir, currentTier);
                // Crossing into another tree enters from the near side, its leftmost skill when
                // moving right and its rightmost when moving left; with a single tree holding
                // skills in this tier, the search wraps back to that same tree.
                if (dir == 1)
                {
                    return nextView.GetByTier(currentTier).GetLeftmostActiveSkill();
                }
                else
                {
                    return nextView.GetByTier(currentTier).GetRightmostActiveSkill();
                }
            }
            else
            {
                return current.SkillTreeView.Icons[current.Index + dir];
            }
        }
        else
        {
            BaseSkillIcon current = (BaseSkillIcon)CurrentSelected;
            // The base row wraps: left from the first icon goes to the last one in use, right from
            // the last goes to the first.
            int currentIndex = BaseSkills.IndexOf(current) + dir;
            if (currentIndex < 0)
            {
                currentIndex = baseSkillCount - 1;
            }
            else if (currentIndex >= baseSkillCount)
            {
                currentIndex = 0;
            }

            return BaseSkills[currentIndex];
        }
    }

    /// <summary>
    /// Steps through this monster's trees with wrap-around, recursing past trees with no skills in
    /// the tier. The current icon's tree has a skill there, so the search ends at the latest when
    /// it wraps back to it.
    /// </summary>
    private FullSkillTreeView GetNextViableSkillTreeView(int index, int dir, int tier)
    {
        int treeIndex = index + dir;
        if (treeIndex < 0)
        {
            treeIndex = skillTreeCount - 1;
        }
        else if (treeIndex >= skillTreeCount)
        {
            treeIndex = 0;
        }
        if (TreeViews[treeIndex].GetByTier(tier).SkillCount == 0)
        {
            return GetNextViableSkillTreeView(treeIndex, dir, tier);
        }
        else
        {
            return TreeViews[treeIndex];
        }
    }
}
