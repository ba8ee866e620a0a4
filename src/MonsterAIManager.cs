/// <summary>
/// Plans and plays the enemies' turn. StartTurn has each living enemy pick one action per point of
/// its action count into a pool. It then scores every ordering of that pool by combo-weighted
/// damage and keeps the best ordering in MonsterOrder. The turn is played by alternating
/// StartMonsterAction and IncreaseCurrentAction until StartMonsterAction returns false.
/// MonsterOrder is created in Start, so StartTurn needs Start to have run first.
/// </summary>
public class MonsterAIManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Holds the unordered picks only while StartTurn runs. It is emptied at the end, so
    /// AlreadyPickedActionsByMonster counts only picks made in the current planning pass.
    /// </summary>
    public System.Collections.Generic.List<MonsterAIManager.ActionPoolEntry> ActionPool = new System.Collections.Generic.List<MonsterAIManager.ActionPoolEntry>();
    public System.Collections.Generic.List<MonsterAIManager.ActionPoolEntry> MonsterOrder { get; protected set; }
    /// <summary>
    /// The ordering that IterateActions is building. It is back to empty whenever IterateActions
    /// returns.
    /// </summary>
    private System.Collections.Generic.List<MonsterAIManager.ActionPoolEntry> TempOrder = new System.Collections.Generic.List<MonsterAIManager.ActionPoolEntry>();
    private float bestScore;
    private int currentActionIndex;

    public MonsterAIManager()
    {
    }

    public bool StartMonsterAction()
    {
        // The index only grows through IncreaseCurrentAction. Once it reaches the plan's length,
        // no entry is started and false is returned.
        if (currentActionIndex < MonsterOrder.Count)
        {
            CombatController.Instance.SelectMonster(MonsterOrder[currentActionIndex].Monster);
            // The monster is selected at once, but its picked action starts 0.3 s later.
            Timer.StartTimer(gameObject, 0.3f, MonsterOrder[currentActionIndex].Monster.AI.StartPickedAction);
            return true;
        }
        return false;
    }

    public int AlreadyPickedActionsByMonster(Monster monster)
    {
        int count = 0;
        foreach (ActionPoolEntry entry in ActionPool)
        {
            if (entry.Monster == monster)
            {
                count++;
            }
        }
        return count;
    }

    public BaseAction GetCurrentAction()
    {
        // There is no bounds check, so calling this after the last entry has run throws.
        return MonsterOrder[currentActionIndex].PickedAction;
    }

    public void IncreaseCurrentAction()
    {
        currentActionIndex++;
    }

    public void StartTurn()
    {
        MonsterOrder.Clear();
        currentActionIndex = 0;
        foreach (Monster enemy in CombatController.Instance.Enemies)
        {
            // Every enemy is reset before any picks are made, including dead ones.
            enemy.AI.ResetAI();
        }
        foreach (Monster enemy in CombatController.Instance.Enemies)
        {
            if (enemy.IsDead())
            {
                continue;
            }
            for (int i = 0; i < enemy.CurrentStats.actionCount; i++)
            {
                ActionPoolEntry entry;
                // HitsCount and DamageScore are read right after PickAction, so they describe the
                // action just picked.
                entry.PickedAction = enemy.AI.PickAction();
                entry.Monster = enemy;
                entry.HitsCount = enemy.AI.HitsCount;
                entry.DamageScore = enemy.AI.DamageScore;
                ActionPool.Add(entry);
            }
        }
        // Starting at -1 lets the first complete ordering win even with a score of 0. If the pool
        // is empty, no ordering is scored and MonsterOrder stays empty.
        bestScore = -1f;
        IterateActions();
        ActionPool.Clear();
    }

    private void IterateActions()
    {
        // Builds permutations recursively. Each remaining entry is tried as the next one, the rest
        // are ordered, then the entry is reinserted at the same index so the pool returns to its
        // prior order. n picks give n! orderings, for example 4 picks give 24.
        for (int i = 0; i < ActionPool.Count; i++)
        {
            TempOrder.Add(ActionPool[i]);
            ActionPool.RemoveAt(i);
            if (ActionPool.Count > 0)
            {
                IterateActions();
            }
            else
            {
                CheckScore();
            }
            ActionPool.Insert(i, TempOrder[TempOrder.Count - 1]);
            TempOrder.RemoveAt(TempOrder.Count - 1);
        }
    }

    private void CheckScore()
    {
        float score = 0f;
        float hits = 0f;
        foreach (ActionPoolEntry entry in TempOrder)
        {
            // Each entry's damage gains 5% per hit landed by the entries before it. Take (damage
            // 10, hits 2) then (damage 10, hits 0): the score is 10 + 10·1.1 = 21. The reverse
            // order scores 20, so hitters go first.
            score += entry.DamageScore * (1f + hits / 20f);
            hits += entry.HitsCount;
        }
        // Because the test is strict, a tie keeps the ordering found first.
        if (score > bestScore)
        {
            bestScore = score;
            MonsterOrder.Clear();
            MonsterOrder.AddRange(TempOrder);
        }
    }

    private void Start()
    {
        MonsterOrder = new System.Collections.Generic.List<MonsterAIManager.ActionPoolEntry>();
    }

    private void Update()
    {
    }

    public struct ActionPoolEntry
    {
        public Monster Monster;
        public BaseAction PickedAction;
        public int HitsCount;
        public float DamageScore;
    }
}
