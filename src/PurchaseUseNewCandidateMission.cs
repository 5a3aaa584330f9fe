/*
 * Mission for using a purchased candidate: UsedPurchasedCandidate clears it unless it is already
 * finished, and its description is a fixed string.
 */
using UnityEngine;

public class PurchaseUseNewCandidateMission : Mission {

	public PurchaseUseNewCandidateMission (int mn) : base (mn) {
		Debug.Log("PurchaseUseNewCandidateMission unimplemented. Completing Mission now.");
		ClearMission();
	}

	public override void UsedPurchasedCandidate () {
		if (missionFinished) {
			return;
		}
		ClearMission();
	}

	public override string GetDescription () {
		return "Purchase and use a new candidate!";
	}

}
