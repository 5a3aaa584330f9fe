/*
 * Mission for upgrading any shoe: UpgradedShoe clears it the first time it is called while
 * unfinished, whatever shoe type is passed.
 */
using UnityEngine;

public class UpgradeShoeMission : Mission {

	public UpgradeShoeMission (int mn) : base (mn) {
		Debug.Log("UpgradeShoeMission unimplemented. Completing Mission now.");
		ClearMission();
	}
	
	public override void UpgradedShoe (PlayerModifiers.Modifiers upgradedShoeType) {
		if (missionFinished) {
			return;
		}
		ClearMission();
	}
	
	public override string GetDescription () {
		return "Upgrade any shoes!";
	}
}
