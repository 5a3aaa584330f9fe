/*
 * Counts votes collected in one game, in any shoe, and clears once the target is reached; the
 * count lives in memory only, and LevelRestart zeroes it.
 */
using UnityEngine;

public class VotesInOneGameMission : Mission {

	/// <summary>
	/// The constructor always overwrites this 50.
	/// </summary>
	int requiredVotes = 50;
	int collectedVotes = 0;

	public VotesInOneGameMission (int rv, int mn) : base (mn) {
		requiredVotes = rv;
	}

	public override MissionIconType GetMissionIconType() {
		return MissionIconType.Votes;
	}

	public override void CollectedVotes (int votes, PlayerModifiers.Modifiers st) {
		if (missionFinished) {
			return;
		}
		collectedVotes += votes;
		// Example: with a target of 50, collecting 30 and then 25 reaches 55 and clears.
		if (collectedVotes >= requiredVotes) {
			ClearMission();
		}
	}

	public override void ClearMission () {
		Debug.Log("Collect " + requiredVotes + " votes in one game mission complete.");
		base.ClearMission();
	}

	public override string GetDescription () {
		return "Collect " + requiredVotes.ToString("#,#") + " votes in one game!";
	}
	
	public override void LevelRestart () {
		collectedVotes = 0;
		base.LevelRestart();
	}
	
}
