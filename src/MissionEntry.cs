/*
 * Holds inspector-set data for one mission: its type, a shoe value and two integer parameters.
 */
using UnityEngine;

public class MissionEntry : MonoBehaviour {
	public MissionTracker.MissionTypes missionType;
	public PlayerModifiers.Modifiers shoeParameter;
	public int intParameter1;
	public int intParameter2;
}
