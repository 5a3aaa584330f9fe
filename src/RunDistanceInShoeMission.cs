/*
 * Adds up, across games, the distance run in one given shoe type and clears when the total reaches
 * the target. Progress is saved in PlayerPrefs under "RunDistance" plus the shoe name plus the
 * mission number, is deleted on clear, and is read back by GetDescription to show what is left.
 */
using UnityEngine;

public class RunDistanceInShoeMission : Mission {

	float requiredDistance;
	PlayerModifiers.Modifiers shoeType;

	public RunDistanceInShoeMission (float rd, PlayerModifiers.Modifiers st, int mn) : base (mn) {
		requiredDistance = rd;
		shoeType = st;
	}

	public override MissionIconType GetMissionIconType() {
		return MissionIconType.Distance;
	}

	public override void RanDistance (float distance, PlayerModifiers.Modifiers st) {
		if (missionFinished) {
			return;
		}
		// Distance reported for any other shoe type is ignored.
		if (shoeType != st) {
			return;
		}
		// For a shoe mission, distance reported while IsInSocks is true is ignored; a socks
		// mission (None) skips this check.
		if (PresidentPlayer.Instance.IsInSocks() == true && shoeType != PlayerModifiers.Modifiers.None) {
			return;
		}
		// Example: a Magnet mission numbered 4 uses the key "RunDistanceMagnet4".
		float currentDistance = PlayerPrefs.GetFloat("RunDistance" + shoeType.ToString() + missionNumber,0f);
		currentDistance += distance;
		PlayerPrefs.SetFloat("RunDistance" + shoeType.ToString() + missionNumber, currentDistance);
		if (currentDistance >= requiredDistance) {
			ClearMission();
		}
	}

	public override void ClearMission () {
		PlayerPrefs.DeleteKey("RunDistance" + shoeType.ToString() + missionNumber);
		Debug.Log("Run " + requiredDistance + " miles in " + shoeType.ToString() + " shoe mission complete.");
		base.ClearMission();
	}

	public override string GetDescription () {
		// Four shoe types get display names; the others show their enum name.
		string shoeName = shoeType.ToString();
		if (shoeType == PlayerModifiers.Modifiers.DoubleJump) {
			shoeName = "Dual Jets";
		}
		if (shoeType == PlayerModifiers.Modifiers.DoubleVotes) {
			shoeName = "Magic Slippers";
		}
		if (shoeType == PlayerModifiers.Modifiers.Magnet) {
			shoeName = "Electroboots";
		}
		if (shoeType == PlayerModifiers.Modifiers.TripleShield) {
			shoeName = "Triple Busters";
		}
		if (missionFinished) {
			if (shoeType == PlayerModifiers.Modifiers.None) {
				return "Run " + requiredDistance.ToString("#,#") + " miles in your socks!";
			} else {
				return "Run " + requiredDistance.ToString("#,#") + " miles in the " + shoeName + "!";
			}
		} else {
			if (shoeType == PlayerModifiers.Modifiers.None) {
				// Example: with a target of 1000 and 312.6 saved, this shows 687 left, because the
				// difference 687.4 is truncated by the int cast.
				return "Run " + requiredDistance.ToString("#,#") + " miles in your socks! " + ((int)(requiredDistance - PlayerPrefs.GetFloat("RunDistance" + shoeType.ToString() + missionNumber, 0f))).ToString("#,#") + " left!";
			} else {
				return "Run " + requiredDistance.ToString("#,#") + " miles in the " + shoeName + "! " + ((int)(requiredDistance - PlayerPrefs.GetFloat("RunDistance" + shoeType.ToString() + missionNumber, 0f))).ToString("#,#") + " left!";
			}
		}
	}
}
