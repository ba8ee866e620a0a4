/*
 * Lets the player pick a combat target with horizontal input, or browse enemies for information.
 * StartSelection or StartEnemyInfo fills targets and selects a first entry; Update moves the
 * selection, confirms through CombatController.SelectTarget, or cancels. Selecting an enemy shows
 * its info and, outside info mode, previews Action's damage on it; EndSelection hides the view and
 * clears previews.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetSelector : MonoBehaviour
{
    protected const int SELECTION_ARROW_COUNT = 2;

    private SelectionView selectionView;

    private ETargetType targetType;
    private Monster currentTarget;
    // Cache for performance and easier access
    private CombatController combatController;
    /// <summary>
    /// The selection moves only when the axis changes to a new non-zero value, so holding a
    /// direction moves it once.
    /// </summary>
    private int previousHorizontalDir;
    private List<Monster> targets;

    public BaseAction Action { get; protected set; }

    public bool IsSelecting { get; private set; }

    public bool IsEnemyInfo { get; private set; }

 

    private void Awake()
    {
        combatController = GetComponent<CombatController>();
        selectionView = gameObject.AddComponent<SelectionView>();
    }

    private void Start()
    {
        selectionView.Init();
    }

    public void StartEnemyInfo()
    {
        targets = combatController.Enemies;
        targetType = ETargetType.SingleEnemy;
        IsSelecting = true;
        IsEnemyInfo = true;

        // Index -1 with step 1 selects the first living enemy.
        SelectTarget(targets[GetNextViableTarget(-1, 1)], false);
    }

    public void StartSelection(BaseAction action)
    {
        // Set before any SelectTarget call, since selecting an enemy previews damage for this
        // action.
        Action = action;

        targetType = action.TargetType;
        IsSelecting = true;
        IsEnemyInfo = false;

        // Simple case single enemy
        if(targetType == ETargetType.SingleEnemy)
        {
            targets = combatController.Enemies;
            SelectTarget(targets[GetNextViableTarget(-1, 1)], false);
        }
        else if(targetType == ETargetType.SingleAlly)
        {
            targets = combatController.PlayerMonsters;
            SelectTarget(targets[GetNextViableTarget(-1, 1)], false);
        }
        // Always targets the first dead
        else if(targetType == ETargetType.DeadAlly)
        {
            targets = combatController.PlayerMonsters;
            bool foundDead = false;
            // Takes the first dead monster in list order; with none dead, the fallback lands on
            // index 0.
            foreach (Monster target in targets)
            {
                if(target.IsDead())
                {
                    SelectTarget(target, false);
                    foundDead = true;
                    break;
                }
            }
            // Fallback
            if(!foundDead)
            {
                SelectTarget(targets[GetNextViableTarget(-1, 1)], false);
            }
        }
    }

    public void EndSelection()
    {
        IsSelecting = false;
        selectionView.SetEnabled(false);
        UIController.Instance.CombatUI.MonsterInfo.Hide();
        currentTarget = null;
        // Previews are cleared on every enemy, not only the last target.
        foreach (Monster enemy in CombatController.Instance.Enemies)
        {
            enemy.HealthBar.ClearPreview();
        }
    }

    protected void SelectTarget(Monster newTarget, bool animate = true)
    {
        selectionView.SetTarget(newTarget, animate);
        // Info mode makes no previews, so there is nothing to clear.
        if (!IsEnemyInfo && currentTarget != null)
        {
            currentTarget.HealthBar.ClearPreview();
        }
        currentTarget = newTarget;

        if(!newTarget.BelongsToPlayer)
        {
            UIController.Instance.CombatUI.MonsterInfo.ShowMonsterInfo(newTarget);
            if(!IsEnemyInfo)
            {
                newTarget.PreviewDamage(Action);
            }
        }
    }

    private void Update()
    {
        if(!IsSelecting)
        {
            return;
        }

        // Jump: Confirm => Attack chosen path
        if(InputController.Instance.GetKeyDown(EInputType.JumpConfirm))
        {
            // Confirm does nothing in info mode; only cancel leaves it.
            if (IsEnemyInfo)
            {
                // Do nothing, combat monster info only needs unpressing select and input. Not true for monstermenu
            }
            else
            {
                // Attack chosen path -> Execute action
                GameController.Instance.Combat.SelectTarget(currentTarget);
                GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuConfirm, 1f, 1f);
            }
        }
        else if (InputController.Instance.GetKeyDown(EInputType.Cancel))
        {
            if (IsEnemyInfo)
            {
                CombatController.Instance.EndEnemyInfo();
            }
            else
            {
                // Cancel selection -> Back to combat
                GameController.Instance.Combat.CancelTargetSelection();
            }
            GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuCancel, 1f, 1f);
            
        }
        else
        {
            int horizontalDir = 0;
            if (InputController.Instance.GetHorizontalAxis() != 0)
            {
                horizontalDir = InputController.Instance.GetHorizontalAxis();
            }

            if(horizontalDir != previousHorizontalDir && horizontalDir != 0)
            {
                int currentIndex = targets.IndexOf(currentTarget);
                // The step is multiplied by combatController.Direction for enemies and by its
                // negative for allies.
                int flipLeftRight = (targetType == ETargetType.SingleEnemy) ? combatController.Direction : -combatController.Direction;
                currentIndex = GetNextViableTarget(currentIndex, horizontalDir * flipLeftRight);

                SelectTarget(targets[currentIndex]);
                GameController.Instance.SFX.PlaySFX(GameController.Instance.SFX.SFXMenuNavigate, 1f, 1f);
            }

            previousHorizontalDir = horizontalDir;
        }
    }

    /// <summary>
    /// Steps once in dir, wrapping past either end, and recurses while the slot holds a dead
    /// monster unless the type is DeadAlly. With [dead, alive, alive], index 2 and dir 1, the step
    /// to 3 wraps to 0, which is dead, so the next step returns 1.
    /// </summary>
    private int GetNextViableTarget(int currentIndex, int dir)
    {
        currentIndex += dir;

        if (currentIndex < 0)
        {
            currentIndex = targets.Count - 1;
        }
        if (currentIndex >= targets.Count)
        {
            currentIndex = 0;
        }
        // Only nonviable for "normal" target types
        if (targets[currentIndex].IsDead() && targetType != ETargetType.DeadAlly)
        {
            return GetNextViableTarget(currentIndex, dir);
        }
        return currentIndex;
    }
}
