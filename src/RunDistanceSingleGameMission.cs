/*
 * Adds up distance in any shoe within one game and clears once the target is reached; the total is
 * kept in memory only and is zeroed by LevelRestart.
 */
using UnityEngine;

public class RunDistanceSingleGameMission : Mission {
	
	int requiredDistance;
	float gameDistance = 0f;
	
	public RunDistanceSingleGameMission (int rd, int mn) : base (mn) {
		requiredDistance = rd;
	}

	public override MissionIconType GetMissionIconType() {
		return MissionIconType.Distance;
	}
	
	public override void RanDistance (float distance, PlayerModifiers.Modifiers shoeType) {
		if (missionFinished) {
			return;
		}
		gameDistance += distance;
		// Example: with a target of 2 and steps of 0.8, the total reaches 2.4 on the third step
		// and clears.
		if (gameDistance >= requiredDistance) {
			ClearMission();
		}
	}
	
	public override void ClearMission () {
		Debug.Log("Run " + requiredDistance + " miles in one game mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription () {
		return "Run " + requiredDistance.ToString("#,#") + " miles in one game!";
	}
	
	public override void LevelRestart () {
		gameDistance = 0f;
		base.LevelRestart();
	}
}
