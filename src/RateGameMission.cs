/*
 * Mission for rating the game: RatedGame clears it unless it is already finished, and its
 * description never changes.
 */
using UnityEngine;

public class RateGameMission : Mission {
	
	public RateGameMission (int mn) : base (mn) {
		Debug.Log("RateGameMission unimplemented. Completing Mission now.");
		ClearMission();
	}
	
	public override void RatedGame () {
		if (missionFinished) {
			return;
		}
		ClearMission();
	}
	
	public override string GetDescription () {
		return "Rate the game!";
	}
	
}
