/*
 * Runs one path through a node graph for a ScriptOwner. Start begins at a node; each UpdateImpulse
 * evaluates the current node, updates it and, once it reports finished, advances along the slot
 * the node picks, spawning extra impulses through the owner for any further links.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScriptImpulse
{
	public ScriptOwner ScriptOwner
	{
		get;
		protected set;
	}

	public ScriptNode CurrentNode
	{
		get;
		set;
	}

	public ScriptNode StartNode
	{
		get;
		protected set;
	}

	public ScriptNode CallbackOnFail
	{
		get;
		set;
	}
	
	public bool LockContinue
	{
		get;
		set;
	}

	public void Start(ScriptNode startNode, ScriptNode currentNode, ScriptOwner scriptOwner)
	{
		StartNode = startNode;
		CurrentNode = currentNode;
		ScriptOwner = scriptOwner;
		StartCurrentNode();
	}

	public bool UpdateImpulse()
	{
		if (CurrentNode != null && EvaluateCurrentNode())
		{
			CurrentNode.Update();
			CheckNodeFinish();
			return true;
		}
		return false;
	}

	private bool EvaluateCurrentNode()
	{
		if (CurrentNode.Evaluate())
		{
			if (!(CurrentNode is ScriptCondition) && !(CurrentNode is ScriptSelector))
			{
				CallbackOnFail = null;
			}

			return true;
		}
		else
		{
			// On failure the impulse ends unless a fail callback is registered; it is handed the
			// impulse and evaluation is retried on whatever CurrentNode it leaves.
			CurrentNode = null;
			if (CallbackOnFail != null)
			{
				CallbackOnFail.ImpulseFailedCallback(this);
				return EvaluateCurrentNode();
			}

			return false;
		}
	}
	
	protected void CheckNodeFinish()
	{
		if (CurrentNode.IsFinished() && !LockContinue)
		{
			// We only need to remember next node(s) because we want to be able to erase
			// currently finished node in FinishNode
			List<ScriptNode> nextNodes = CurrentNode.GetConnections(CurrentNode.GetImpulseConnectionIndex());
			CurrentNode.FinishNode(this);
			if (nextNodes.Count > 0)
			{
				CurrentNode = nextNodes[0];
				StartCurrentNode();

				for (int i = 1; i < nextNodes.Count; ++i)
				{
					ScriptOwner.CreateImpulse(StartNode, nextNodes[i]);
				}
			}
			else
			{
				CurrentNode = null;
			}
		}
	}

	protected void StartCurrentNode()
	{
		// The owner is assigned before StartNode so GetTarget can fall back to it; a node
		// finishing inside StartNode chains to the next in the same call.
		CurrentNode.ScriptOwner = ScriptOwner;
		CurrentNode.StartNode(this);
		if (EvaluateCurrentNode())
		{
			CheckNodeFinish();
		}
	}

	public bool IsFinished()
	{
		return CurrentNode == null;
	}
}
