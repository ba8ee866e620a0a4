/*
 * Base type for action nodes; all behaviour comes from ScriptNode.
 */
using UnityEngine;

[System.Serializable]
public abstract class ScriptAction : ScriptNode
{

}
