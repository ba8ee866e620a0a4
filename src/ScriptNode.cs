/*
 * Defines graph nodes as assets whose links are grouped into connection slots. Subclasses override
 * StartNode, Update, Evaluate and IsFinished, which ScriptImpulse calls, and pick the outgoing
 * slot with GetImpulseConnectionIndex; cinematic calls pass the node itself to GameStateManager.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ConnectionSlot
{
	public List<ScriptNode> Connections = new List<ScriptNode>();
}

[System.Serializable]
public abstract class ScriptNode : ScriptableObject
{
	public static float SNAP_SIZE = 20;

	[HideInInspector]
	public Vector2 EditorPos;

	[HideInInspector]
	public List<ConnectionSlot> Connections;

	/// <summary>
	/// ID also forms TriggerOnceCondition's progress key.
	/// </summary>
	[HideInInspector]
	public int ID;

	protected bool finished;

	public ScriptOwner ScriptOwner
	{
		get;
		set;
	}

	public virtual int ConnectionSlots
	{
		get
		{
			return 1;
		}
	}

	public bool Cleared
	{
		get;
		set;
	}

	public virtual Color GetConnectionColor(int connectionSlot)
	{
		return Color.white;
	}

	public List<ScriptNode> GetConnections(int slotIndex)
	{
		if (Connections == null)
		{
			Connections = new List<ConnectionSlot>();
		}

		// Slots are created on demand, so any index is valid: asking for slot 1 on an empty list
		// adds two empty slots.
		while (slotIndex >= Connections.Count)
		{
			Connections.Add(new ConnectionSlot());
		}

		return Connections[slotIndex].Connections;
	}
	
	/// <summary>
	/// Marks the node cleared and makes IsFinished false again for nodes using the default.
	/// </summary>
	public virtual void Clear()
	{
		Cleared = true;
		finished = false;
	}

	protected void StartCinematic()
	{
		GameStateManager.Instance.StartCinematic(this);
	}

	protected void EndCinematic()
	{
		GameStateManager.Instance.EndCinematic(this);
	}

	public virtual void StartNode(ScriptImpulse impulse) {}
	public virtual void FinishNode(ScriptImpulse impulse) {}
	public virtual void Update() {}
	public virtual bool Evaluate() { return true; }
	public virtual bool IsFinished() { return finished; }
	public virtual void Finish() { finished = true; }

	public virtual void Interact() {}
	public virtual void Touch() {}
	public virtual void MapLoaded() {}
	public virtual void FinishCombat() {}
	public virtual void StartCombatScreen() {}
	public virtual void MonsterEndCombatTurn() {}

	public virtual int GetImpulseConnectionIndex()
	{
		return 0;
	}

	public virtual bool ShouldStartImpulse()
	{
		return true;
	}
	
	public virtual void ImpulseFailedCallback(ScriptImpulse impulse)
	{
	}

	/// <summary>
	/// A null Target means the owner's object; a Monster named "Spectral Wolf" maps to the player's
	/// follower and any PlayerController to the player singleton, when one exists; other targets
	/// are returned as they are.
	/// </summary>
	public GameObject GetTarget(GameObject Target)
	{
		if (Target != null)
		{
			if (Target.GetComponent<Monster>() != null 
			    && Target.GetComponent<Monster>().Name == "Spectral Wolf"
			    && PlayerController.Instance != null)
			{
				return PlayerController.Instance.Follower.gameObject;
			}
			if (Target.GetComponent<PlayerController>() != null
			    && PlayerController.Instance != null)
			{
				return PlayerController.Instance.gameObject;
			}

			return Target;
		}

		return ScriptOwner.gameObject;
	}
}
