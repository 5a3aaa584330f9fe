/*
 * Counts obstacle hits the player survives across games, saving the count in PlayerPrefs under
 * "SurviveObstacle" plus the mission number, and clears when the target is reached.
 */
using UnityEngine;

public class SurviveObstacleMission : Mission {

	int requiredHits;
	
	public SurviveObstacleMission (int rh, int mn) : base (mn) {
		requiredHits = rh;
	}

	public override MissionIconType GetMissionIconType() {
		return MissionIconType.Obstacle;
	}

	public override void SurvivedObstacleHit () {
		if (missionFinished) {
			return;
		}
		int currentHitCount = PlayerPrefs.GetInt("SurviveObstacle" + missionNumber,0);
		// The count is incremented before it is saved and compared. Example: with 2 saved and a
		// target of 3, 3 is written and the mission clears.
		PlayerPrefs.SetInt("SurviveObstacle" + missionNumber, ++currentHitCount);
		if (currentHitCount >= requiredHits) {
			ClearMission();
		}
	}
	
	public override void ClearMission () {
		PlayerPrefs.DeleteKey("SurviveObstacle" + missionNumber);
		Debug.Log("Hit " + requiredHits + " obstacles with shoes on mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription () {
		if (missionFinished) {
			return "Hit " + requiredHits + " obstacles with shoes on!";
		} else {
			return "Hit " + requiredHits + " obstacles with shoes on! " + (requiredHits - PlayerPrefs.GetInt("SurviveObstacle" + missionNumber,0)) + " left!";
		}
	}
}
