/*
 * Sets this sprite's frame from the current mission at missionIndex: a finished mission moves the
 * frame to another column, and the mission's icon type picks the row.
 */
using UnityEngine;

public class GoalIcon : MonoBehaviour
{		
	public int missionIndex = 0;
	
	public void UpdateIcon()
	{
		int x = 0;
		// Column x is 0 while the mission is unfinished and 127 once it is finished; an icon type
		// outside the four cases leaves the sprite unchanged.
		if(MissionTracker.missionTracker.currentMissions[missionIndex].missionFinished) x = 127;
		switch(MissionTracker.missionTracker.currentMissions[missionIndex].GetMissionIconType())
		{
		case Mission.MissionIconType.Distance:			// 0 - 63 
			GetComponent<SimpleSprite>().SetLowerLeftPixel(x, 63);
			break;
		case Mission.MissionIconType.Obstacle:			// 64 - 127
			GetComponent<SimpleSprite>().SetLowerLeftPixel(x, 127);
			break;
		case Mission.MissionIconType.Shoes:				// 128 - 191
			GetComponent<SimpleSprite>().SetLowerLeftPixel(x, 191);
			break;
		case Mission.MissionIconType.Votes:				// 192 - 255
			GetComponent<SimpleSprite>().SetLowerLeftPixel(x, 255);
			break;
		}
	}
}
