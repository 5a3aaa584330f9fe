/*
 * Mission that clears the first time UsedPurchasedQuickRevive reaches it while it is unfinished; a
 * single event completes it, so nothing is saved.
 */
using UnityEngine;

public class PurchaseUseQuickReviveMission : Mission {

	public PurchaseUseQuickReviveMission (int mn) : base (mn) {

	}

	public override MissionIconType GetMissionIconType() {
		return MissionIconType.Votes;
	}

	public override void UsedPurchasedQuickRevive () {
		if (missionFinished) {
			return;
		}
		ClearMission();
	}

	public override string GetDescription () {
		return "Use a Revive!";
	}
}
