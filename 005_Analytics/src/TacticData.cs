/*
 * Asset naming a tactic and listing the actions it consists of.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticData : ScriptableObject
{
	public List<ActionData> Actions;
	public string Name = "Unnamed Tactic";
}
