/*
 * Root of the in-game UI. It registers itself as the static Instance in Awake, activates its
 * panels, and survives scene loads. Each frame it follows the main camera, placed 10 units lower
 * on z. Activating the panels lets each run its own Awake and Start, where some hide themselves;
 * the skip-intro text alone starts inactive.
 */
using UnityEngine;

public class UIController : MonoBehaviour {
    public tk2dTextMesh VersionString;
    public CombatUIController CombatUI;
    public IngameMenuController IngameMenu;
    public PopupController PopupController;
    public OverlayController Overlay;
    public MinimapView Minimap;
    public ShadeLayer ShadeLayer;
    public DialogueView Dialogue;
    public TradeMenu TradeMenu;
    public UpgradeMenu UpgradeMenu;
    public MultiChoicePopup MultiChoicePopup;
    public BuffInfoOverlay BuffInfoOverlay;
    public AreaTitle AreaTitle;
    public NameMenu NameMenu;
    public tk2dTextMesh SkipIntro;
    public ChampionChallengeMenu ChampionChallenge;
    public MonsterArmyMenu MonsterArmy;

    protected GameObject cam;

    public static UIController Instance { get; set; }

    void Awake() {
        // Set first, so CombatUIController.Instance and other lookups work once this Awake has
        // run.
        Instance = this;
        Overlay.gameObject.SetActive(true);
        CombatUI.gameObject.SetActive(true);
        IngameMenu.gameObject.SetActive(true);
        PopupController.gameObject.SetActive(true);
        Minimap.gameObject.SetActive(true);
        ShadeLayer.gameObject.SetActive(true);
        Dialogue.gameObject.SetActive(true);
        TradeMenu.gameObject.SetActive(true);
        UpgradeMenu.gameObject.SetActive(true);
        MultiChoicePopup.gameObject.SetActive(true);
        BuffInfoOverlay.gameObject.SetActive(true);
        AreaTitle.gameObject.SetActive(true);
        NameMenu.gameObject.SetActive(true);
        SkipIntro.gameObject.SetActive(false);
        ChampionChallenge.gameObject.SetActive(true);
        MonsterArmy.gameObject.SetActive(true);
    }

    void Start() {
        // Found by tag once; Update reads it every frame.
        cam = GameObject.FindWithTag("MainCamera");
        DontDestroyOnLoad(this.gameObject);
        // Shows the major, minor and patch numbers joined by dots after "build".
        VersionString.text = "build " + GameController.GameVersionMajor + "." + GameController.GameVersionMinor + "." + GameController.GameVersionPatch;
    }

    void Update() {
        Vector3 pos = cam.transform.position;
        // Same x and y as the camera, with z 10 units smaller.
        pos.z -= 10f;
        this.transform.position = pos;
    }
}
