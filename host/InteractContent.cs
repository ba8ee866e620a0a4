// Interaction content in the stronghold: the warden NPC and his script, a chest, a locked door with a pressure plate behind it,
// and an area script that counts the loads of the area.
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
    public const string InteractScene = "KeeperStronghold_ChampionChallenge";

    public static GameObject StrongholdKey;
    public static GameObject ChestItem;
    static tk2dSpriteAnimation chestAnimations;
    static List<ScriptNode> wardenScript, plateScript, areaScript;

    static partial void BuildInteractContent()
    {
        Area area = Areas.Find(a => a.Data.SceneName == InteractScene);

        var key = Add(Prefab("StrongholdKey").AddComponent<KeyItem>());
        key.Name = "Stronghold Key";
        key.Area = area.Data.MapArea;
        StrongholdKey = key.gameObject;
        ChestItem = Item<Consumable>("Honey Cake", 15, "Sweet and filling.").gameObject;
        chestAnimations = Animations("ChestAnimations", "opening:once");

        BuildWardenScript();

        // Behind the door: a plate that clicks once when first stepped on.
        var touch = ScriptAsset<TouchTrigger>(n => { });
        var notYet = ScriptAsset<BoolCondition>(n => { n.VariableName = "PlateClicked"; n.IsSet = false; });
        var click = ScriptAsset<SetBoolAction>(n => { n.VariableName = "PlateClicked"; });
        var clickText = ScriptAsset<DialogueAction>(n => { n.Text = "Click! Something rumbles far away."; n.IsNarration = true; });
        Connect(touch, 0, notYet);
        Connect(notYet, 0, click);
        Connect(click, 0, clickText);
        plateScript = new List<ScriptNode> { touch, notYet, click, clickText };

        var loaded = ScriptAsset<MapLoadedTrigger>(n => { });
        var count = ScriptAsset<SetVariableAction>(n => { n.VariableName = "StrongholdLoads"; n.Action = SetVariableAction.VariableAction.Add; n.Value = 1; });
        Connect(loaded, 0, count);
        areaScript = new List<ScriptNode> { loaded, count };

        area.Build += BuildInteractObjects;
    }

    /// <summary>
    /// Interact: with the key given, a reminder; else a greeting (another one after a chat), then a choice:
    /// the key (flag set, key granted) or a chat (talk counter up).
    /// </summary>
    static void BuildWardenScript()
    {
        var interact = ScriptAsset<InteractTrigger>(n => { });
        var turn = ScriptAsset<SetDirectionAction>(n => { n.Direction = SetDirectionAction.EHorizontalDirection.Left; });
        var gaveKey = ScriptAsset<BoolCondition>(n => { n.VariableName = "WardenGaveKey"; });
        var reminder = ScriptAsset<DialogueAction>(n => { n.Text = "That key opens the door to the east."; });
        var talkedBefore = ScriptAsset<VariableCondition>(n => { n.VariableName = "WardenTalks"; n.Operation = ArithmeticCondition.ArithmeticOperation.GreaterEqual; n.CompareValue = 1; });
        var again = ScriptAsset<DialogueAction>(n => { n.Text = "Back again? Make up your mind."; });
        var hello = ScriptAsset<DialogueAction>(n => { n.Text = "Welcome to the stronghold, keeper."; });
        var choice = ScriptAsset<ChoiceAction>(n => { n.Title = "Need something?"; n.Options = new List<string> { "Ask for the key", "Just chatting" }; });
        var setGaveKey = ScriptAsset<SetBoolAction>(n => { n.VariableName = "WardenGaveKey"; });
        var grantKey = ScriptAsset<GrantItemsAction>(n => { n.Item = StrongholdKey; });
        var keyText = ScriptAsset<DialogueAction>(n => { n.Text = "One door, one key. Use it well."; });
        var addTalk = ScriptAsset<SetVariableAction>(n => { n.VariableName = "WardenTalks"; n.Action = SetVariableAction.VariableAction.Add; n.Value = 1; });
        var byeText = ScriptAsset<DialogueAction>(n => { n.Text = "Come back when you need something."; });

        Connect(interact, 0, turn);
        Connect(turn, 0, gaveKey);
        Connect(gaveKey, 0, reminder);
        Connect(gaveKey, 1, talkedBefore);
        Connect(talkedBefore, 0, again);
        Connect(talkedBefore, 1, hello);
        Connect(again, 0, choice);
        Connect(hello, 0, choice);
        Connect(choice, 0, setGaveKey);
        Connect(setGaveKey, 0, grantKey);
        Connect(grantKey, 0, keyText);
        Connect(choice, 1, addTalk);
        Connect(addTalk, 0, byeText);
        wardenScript = new List<ScriptNode> { interact, turn, gaveKey, reminder, talkedBefore, again, hello, choice, setGaveKey, grantKey, keyText, addTalk, byeText };
    }

    // A script node asset with its fields set; as loaded from an asset, its list of output slots exists even when empty.
    static T ScriptAsset<T>(System.Action<T> set) where T : ScriptNode
    {
        T node = ScriptableObject.CreateInstance<T>();
        node.Connections = new List<ConnectionSlot>();
        set(node);
        return node;
    }

    static void Connect(ScriptNode from, int slot, ScriptNode to)
    {
        from.GetConnections(slot).Add(to);
    }

    // An object's script: the trigger T (Interact for an NPC) runs the action.
    static void Script<T>(GameObject go, ScriptNode action) where T : ScriptNode
    {
        action.GetConnections(0);
        Make.Set(go.AddComponent<ScriptOwner>(), "nodes", new List<ScriptNode> { ScriptAsset<T>(n => Connect(n, 0, action)), action });
    }

    static void BuildInteractObjects()
    {
        // The warden: talks through his script when the player interacts.
        var warden = OnFloor("Warden", 1000, 24, 32, false);
        warden.AddComponent<NPC>().Name = "Warden Ivo";
        warden.AddComponent<Interactable>();
        Make.Set(warden.AddComponent<ScriptOwner>(), "nodes", new List<ScriptNode>(wardenScript));
        warden.SetActive(true);

        var chestGo = OnFloor("Chest", 1080, 20, 20);
        chestGo.AddComponent<tk2dSprite>();
        chestGo.AddComponent<tk2dSpriteAnimator>().Library = chestAnimations;
        // Chest is internal to the game's scripts: added by its type name, as the engine's scene loader does.
        var chest = (Interactable)chestGo.AddComponent(typeof(Interactable).Assembly.GetType("Chest"));
        chest.ID = 501;
        Make.Set(chest, "Item", ChestItem);
        Make.Set(chest, "SFXOpenChest", Make.Clip("OpenChest"));
        Make.Set(chest, "SFXGetReward", Make.Clip("GetReward"));

        // The door: its interact box reaches out in front of the wall that blocks the way.
        var doorGo = OnFloor("Door", 1520, 40, 64);
        doorGo.AddComponent<tk2dSprite>();
        var door = doorGo.AddComponent<Door>();
        door.ID = 502;
        door.SFXOpenDoor = Make.Clip("OpenDoor");
        door.Lock = Make.Sprite<tk2dSprite>(doorGo.transform, "Lock");
        var wall = Make.Go("DoorWall", doorGo.transform);
        wall.layer = Scenes.LayerGround;
        wall.AddComponent<BoxCollider2D>().size = new Vector2(16, 64);

        var plate = OnFloor("Plate", 1580, 24, 24, false);
        plate.AddComponent<Interactable>();
        Make.Set(plate.AddComponent<ScriptOwner>(), "nodes", new List<ScriptNode>(plateScript));
        plate.SetActive(true);

        var areaScriptGo = Make.Go("AreaScript", null, 1590, 40, false);
        Make.Set(areaScriptGo.AddComponent<ScriptOwner>(), "nodes", new List<ScriptNode>(areaScript));
        areaScriptGo.SetActive(true);
    }

    // An object standing on the floor with a box on the interaction layer; inactive ones get their script before they wake.
    static GameObject OnFloor(string name, float x, float width, float height, bool active = true)
    {
        var go = Make.Go(name, null, x, 16 + height / 2, active);
        go.layer = Scenes.LayerInteract;
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }
}
