/*
 * Adds up distance across games in any shoe and clears once the total reaches the target; the
 * running total is saved in PlayerPrefs under "RunDistance" plus the mission number and deleted on
 * clear.
 */
using UnityEngine;

public class RunDistanceMission : Mission {

	float requiredDistance;

	public RunDistanceMission (float rd, int mn) : base (mn) {
		requiredDistance = rd;
	}

	public override MissionIconType GetMissionIconType() {
		return MissionIconType.Distance;
	}

	public override void RanDistance (float distance, PlayerModifiers.Modifiers shoeType) {
		if (missionFinished) {
			return;
		}
		// Example: mission 5 uses "RunDistance5", a different key from the shoe mission's, which
		// adds the shoe name.
		float currentDistance = PlayerPrefs.GetFloat("RunDistance" + missionNumber,0f);
		currentDistance += distance;
		PlayerPrefs.SetFloat("RunDistance" + missionNumber, currentDistance);
		if (currentDistance >= requiredDistance) {
			ClearMission();
		}
	}

	public override void ClearMission () {
		PlayerPrefs.DeleteKey("RunDistance" + missionNumber);
		Debug.Log("Run " + requiredDistance + " miles mission complete.");
		base.ClearMission();
	}

	public override string GetDescription () {
		if (missionFinished) {
			return "Run " + requiredDistance.ToString("#,#") + " miles!";
		} else {
			// Example: with a target of 500 and 120.9 saved, the cast gives 120, so this shows 380
			// miles left.
			return "Run " + requiredDistance.ToString("#,#") + " miles! " + (requiredDistance - (int)PlayerPrefs.GetFloat("RunDistance" + missionNumber,0f)).ToString("#,#") + " miles left!";
		}
	}
}
