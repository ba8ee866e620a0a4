/*
 * Runs a graph of script nodes through impulses. Awake finds the starting nodes, those no
 * connection points to, and gives every node a back-reference. Start sends MapLoaded to them, and
 * the public event methods forward interact, touch, combat and turn events. Update polls starting
 * nodes for new impulses and advances running ones, but only in exploring, combat, cinematic or
 * scene-preparation states with the menu closed. A starting node that already owns a running
 * impulse gets no events and starts no second impulse.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScriptOwner : MonoBehaviour
{
    [SerializeField, HideInInspector]
    protected List<ScriptNode> nodes = new List<ScriptNode>();

    protected List<object> currentSelection = new List<object>();

    protected List<ScriptNode> startingNodes = new List<ScriptNode>();

    public List<ScriptNode> Nodes {
        get {
            return nodes;
        }
    }

    public List<object> CurrentSelection {
        get {
            return currentSelection;
        }
    }

    public Vector2 CurrentEditorOffset { get; set; }

    public List<ScriptImpulse> Impulses { get; protected set; }

    public ScriptImpulse CreateImpulse(ScriptNode startNode, ScriptNode currentNode) {
        // Resets the start node and every node reachable through its connections, skipping any
        // node already flagged Cleared.
        ClearNode(startNode);
        // Flags are then reset on all nodes so the next impulse clears its branch again.
        foreach (ScriptNode node in Nodes) {
            node.Cleared = false;
        }
        var impulse = new ScriptImpulse();
        Impulses.Add(impulse);
        // The impulse is already in Impulses here, so HasDedicatedImpulse counts it from the
        // start.
        impulse.Start(startNode, currentNode, this);
        return impulse;
    }

    protected void ClearNode(ScriptNode node) {
        if (node.Cleared) {
            return;
        }
        node.Clear();
        foreach (ConnectionSlot slot in node.Connections) {
            foreach (ScriptNode connectedNode in slot.Connections) {
                ClearNode(connectedNode);
            }
        }
    }

    protected void Awake() {
        DetermineStartingNodes();
        // Impulses must exist before Start, Update or a trigger uses it.
        Impulses = new List<ScriptImpulse>();
        foreach (ScriptNode node in nodes) {
            node.ScriptOwner = this;
        }
    }

    public void Interact() {
        foreach (ScriptNode node in startingNodes) {
            if (!HasDedicatedImpulse(node)) {
                node.Interact();
            }
        }
    }

    public void FinishCombat() {
        foreach (ScriptNode node in startingNodes) {
            if (!HasDedicatedImpulse(node)) {
                node.FinishCombat();
            }
        }
    }

    public void StartCombatScreen() {
        foreach (ScriptNode node in startingNodes) {
            if (!HasDedicatedImpulse(node)) {
                node.StartCombatScreen();
            }
        }
    }

    public void MonsterEndCombatTurn() {
        foreach (ScriptNode node in startingNodes) {
            if (!HasDedicatedImpulse(node)) {
                node.MonsterEndCombatTurn();
            }
        }
    }

    public void Touch() {
        foreach (ScriptNode node in startingNodes) {
            if (!HasDedicatedImpulse(node)) {
                node.Touch();
            }
        }
    }

    protected void Start() {
        // Nothing runs without a GameController instance.
        if (GameController.Instance == null) {
            return;
        }
        foreach (ScriptNode node in startingNodes) {
            if (!HasDedicatedImpulse(node)) {
                node.MapLoaded();
            }
        }
    }

    protected void Update() {
        if (GameController.Instance == null) {
            return;
        }
        if (UIController.Instance.IngameMenu.BaseMenu.MenuList.IsOpen) {
            return;
        }
        if (GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Exploring) || GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Combat) || GameStateManager.Instance.State.IsState(GameStateManager.GameStates.Cinematic) || GameStateManager.Instance.State.IsState(GameStateManager.GameStates.PreparingChangeScene)) {
            foreach (ScriptNode node in startingNodes) {
                if (node.ShouldStartImpulse() && !HasDedicatedImpulse(node)) {
                    CreateImpulse(node, node);
                }
            }
            // Iterates backward because UpdateImpulse removes finished impulses from the list.
            for (int index = Impulses.Count - 1; index >= 0; --index) {
                UpdateImpulse(Impulses[index]);
            }
        }
    }

    public void UpdateImpulse(ScriptImpulse impulse) {
        // An impulse whose update returns false is finished and dropped, freeing its start node.
        if (!impulse.UpdateImpulse()) {
            Impulses.Remove(impulse);
        }
    }

    protected bool HasDedicatedImpulse(ScriptNode node) {
        foreach (ScriptImpulse impulse in Impulses) {
            if (impulse.StartNode == node) {
                return true;
            }
        }
        return false;
    }

    protected void DetermineStartingNodes() {
        // Every node starts as a candidate and loses that status once any connection targets it;
        // in A→B→C only A remains.
        startingNodes.AddRange(nodes);
        foreach (ScriptNode node in Nodes) {
            foreach (ConnectionSlot slot in node.Connections) {
                foreach (ScriptNode connectedNode in slot.Connections) {
                    startingNodes.Remove(connectedNode);
                }
            }
        }
    }
}
