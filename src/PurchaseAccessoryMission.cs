/*
 * Mission that clears the first time BoughtAccessory reaches it while it is unfinished; a single
 * event completes it, so no progress is saved.
 */
using UnityEngine;

public class PurchaseAccessoryMission : Mission {

	public PurchaseAccessoryMission (int mn) : base (mn) {

	}

	public override MissionIconType GetMissionIconType() {
		return MissionIconType.Votes;
	}

	public override void BoughtAccessory () {
		if (missionFinished) {
			return;
		}
		ClearMission();
	}

	public override string GetDescription () {
		return "Run wearing a hat!";
	}

}
