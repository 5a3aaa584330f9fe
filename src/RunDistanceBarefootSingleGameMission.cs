/*
 * Counts distance run in one game while barefoot and clears once that game's total reaches the
 * target; the total lives only in memory, and LevelRestart zeroes it.
 */
using UnityEngine;

public class RunDistanceBarefootSingleGameMission : Mission {

	int requiredDistance;
	float gameDistance = 0f;

	public RunDistanceBarefootSingleGameMission (int rd, int mn) : base (mn) {
		requiredDistance = rd;
	}

	public override MissionIconType GetMissionIconType() {
		return MissionIconType.Distance;
	}

	public override void RanDistance (float distance, PlayerModifiers.Modifiers shoeType) {
		if (missionFinished) {
			return;
		}
		// Both checks must pass: a None shoe type does not count unless IsInSocks also reports
		// true.
		if (shoeType != PlayerModifiers.Modifiers.None) {
			return;
		}
		if (PresidentPlayer.Instance.IsInSocks() == false) {
			return;
		}
		gameDistance += distance;
		// Example: with a target of 3 and steps of 1.2, the total goes 1.2, 2.4, 3.6 and clears on
		// the third step.
		if (gameDistance >= requiredDistance) {
			ClearMission();
		}
	}

	public override void ClearMission () {
		Debug.Log("Run " + requiredDistance.ToString("#,#") + " miles barefoot in one game mission complete.");
		base.ClearMission();
	}

	public override string GetDescription () {
		return "Run " + requiredDistance.ToString("#,#") + " miles in your socks in one game!";
	}

	public override void LevelRestart () {
		gameDistance = 0f;
		base.LevelRestart();
	}
}
