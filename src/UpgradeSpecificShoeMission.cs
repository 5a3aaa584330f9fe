/*
 * Mission tied to one shoe type; UpgradedShoe clears it only when the upgraded type matches, and
 * the description uses the raw enum name.
 */
using UnityEngine;

public class UpgradeSpecificShoeMission : Mission {

	PlayerModifiers.Modifiers shoeType;

	public UpgradeSpecificShoeMission (PlayerModifiers.Modifiers st, int mn) : base (mn) {
		shoeType = st;
		Debug.Log("UpgradeSpecificShoeMission unimplemented. Completing Mission now.");
		ClearMission();
	}
	
	public override void UpgradedShoe (PlayerModifiers.Modifiers upgradedShoeType) {
		if (missionFinished) {
			return;
		}
		if (upgradedShoeType == shoeType) {
			ClearMission();
		}
	}

	public override string GetDescription () {
		return "Upgrade the " + shoeType.ToString() + " shoes!";
	}
}
