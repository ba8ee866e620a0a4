/*
 * Holds the combat UI widgets and is reached through UIController.Instance.CombatUI rather than a
 * static field of its own. Awake activates each listed widget except LevelSelect, so that their
 * Awake and Start run; several of them then deactivate themselves in Start. StartCombat mirrors
 * the menu and the combo view to the side given by the combat direction.
 */
using UnityEngine;

public class CombatUIController : MonoBehaviour {
    public CombatMenu Menu;
    public ResultScreen ResultScreen;
    public ExpScreen ExpScreen;
    public VictoryScreen VictoryScreen;
    public SkillTooltip Tooltip;
    public ComboView ComboView;
    public MonsterInfo MonsterInfo;
    public ActionTitle ActionTitle;
    public TurnTitle TurnTitle;
    public CombatItemMenu ItemMenu;
    public LevelSelectMenu LevelSelect;
    public ItemTooltip ItemTooltip;
    public ComboMessage ComboMessage;
    public StartCombatMenu StartMenu;

    /// <summary>
    /// Works only after UIController.Awake has set its Instance.
    /// </summary>
    public static CombatUIController Instance {
        get {
            return UIController.Instance.CombatUI;
        }
    }

    void Awake() {
        Menu.gameObject.SetActive(true);
        ResultScreen.gameObject.SetActive(true);
        ExpScreen.gameObject.SetActive(true);
        VictoryScreen.gameObject.SetActive(true);
        Tooltip.gameObject.SetActive(true);
        ComboView.gameObject.SetActive(true);
        MonsterInfo.gameObject.SetActive(true);
        ActionTitle.gameObject.SetActive(true);
        TurnTitle.gameObject.SetActive(true);
        ItemMenu.gameObject.SetActive(true);
        ItemTooltip.gameObject.SetActive(true);
        ComboMessage.gameObject.SetActive(true);
        StartMenu.gameObject.SetActive(true);
    }

    public void StartCombat() {
        Vector3 pos = Menu.transform.localPosition;
        // Sets x to |x| × -Direction, so Direction 1 gives negative x and -1 gives positive; the
        // combo view below uses the same rule.
        pos.x = Mathf.Abs(pos.x) * GameController.Instance.Combat.Direction * -1;
        Menu.transform.localPosition = pos;

        pos = ComboView.transform.localPosition;
        pos.x = Mathf.Abs(pos.x) * -GameController.Instance.Combat.Direction;
        ComboView.transform.localPosition = pos;
    }

    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
