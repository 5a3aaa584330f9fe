/*
 * Mission that clears when StartedWithShoes reports the shoe type this mission was built with; any
 * other type leaves it open.
 */
using UnityEngine;

public class StartWithShoeMission : Mission {

	PlayerModifiers.Modifiers shoeType;

	public StartWithShoeMission (PlayerModifiers.Modifiers st, int mn) : base (mn) {
		shoeType = st;
	}

	public override MissionIconType GetMissionIconType() {
		return MissionIconType.Votes;
	}

	public override void StartedWithShoes (PlayerModifiers.Modifiers startShoeType) {
		if (missionFinished) {
			return;
		}
		if (startShoeType == shoeType) {
			ClearMission();
		}
	}

	public override string GetDescription () {
		// Four shoe types get display names; any other type is shown by its enum name followed by
		// "shoes".
		if (shoeType == PlayerModifiers.Modifiers.DoubleJump) {
			return "Start the game with the Dual Jets!";
		}
		if (shoeType == PlayerModifiers.Modifiers.DoubleVotes) {
			return "Start the game with the Magic Slippers!";
		}
		if (shoeType == PlayerModifiers.Modifiers.Magnet) {
			return "Start the game with the Electroboots!";
		}
		if (shoeType == PlayerModifiers.Modifiers.TripleShield) {
			return "Start the game with the Triple Busters!";
		}
		return "Start the game with the " + shoeType.ToString() + " shoes!";
	}
}
