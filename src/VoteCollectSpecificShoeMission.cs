/*
 * Adds up, across games, the votes collected while wearing one shoe type and clears once the total
 * reaches the target. The total is saved in PlayerPrefs under "CollectedVotesShoe" plus the shoe
 * name plus the mission number, and it is deleted on clear.
 */
using UnityEngine;

public class VoteCollectSpecificShoeMission : Mission {

	/// <summary>
	/// The constructor always overwrites this 500.
	/// </summary>
	int requiredVotes = 500;
	PlayerModifiers.Modifiers shoeType;

	public VoteCollectSpecificShoeMission (int rv, PlayerModifiers.Modifiers st, int mn) : base (mn) {
		requiredVotes = rv;
		shoeType = st;
	}

	public override MissionIconType GetMissionIconType() {
		return MissionIconType.Votes;
	}

	public override void CollectedVotes (int votes, PlayerModifiers.Modifiers st) {
		if(missionFinished) {
			return;
		}
		// Votes collected in any other shoe type are ignored.
		if (st != shoeType) {
			return;
		}
		// Example: for DoubleVotes on mission 8, the key is "CollectedVotesShoeDoubleVotes8".
		int collectedVotes = PlayerPrefs.GetInt("CollectedVotesShoe" + shoeType.ToString() + missionNumber,0);
		collectedVotes += votes;
		PlayerPrefs.SetInt("CollectedVotesShoe" + shoeType.ToString() + missionNumber, collectedVotes);
		if (collectedVotes >= requiredVotes) {
			ClearMission();
		}
	}

	public override void ClearMission () {
		PlayerPrefs.DeleteKey("CollectedVotesShoe" + shoeType.ToString() + missionNumber);
		Debug.Log("Collect " + requiredVotes + " votes with the " + shoeType.ToString() + " shoes mission complete.");
		base.ClearMission();
	}

	public override string GetDescription () {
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
			return "Collect " + requiredVotes.ToString("#,#") + " votes wearing the " + shoeName + "!";
		} else {
			// Example: with a target of 1000 and 640 saved, this shows 360 left.
			return "Collect " + requiredVotes.ToString("#,#") + " votes wearing the " + shoeName + "! " + (requiredVotes - PlayerPrefs.GetInt("CollectedVotesShoe" + shoeType.ToString() + missionNumber,0)).ToString("#,#") + " left!";
		}
	}
}
