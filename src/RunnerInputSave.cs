/*
 * Asset holding a recorded run: its jump press and release events by tick, and the random seed
 * used.
 */
using System.Collections.Generic;
using UnityEngine;

public class RunnerInputSave : ScriptableObject
{
	public List<InputEventClass> InputEvents;
	public int Seed;
}

/// <summary>
/// Serializable so Unity can store the event list inside the asset.
/// </summary>
[System.Serializable]
public class InputEventClass
{
	public int Tick;
	public bool JumpPressed;

	public InputEventClass(int tick, bool jumpPressed)
	{
		Tick = tick;
		JumpPressed = jumpPressed;
	}
}
