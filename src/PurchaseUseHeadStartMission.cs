/*
 * Mission that clears the first time UsedPurchasedHeadStart reaches it while it is unfinished; a
 * single event completes it, so nothing is saved.
 */
using UnityEngine;

public class PurchaseUseHeadStartMission : Mission {

	public PurchaseUseHeadStartMission (int mn) : base (mn) {

	}

	public override MissionIconType GetMissionIconType() {
		return MissionIconType.Votes;
	}

	public override void UsedPurchasedHeadStart () {
		if (missionFinished) {
			return;
		}
		ClearMission();
	}

	public override string GetDescription () {
		return "Use a Head Start!";
	}
}
