/*
 * Builds the action menu for the monster whose turn it is. The first list holds the default combat
 * actions, and the monster's skills follow as their highest castable versions. The frame is sized
 * to the rows actually filled, and up to three party portraits and mana bars sit in the header.
 * Hovering an entry shows its tooltip, places the level-select button, previews mana cost on the
 * current monster's bar and previews damage on enemies.
 */
using UnityEngine;


public class CombatMenu : MonoBehaviour {
    [SerializeField]
    private MonsterPortrait[] monsterPortraits;
    [SerializeField]
    private ManaBar[] manaBars;

    [SerializeField]
    private tk2dTiledSprite header;
    [SerializeField]
    private tk2dSlicedSprite border;

    public MenuList MenuList;

    public GameObject LevelSelectButton;

    /// <summary>
    /// Set by ShowActions; the hover, level and header lookups compare against it.
    /// </summary>
    private Monster currentMonster;
    private tk2dSlicedSprite background;

    [SerializeField]
    private float BorderSize = 2;
    [SerializeField]
    private float HeaderMenuItemsSpacing = 2;

    public const int MENU_COLUMNS = 3;

    void Awake() {
        background = GetComponent<tk2dSlicedSprite>();
        // Wired once here; ShowActions does not rewire it.
        MenuList.OnItemHovered = OnItemHovered;
    }

    void Start() {
        gameObject.SetActive(false);
    }

    void Update() {
    }

    public void SetSelectingAction(bool isSelecting) {
        if (isSelecting) {
            // Pulses the border between dark and light grey, with 2 passed as the tween duration,
            // until SetSelectingAction(false) ends it.
            ColorTween.StartTween(border.gameObject, new Color(0.4f, 0.4f, 0.4f), new Color(0.8f, 0.8f, 0.8f), 2, ColorTween.Type.PulseEndless);
        } else {
            ColorTween.EndTween(border.gameObject);
        }
    }

    public void ShowActions(Monster monster) {
        gameObject.SetActive(true);
        currentMonster = monster;

        // Height collapses to the border alone while the list is rebuilt; the final size is set
        // further down.
        background.dimensions = new Vector2(background.dimensions.x, BorderSize);
        MenuList.Clear();
        // Default actions fill the first list, padded with null entries up to MaxItemsPerList so
        // that skills start in a fresh list. With 2 defaults and 4 slots, two nulls follow.
        for (int i = 0; i < MenuList.MaxItemsPerList; i++) {
            if (i < GameController.Instance.Combat.DefaultActions.Count) {
                var item = MenuList.AddDisplayable(GameController.Instance.Combat.DefaultActions[i].GetComponent<BaseAction>());
                item.GetComponent<CombatMenuItem>().SetAction(true);
            } else {
                MenuList.AddDisplayable(null);
            }
        }
        for (int index = 0; index < monster.SkillManager.Actions.Count; index++) {
            // The castable version can differ from the learned action. SetAction(false) then shows
            // the level icon on that entry.
            var action = monster.SkillManager.Actions[index].GetCastableAction(monster);
            MenuListItem newItem = MenuList.AddDisplayable(action);
            newItem.GetComponent<CombatMenuItem>().SetAction(action == monster.SkillManager.Actions[index]);
            // Disabled only when the cost exceeds current mana; an exact match stays selectable.
            newItem.SetDisabled(action.GetManaCost(monster) > monster.CurrentMana);
        }
        // Rows = max(min(MaxItemsPerList, skill count), default count). With 4 slots, 6 skills and
        // 2 defaults this is 4; with 1 skill and 3 defaults it is 3.
        int filledRows = Mathf.Min(MenuList.MaxItemsPerList, monster.SkillManager.Actions.Count);
        filledRows = Mathf.Max(filledRows, GameController.Instance.Combat.DefaultActions.Count);

        Vector2 menuListSize = MenuList.TotalSize;
        float dimX = menuListSize.x + BorderSize;
        // Height is the filled rows times the shrunk item height, plus border, spacing and header.
        float dimY = filledRows * MenuList.MenuListItemPrefab.ShrinkedItemSize.y + BorderSize + HeaderMenuItemsSpacing + header.dimensions.y;
        background.dimensions = new Vector2(dimX, dimY);
        border.dimensions = background.dimensions;
        // Moves the header up by half the height left over after the header and the border.
        header.transform.localPosition = new Vector3(0, (background.dimensions.y - header.dimensions.y - BorderSize) / 2f, -0.1f);
        header.dimensions = new Vector2(dimX - 6f, header.dimensions.y);

        for (int headerIndex = 0; headerIndex < MENU_COLUMNS; headerIndex++) {
            var monsters = GameController.Instance.Combat.PlayerMonsters;
            if (headerIndex < monsters.Count) {
                float portraitOffset = 0;
                // With Direction 1 the portraits run in reverse party order, so with 3 monsters
                // header 0 shows monster 2.
                int monsterIndex = GameController.Instance.Combat.Direction == 1 ? monsters.Count - 1 - headerIndex : headerIndex;
                var partyMonster = monsters[monsterIndex];
                // Portrait offsets are -60, 0 and 60 for three monsters, -30 and 30 for two, and 0
                // for one.
                if (monsters.Count == 3) {
                    portraitOffset = -60 + headerIndex * 60;
                } else if (monsters.Count == 2) {
                    portraitOffset = -30 + headerIndex * 60;
                }

                monsterPortraits[headerIndex].gameObject.SetActive(true);
                monsterPortraits[headerIndex].SetSelected(partyMonster == currentMonster);
                monsterPortraits[headerIndex].SetMonster(partyMonster);
                monsterPortraits[headerIndex].transform.localPosition = new Vector3(portraitOffset, monsterPortraits[headerIndex].transform.localPosition.y, -0.1f);

                manaBars[headerIndex].gameObject.SetActive(true);
                manaBars[headerIndex].SetMonster(partyMonster);
                manaBars[headerIndex].transform.localPosition = new Vector3(portraitOffset, manaBars[headerIndex].transform.localPosition.y, -0.1f);
                manaBars[headerIndex].SetSelected(partyMonster == currentMonster);
            } else {
                manaBars[headerIndex].gameObject.SetActive(false);
                monsterPortraits[headerIndex].gameObject.SetActive(false);
            }
        }
        SetSelectingAction(true);
        // Opens on the skill list when the monster has skills, otherwise on the default list.
        MenuList.DefaultListIndex = monster.SkillManager.Actions.Count > 0 ? 1 : 0;
        // Shifts the list down by half the height of the unused rows. With 4 slots, 2 filled rows
        // and an expanded height of 18, the shift is -18.
        float centerOffset = -(MenuList.MaxItemsPerList - filledRows) * MenuList.MenuListItemPrefab.ExpandedItemSize.y / 2;
        MenuList.RootElement.transform.localPosition = new Vector3(0, -(HeaderMenuItemsSpacing + header.dimensions.y) / 2f + centerOffset, 0);
        MenuList.Open();

        // Keeps the level-select button 8 units below the frame's bottom edge.
        LevelSelectButton.transform.localPosition = Utils.VectorChangeY(LevelSelectButton.transform.localPosition, -background.dimensions.y / 2f - 8);

        UIController.Instance.BuffInfoOverlay.SetMonsterInfoAvailable();
    }

    /// <summary>
    /// Returns the party member pos steps from the current monster, stepping against Direction. C#
    /// % keeps the sign of the dividend, so negatives are wrapped: with 3 monsters, current index
    /// 0, pos 1 and Direction 1, (0-1)%3 is -1, which becomes 2. With one monster, only pos 0
    /// returns it.
    /// </summary>
    Monster GetMonsterByHeaderPosition(int pos) {
        var monsters = GameController.Instance.Combat.PlayerMonsters;
        if (monsters.Count == 1 && pos != 0) {
            return null;
        }

        int index = (monsters.IndexOf(currentMonster) - pos * GameController.Instance.Combat.Direction) % monsters.Count;
        if (index < 0) {
            index += monsters.Count;
        }
        return monsters[index];
    }

    public void Close() {
        MenuList.Close();
        UIController.Instance.CombatUI.Tooltip.Hide();
        // Clears the enemy damage previews that hovering may have left.
        foreach (var monster in CombatController.Instance.Enemies) {
            monster.HealthBar.ClearPreview();
        }
        UIController.Instance.BuffInfoOverlay.SetMonsterInfoUnavailable();
    }

    public void OnItemHovered(MenuListItem item) {
        var action = (BaseAction)item.Displayable;

        UIController.Instance.CombatUI.Tooltip.ShowTooltip(action, GameController.Instance.Combat.CurrentMonster);
        LevelSelectButton.gameObject.SetActive(ActionHasMultipleLevels(action));
        // Button x is -69 + 18 × the current list index, so index 1 gives -51.
        LevelSelectButton.transform.localPosition = Utils.VectorChangeX(LevelSelectButton.transform.localPosition, -69 + MenuList.CurrentListIndex * 18);

        for (int i = 0; i < MENU_COLUMNS; i++) {
            // Only the current monster's bar previews the hovered action's cost.
            if (manaBars[i].Monster == currentMonster) {
                manaBars[i].UpdateMana(action);
            }
        }
        foreach (var monster in CombatController.Instance.Enemies) {
            // Only AllEnemies actions preview damage on every enemy; any other target type clears
            // the previews.
            if (action.TargetType == ETargetType.AllEnemies) {
                monster.PreviewDamage(action);
            } else {
                monster.HealthBar.ClearPreview();
            }
        }
    }

    /// <summary>
    /// False for default actions. True when the action has a parent action, or when it is not one
    /// of the monster's learned actions.
    /// </summary>
    public bool ActionHasMultipleLevels(BaseAction action) {
        if (CombatController.Instance.DefaultActions.Contains(action.gameObject)) {
            return false;
        }
        if (action.ParentAction != null) {
            return true;
        } else if (!currentMonster.SkillManager.Actions.Contains(action)) {
            return true;
        }
        return false;
    }
}
