/*
 * Shows the description of the current mission at missionIndex in this object's SpriteText.
 */
using UnityEngine;

public class GoalLabel : MonoBehaviour
{
	public int missionIndex = 0;
	
	public void UpdateLabel()
	{
		gameObject.GetComponent<SpriteText>().Text = MissionTracker.missionTracker.currentMissions[missionIndex].GetDescription();
	}
}
