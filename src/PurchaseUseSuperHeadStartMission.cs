/*
 * Mission that clears the first time UsedPurchasedSuperHeadStart reaches it while it is
 * unfinished; a single event completes it, so no counter is kept.
 */
using UnityEngine;

public class PurchaseUseSuperHeadStartMission : Mission {

	public PurchaseUseSuperHeadStartMission (int mn) : base (mn) {

	}

	public override MissionIconType GetMissionIconType() {
		return MissionIconType.Votes;
	}

	public override void UsedPurchasedSuperHeadStart () {
		if (missionFinished) {
			return;
		}
		ClearMission();
	}

	public override string GetDescription () {
		return "Use a Super Head Start!";
	}
}
