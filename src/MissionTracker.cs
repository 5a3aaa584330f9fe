/*
 * Keeps the player's three active missions, builds them from serialized mission sets chosen by a
 * set index saved in PlayerPrefs, and pays a vote reward once every mission in the current set is
 * complete. Start publishes the instance through the static field and builds the missions, and the
 * static event methods read that field, so they rely on Start having run. Gameplay code calls the
 * static event methods, and each one passes the event to all three missions, which decide for
 * themselves whether it counts. SpawnMissionPopup shows one mission's popup at a time and queues
 * the others by slot until MissionPopupFinished runs.
 */
using UnityEngine;

public class MissionTracker : MonoBehaviour {
	/// <summary>
	/// Set in Start and cleared in OnDestroy; every static method reaches the missions and popup
	/// state through it.
	/// </summary>
	public static MissionTracker missionTracker;
	/// <summary>
	/// When unassigned, SpawnMissionPopup returns at once; it is shown and hidden with
	/// SetActiveRecursively.
	/// </summary>
	public GameObject missionPopup;
	/// <summary>
	/// Told which mission slot to draw before each popup is shown.
	/// </summary>
	public GoalIcon popupIcon;
	/// <summary>
	/// Slots 0 to 2 hold mission1 to mission3 of the current set, or plain Mission objects once the
	/// sets run out.
	/// </summary>
	public Mission[] currentMissions;
	/// <summary>
	/// One pending flag per slot for popups requested while another is showing; asking twice for
	/// the same slot still queues only one popup.
	/// </summary>
	private bool[] spawnPopup;
	/// <summary>
	/// True from the moment a popup starts until MissionPopupFinished clears it.
	/// </summary>
	private bool spawningPopup = false;

	/// <summary>
	/// SetMission switches on these values to pick the Mission subclass; any value outside these
	/// names falls through to a plain Mission.
	/// </summary>
	public enum MissionTypes {JumpOverProtesters, FallIntoHoles, DodgeMissile, HitProtesters, RunMilesInShoe, CollectShoe, CollectVotes, CollectVotesOneGame, RunMiles, 
		EndGameBetween, CoverMilesInBareFeet, PurchaseUseHeadStart, PurchaseUseNewCandidate, UpgradeShoe, UpgradeSpecificShoe, PurchaseUseQuickRevive, PurchaseUseSuperHeadStart, PurchaseAccessory, RateGame,
		StartWithSpecificShoes, JumpOverRam, KeepShoesOnDistance, JumpMission, FaceSlideDistance, JumpMissionSingleGame, DoubleJumpMission, CollectVotesSpecificShoe, SurviveObstacles, JumpOverPaparazzi, JumpOverBell, RunMilesInSingleGame, HitBombs};

	/// <summary>
	/// Set i supplies the missions numbered 3i, 3i+1 and 3i+2, and the array length is the number
	/// of sets before the missions run out.
	/// </summary>
	public MissionList[] missionLists;

	/// <summary>
	/// Serializable, so the inspector can edit the three entries of each set inside missionLists.
	/// </summary>
	[System.Serializable]
	public class MissionList {
		public MissionEntry mission1;
		public MissionEntry mission2;
		public MissionEntry mission3;
	}

	/// <summary>
	/// The static field is set before anything else, and the arrays are allocated before
	/// GetSetOfMissions writes into currentMissions.
	/// </summary>
	void Start () {
		missionTracker = this;
		currentMissions = new Mission[3];
		spawnPopup = new bool[3];
		for (int i = 0; i < 3; i++) {
			spawnPopup[i] = false;
		}
		GetSetOfMissions();
	}

	/// <summary>
	/// Clearing the static field lets the check in RanDistance skip its work once this object is
	/// gone.
	/// </summary>
	void OnDestroy () {
		missionTracker = null;
	}

	/// <summary>
	/// Example: set 2 needs the keys MissionComplete6, MissionComplete7 and MissionComplete8 to all
	/// hold 1; a missing key reads as 0, so the set counts as incomplete.
	/// </summary>
	public bool CurrentMissionSetComplete () {
		int currentMissionSetIndex = PlayerPrefs.GetInt("CurrentMissionSet", 0);
		return PlayerPrefs.GetInt("MissionComplete" + (currentMissionSetIndex * 3), 0) == 1 && PlayerPrefs.GetInt("MissionComplete" + ((currentMissionSetIndex * 3) + 1), 0) == 1 && PlayerPrefs.GetInt("MissionComplete" + ((currentMissionSetIndex * 3) + 2), 0) == 1;
	}

	/// <summary>
	/// Example: set 0 pays 300 votes and set 3 pays 600.
	/// </summary>
	public int GetMissionReward () {
		int currentMissionSetIndex = PlayerPrefs.GetInt("CurrentMissionSet", 0);
		return (currentMissionSetIndex * 100) + 300;
	}

	/// <summary>
	/// Pays for and moves past the current set when all three of its missions are complete, saves
	/// the index, then fills all three slots.
	/// </summary>
	public void GetSetOfMissions () {
		int currentMissionSetIndex = PlayerPrefs.GetInt("CurrentMissionSet", 0);
		if (CurrentMissionSetComplete() == true) {
			System.Collections.Generic.Dictionary<string,string> eventParameters = new System.Collections.Generic.Dictionary<string,string>();
			eventParameters.Add("missionSet", "" + currentMissionSetIndex);
			// The reward is computed before the index is incremented below, so it pays for the set
			// that was just finished.
			eventParameters.Add("reward", "" + GetMissionReward());
			eventParameters.Add("gameNum", "" + SaveData.GetTotalGames());
			FlurryManager.LogEventWithParameters("Mission Set Complete", eventParameters);
			Debug.Log("Mission Set Complete! Adding " + GetMissionReward() + " votes.");
			SaveData.IncreaseTotalVotes(GetMissionReward());
			// The store's vote total and text are refreshed only in the MainMenu scene.
			if (Application.loadedLevelName == "MainMenu") {
				Store.StoreInstance.TotalVotes = SaveData.LoadTotalVotes();
				Store.StoreInstance.FormatTotalVoteText();
			}
			// Each call moves forward by at most one set, even if the next set were also complete.
			currentMissionSetIndex++;
		}
		// Written back even when unchanged, so the key exists after the first call.
		PlayerPrefs.SetInt("CurrentMissionSet", currentMissionSetIndex);
		// Past the last set, the missions are built without a list lookup.
		if (currentMissionSetIndex < missionLists.GetLength(0)) {
			SetMission(0, (currentMissionSetIndex * 3));
			SetMission(1, (currentMissionSetIndex * 3) + 1);
			SetMission(2, (currentMissionSetIndex * 3) + 2);
		} else {
			// Example: with 4 sets, the slots get numbers 12, 13 and 14, which index no list, so
			// they become plain Mission objects.
			currentMissions[0] = new Mission(missionLists.GetLength(0) * 3);
			currentMissions[1] = new Mission((missionLists.GetLength(0) * 3) + 1);
			currentMissions[2] = new Mission((missionLists.GetLength(0) * 3) + 2);
		}
	}

	/// <summary>
	/// Compares only the saved index with the number of sets; it does not check whether the current
	/// set is complete.
	/// </summary>
	public bool HasMoreMissions () {
		int currentMissionSetIndex = PlayerPrefs.GetInt("CurrentMissionSet", 0);
		if (currentMissionSetIndex < missionLists.GetLength(0)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Turns a global mission number into its set and slot, then builds the matching Mission
	/// subclass into the given slot.
	/// </summary>
	void SetMission(int currentMissionIndex, int missionNumber) {
		Mission newMission;
		// Example: mission 7 gives set 2 and slot 1, so the entry is missionLists[2].mission2.
		int missionListNumber = missionNumber / 3;
		int missionNumberInList = missionNumber % 3;
		MissionEntry mission;
		switch (missionNumberInList) {
		case 0:
			mission = missionLists[missionListNumber].mission1;
			break;
		case 1:
			mission = missionLists[missionListNumber].mission2;
			break;
		case 2:
			mission = missionLists[missionListNumber].mission3;
			break;
		// Reached only when missionNumber is negative, because the C# % operator keeps the sign of
		// the dividend.
		default:
			Debug.Log("Mission list error.");
			mission = missionLists[missionListNumber].mission3;
			break;
		}
		// intParameter1 is the target count or distance, intParameter2 is the second bound for
		// EndGameBetween, and shoeParameter is the shoe type for the shoe-specific missions.
		switch (mission.missionType) {
		case MissionTypes.CollectVotes:
			newMission = new CollectVotesMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.EndGameBetween:
			newMission = new EndBetweenDistancesMission(mission.intParameter1, mission.intParameter2, missionNumber);
			break;
		case MissionTypes.HitProtesters:
			newMission = new HitProtesterMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.HitBombs:
			newMission = new HitBombMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.FallIntoHoles:
			newMission = new HoleMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.RunMiles:
			newMission = new RunDistanceMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.CollectVotesOneGame:
			newMission = new VotesInOneGameMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.JumpOverProtesters:
			newMission = new JumpOverProtesterMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.JumpOverPaparazzi:
			newMission = new JumpOverPaparazziMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.JumpOverBell:
			newMission = new JumpOverBellMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.DodgeMissile:
			newMission = new DodgeEagleMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.RunMilesInShoe:
			newMission = new RunDistanceInShoeMission(mission.intParameter1, mission.shoeParameter, missionNumber);
			break;
		case MissionTypes.CollectShoe:
			newMission = new CollectShoeMission(mission.intParameter1, mission.shoeParameter, missionNumber);
			break;
		case MissionTypes.CoverMilesInBareFeet:
			newMission = new RunDistanceBarefootSingleGameMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.RunMilesInSingleGame:
			newMission = new RunDistanceSingleGameMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.PurchaseUseHeadStart:
			newMission = new PurchaseUseHeadStartMission(missionNumber);
			break;
		case MissionTypes.PurchaseUseNewCandidate:
			newMission = new PurchaseUseNewCandidateMission(missionNumber);
			break;
		case MissionTypes.UpgradeShoe:
			newMission = new UpgradeShoeMission(missionNumber);
			break;
		case MissionTypes.UpgradeSpecificShoe:
			newMission = new UpgradeSpecificShoeMission(mission.shoeParameter, missionNumber);
			break;
		case MissionTypes.PurchaseUseQuickRevive:
			newMission = new PurchaseUseQuickReviveMission(missionNumber);
			break;
		case MissionTypes.PurchaseUseSuperHeadStart:
			newMission = new PurchaseUseSuperHeadStartMission(missionNumber);
			break;
		case MissionTypes.PurchaseAccessory:
			newMission = new PurchaseAccessoryMission(missionNumber);
			break;
		case MissionTypes.RateGame:
			newMission = new RateGameMission(missionNumber);
			break;
		case MissionTypes.StartWithSpecificShoes:
			newMission = new StartWithShoeMission(mission.shoeParameter, missionNumber);
			break;
		case MissionTypes.JumpOverRam:
			newMission = new JumpOverRockMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.KeepShoesOnDistance:
			newMission = new KeepShoesOnDistanceMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.JumpMission:
			newMission = new JumpMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.FaceSlideDistance:
			newMission = new FaceSlideMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.JumpMissionSingleGame:
			newMission = new JumpSingleGameMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.DoubleJumpMission:
			newMission = new DoubleJumpMission(mission.intParameter1, missionNumber);
			break;
		case MissionTypes.CollectVotesSpecificShoe:
			newMission = new VoteCollectSpecificShoeMission(mission.intParameter1, mission.shoeParameter, missionNumber);
			break;
		case MissionTypes.SurviveObstacles:
			newMission = new SurviveObstacleMission(mission.intParameter1, missionNumber);
			break;
		// Only enum values outside the named members land here.
		default:
			newMission = new Mission(missionNumber);
			break;
		}
		// The shown subclasses that save progress in PlayerPrefs build their keys from
		// missionNumber, so a mission rebuilt for the same number picks up its saved progress.
		currentMissions[currentMissionIndex] = newMission;
	}

	/// <summary>
	/// Calls LevelRestart on each slot; the per-game missions use it to zero their in-memory
	/// counters.
	/// </summary>
	public static void ResetOneshotMissions () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].LevelRestart();
		}
	}

	/// <summary>
	/// Like the relays after it, this forwards to all three slots and relies on each slot being
	/// non-null, which GetSetOfMissions ensures in both of its branches.
	/// </summary>
	public static void JumpOverProtester () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].JumpOverProtester();
		}
	}

	public static void JumpOverPaparazzi () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].JumpOverPaparazzi();
		}
	}

	public static void JumpOverBell () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].JumpOverBell();
		}
	}

	public static void JumpOverRock () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].JumpOverRock();
		}
	}

	public static void EagleDodged () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].EagleDodged();
		}
	}

	public static void FellInHole () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].FellInHole();
		}
	}

	public static void HitProtester () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].HitProtester();
		}
	}

	public static void HitBomb () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].HitBomb();
		}
	}

	public static void CollectedShoe (PlayerModifiers.Modifiers shoeType) {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].CollectedShoe(shoeType);
		}
	}

	/// <summary>
	/// The shoe type travels with the vote count so that shoe-specific missions can ignore votes
	/// collected in other shoes.
	/// </summary>
	public static void CollectedVotes (int votes, PlayerModifiers.Modifiers shoeType) {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].CollectedVotes(votes, shoeType);
		}
	}

	public static void EndedGameWithVotes (int votes) {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].EndedGameWithVotes(votes);
		}
	}


	public static void RanDistance (float distance, PlayerModifiers.Modifiers shoeType) {
		// Unity's bool conversion is false both for null and for a destroyed object, so distance
		// reported with no tracker is dropped.
		if (missionTracker) {
			for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
				missionTracker.currentMissions[i].RanDistance(distance, shoeType);
			}
		}
	}

	public static void EndedGameWithDistance (int distance) {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].EndedGameWithDistance(distance);
		}
	}

	public static void UsedPurchasedHeadStart () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].UsedPurchasedHeadStart();
		}
	}

	public static void UsedPurchasedCandidate () {
	}

	public static void UpgradedShoe (PlayerModifiers.Modifiers shoeType) {

	}

	public static void UsedPurchasedQuickRevive () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].UsedPurchasedQuickRevive();
		}
	}

	public static void UsedPurchasedSuperHeadStart () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].UsedPurchasedSuperHeadStart();
		}
	}

	public static void BoughtAccessory () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].BoughtAccessory();
		}
	}

	public static void RatedGame () {
	}

	public static void StartedWithShoes (PlayerModifiers.Modifiers shoeType) {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].StartedWithShoes(shoeType);
		}
	}

	public static void SlidOnFace (float distance) {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].SlidOnFace(distance);
		}
	}

	/// <summary>
	/// The flag lets missions that count jumps tell double jumps apart from single ones.
	/// </summary>
	public static void Jumped (bool doubleJump) {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].Jumped(doubleJump);
		}
	}

	public static void SurvivedObstacleHit () {
		for (int i = 0; i < missionTracker.currentMissions.GetLength(0); i++) {
			missionTracker.currentMissions[i].SurvivedObstacleHit();
		}
	}

	/// <summary>
	/// Runs through Invoke 2.4 s after a popup starts; it shows the lowest queued slot first and
	/// returns, so the others stay queued for the next finish.
	/// </summary>
	public void MissionPopupFinished () {
		missionTracker.spawningPopup = false;
		for (int i = 0; i < 3; i++) {
			if (missionTracker.spawnPopup[i]) {
				missionTracker.spawnPopup[i] = false;
				SpawnMissionPopup(i);
				return;
			}
		}
		// Nothing is queued, so the popup is hidden.
		missionTracker.missionPopup.SetActiveRecursively(false);
	}

	void DoItweenLeave () {
	}

	/// <summary>
	/// Shows a slot's popup, or queues it if one is already showing.
	/// </summary>
	public static void SpawnMissionPopup (int missionIndex) {
		if (!missionTracker.missionPopup) {
			return;
		}
		if (missionTracker.spawningPopup) {
			missionTracker.spawnPopup[missionIndex] = true;
			return;
		}
		missionTracker.spawningPopup = true;
		missionTracker.missionPopup.SetActiveRecursively(true);
		missionTracker.popupIcon.missionIndex = missionIndex;
		missionTracker.popupIcon.UpdateIcon();
		// The label gets the mission's description as it is at this moment, including any "left"
		// count.
		missionTracker.missionPopup.GetComponent<GoalPopup>().label.Text = missionTracker.currentMissions[missionIndex].GetDescription();
		// Slides in to local y -115 over 0.5 s.
		iTween.MoveTo(missionTracker.missionPopup, iTween.Hash("y", -115f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.cubicOut));
		// Slides out to local y 77 after a 2 s delay over 0.3 s, so it finishes at 2.3 s, before
		// the 2.4 s Invoke below.
		iTween.MoveTo(missionTracker.missionPopup, iTween.Hash("y", 77f, "time", 0.3f, "delay", 2, "islocal", true, "easetype", iTween.EaseType.linear));
		missionTracker.Invoke("MissionPopupFinished", 2.4f);
	}
}
