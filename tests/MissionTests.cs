/*
 * Tests of the mission system, which builds MissionTracker objects from MissionEntry components
 * and drives them. Some trackers are added directly and some come through the Missions option of
 * GameScene.Load. Missions are driven either by the static MissionTracker event methods or by a
 * simulated run. The checks cover each Mission's missionFinished flag, the PlayerPrefs keys
 * "MissionComplete<i>" and "CurrentMissionSet", and the votes SaveData credits once a whole set is
 * done. State is shared through the static MissionTracker.missionTracker, PlayerPrefs and
 * SaveData, so every test starts with Scene.Reset. A tracker also needs one frame after it is
 * added before currentMissions can be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
	/// <summary>
	/// Builds a scene object carrying one MissionEntry. Its type and first int parameter are set in
	/// the initializer that Scene.Add runs, so they are in place before the tracker reads the
	/// entry.
	/// </summary>
	static MissionEntry Entry(MissionTracker.MissionTypes type, int p1 = 0)
	{
		return Scene.Add<MissionEntry>("Mission " + type, e => { e.missionType = type; e.intParameter1 = p1; });
	}

	static MissionTracker Tracker()
	{
		// Two sets of three missions each. The completion keys are numbered across sets: set 0
		// uses MissionComplete0 to MissionComplete2 and set 1 uses MissionComplete3 to
		// MissionComplete5, which is why the test later writes those keys directly.
		MissionTracker tracker = Scene.Add<MissionTracker>("MissionTracker", t => t.missionLists = new[] {
			new MissionTracker.MissionList { mission1 = Entry(MissionTracker.MissionTypes.CollectVotes, 5), mission2 = Entry(MissionTracker.MissionTypes.JumpMission, 1), mission3 = Entry(MissionTracker.MissionTypes.RateGame) },
			new MissionTracker.MissionList { mission1 = Entry(MissionTracker.MissionTypes.RunMiles, 3), mission2 = Entry(MissionTracker.MissionTypes.HitBombs, 1), mission3 = Entry(MissionTracker.MissionTypes.FallIntoHoles, 1) },
		});
		// One frame lets the tracker turn missionLists into currentMissions.
		Host.RunFrames(1);
		return tracker;
	}

	[Fact]
	public void J18_MissionsCountCompleteAndPayOncePerSet()
	{
		Scene.Reset();
		MissionTracker tracker = Tracker();
		// Each MissionTypes value yields its own Mission subclass. The order of the set is kept:
		// mission1, mission2, mission3.
		Assert.IsType<CollectVotesMission>(tracker.currentMissions[0]);
		Assert.IsType<JumpMission>(tracker.currentMissions[1]);
		Assert.IsType<RateGameMission>(tracker.currentMissions[2]);

		// 3 votes fall short of the parameter 5, and the second call brings the count to 3 + 2 =
		// 5, which finishes the mission.
		MissionTracker.CollectedVotes(3, PlayerModifiers.Modifiers.None);
		Assert.False(tracker.currentMissions[0].missionFinished);
		MissionTracker.CollectedVotes(2, PlayerModifiers.Modifiers.None);
		Assert.True(tracker.currentMissions[0].missionFinished);
		Assert.Equal(1, PlayerPrefs.GetInt("MissionComplete0"));

		// The set is not complete yet: no pay, same set.
		tracker.GetSetOfMissions();
		Assert.Equal(0, SaveData.LoadTotalVotes());
		Assert.Equal(0, PlayerPrefs.GetInt("CurrentMissionSet"));

		// Missions 1 and 2 are completed only through their saved keys, with no events at all.
		// GetSetOfMissions therefore judges the set by PlayerPrefs and not by the Mission objects.
		PlayerPrefs.SetInt("MissionComplete1", 1);
		PlayerPrefs.SetInt("MissionComplete2", 1);
		tracker.GetSetOfMissions();
		// The finished first set pays 300 votes once and swaps in set 1. Calling again straight
		// away pays nothing, because the keys now checked are 3 to 5.
		Assert.Equal(300, SaveData.LoadTotalVotes());
		Assert.IsType<RunDistanceMission>(tracker.currentMissions[0]);
		Assert.IsType<HoleMission>(tracker.currentMissions[2]);
		tracker.GetSetOfMissions();
		Assert.Equal(300, SaveData.LoadTotalVotes());

		for (int i = 3; i < 6; i++) PlayerPrefs.SetInt("MissionComplete" + i, 1);
		tracker.GetSetOfMissions();
		// Set 1 pays 400, so the running total is 300 + 400 = 700.
		Assert.Equal(300 + 400, SaveData.LoadTotalVotes());
		// Past the last set the tracker fills all three slots with base Mission placeholders,
		// which describe themselves as having no missions left.
		Assert.False(tracker.HasMoreMissions());
		foreach (Mission m in tracker.currentMissions) Assert.Equal(typeof(Mission), m.GetType());
		Assert.Equal("No missions left!", tracker.currentMissions[0].GetDescription());
	}

	/// <summary>
	/// Read through the static endGameMenu on every use, so it always reaches the current menu's
	/// panel.
	/// </summary>
	static GoalsBG Goals { get { return EndGameMenu.endGameMenu.GoalsMenu.GetComponent<GoalsBG>(); } }
	/// <summary>
	/// Gives the three mission labels followed by the set's description line, in the order the
	/// assertions list them.
	/// </summary>
	static string[] GoalTexts() { return new[] { Goals.label1, Goals.label2, Goals.label3 }.Select(l => l.GetComponent<SpriteText>().Text).Append(Goals.descriptionLabel.Text).ToArray(); }
	/// <summary>
	/// The icon's sprite origin in its atlas, compared by value to tell which icon a label shows.
	/// </summary>
	static Vector2 IconPixel(GoalIcon icon) { return icon.GetComponent<SimpleSprite>().lowerLeftPixel; }

	/// <summary>Runs frames until the mission popup shows the text; the popup's icon then.</summary>
	static Vector2 PopupShows(string text)
	{
		GoalPopup popup = MissionTracker.missionTracker.missionPopup.GetComponent<GoalPopup>();
		// Fails after the limit of 10, and the failure message carries whatever text the popup
		// showed instead.
		Assert.True(Host.RunUntil(() => popup.gameObject.active && popup.label.Text == text, 10), "popup: " + popup.label.Text);
		return IconPixel(MissionTracker.missionTracker.popupIcon);
	}

	[Fact]
	public void J18_TheRunCompletesMissionsWithPopupsAndTheGoalsPanelPaysEachSet()
	{
		Scene.Reset();
		// A hat is equipped before the run so that the accessory mission of set 1 can complete in
		// the second run.
		SaveData.EquipItem(SaveData.EquipType.Hat, 3);
		// Every chunk after the start has votes and a pit. The mission tuples give type, first and
		// second int parameter; the first three form set 0 and the last three form set 1.
		GameScene.Load(new GameScene.Options {
			Chunks = new[] { GameScene.Piece.Votes | GameScene.Piece.Pit },
			Missions = new[] {
				(MissionTracker.MissionTypes.CollectVotes, 3, 0), (MissionTracker.MissionTypes.JumpMission, 1, 0), (MissionTracker.MissionTypes.FallIntoHoles, 1, 0),
				(MissionTracker.MissionTypes.RunMilesInSingleGame, 20, 0), (MissionTracker.MissionTypes.PurchaseAccessory, 0, 0), (MissionTracker.MissionTypes.FallIntoHoles, 1, 0) } });
		Host.RunFrames(1);
		// Keeps set 0's Mission objects, because currentMissions is replaced when the next set
		// arrives.
		Mission[] set0 = MissionTracker.missionTracker.currentMissions;
		// The leap out of the limo is a jump; the third vote completes its mission while that popup shows.
		Assert.Equal(new Vector2(127, 191), PopupShows("Jump 1 times!"));
		// The vote mission finishes while the jump popup is still up. The next two asserts show
		// that popups queue rather than replace one another.
		Assert.True(Host.RunUntil(() => set0[0].missionFinished, 5));
		Assert.Equal("Jump 1 times!", MissionTracker.missionTracker.missionPopup.GetComponent<GoalPopup>().label.Text);
		Assert.Equal(new Vector2(127, 255), PopupShows("Collect 3 votes!"));
		Assert.Equal(new Vector2(127, 127), PopupShows("Fall in 1 holes!"));
		// All three missions of set 0 are saved as complete during the run itself.
		Assert.Equal(new[] { 1, 1, 1 }, new[] { 0, 1, 2 }.Select(i => PlayerPrefs.GetInt("MissionComplete" + i)));

		// The set is complete: the end of the run shows the goals panel, whose Back pays and brings the next set.
		Host.RunSeconds(6);
		int runVotes = global::Tracker.TrackerInstance.CurrentVotes;
		Assert.Equal(220f, Goals.transform.position.y, 1);
		Assert.Equal(new[] { "Collect 3 votes!", "Jump 1 times!", "Fall in 1 holes!", "Set complete! Earned 300 votes!" }, GoalTexts());
		Assert.Equal(new Vector2(127, 255), IconPixel(Goals.icon1));
		// The run's votes are already banked, but the set's 300 are not: the payment waits for
		// Back.
		Assert.Equal(runVotes, SaveData.LoadTotalVotes());
		Goals.backButton.GetComponent<UIButton>().Press();
		Assert.Equal(runVotes + 300, SaveData.LoadTotalVotes());
		// The second set's labels show the remaining count, as in "Fall in 1 holes! 1 left!". Its
		// hole mission starts fresh even though set 0 had the same kind of mission.
		Assert.Equal(new[] { "Run 20 miles in one game!", "Run wearing a hat!", "Fall in 1 holes! 1 left!", "Complete set to earn 400 votes!" }, GoalTexts());
		Assert.Equal(new Vector2(0, 63), IconPixel(Goals.icon1));
		// The second Back closes the panel, and 1.5 s later the results show the new total.
		Goals.backButton.GetComponent<UIButton>().Press();
		Host.RunSeconds(1.5f);
		Assert.Equal((runVotes + 300) + " total votes", EndGameMenu.endGameMenu.TotalVotesShadowText.Text);

		// A second run, with the hat on, completes the last set: paid, and nothing is left.
		EndGameMenu.endGameMenu.m_PlayButton.GetComponent<UIButton>().Press();
		// In the second run the popups come in this order: hat, distance, hole.
		PopupShows("Run wearing a hat!");
		PopupShows("Run 20 miles in one game!");
		PopupShows("Fall in 1 holes!");
		Host.RunSeconds(6);
		int total = SaveData.LoadTotalVotes();
		Assert.Equal("Set complete! Earned 400 votes!", Goals.descriptionLabel.Text);
		Goals.backButton.GetComponent<UIButton>().Press();
		Assert.Equal(total + 400, SaveData.LoadTotalVotes());
		// Once every set is paid, the placeholders fill the panel and the description changes to
		// the all-complete line.
		Assert.Equal(new[] { "No missions left!", "No missions left!", "No missions left!", "Rock On!  All Missions Complete!" }, GoalTexts());
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>A fresh tracker (a new session) whose only set starts with the mission; gives that mission.</summary>
	static Mission Session(MissionTracker.MissionTypes type, int p1, int p2, PlayerModifiers.Modifiers shoe)
	{
		// The old tracker goes, so that after the frame MissionTracker.missionTracker is the new
		// session's tracker. PlayerPrefs are kept, and the saved progress is all the new session
		// has.
		if (MissionTracker.missionTracker) UnityEngine.Object.Destroy(MissionTracker.missionTracker.gameObject);
		MissionEntry e = Scene.Add<MissionEntry>("Entry", m => { m.missionType = type; m.intParameter1 = p1; m.intParameter2 = p2; m.shoeParameter = shoe; });
		// A HitBombs mission needing 1000 hits fills slots 2 and 3. The set then never completes,
		// the tracker stays on set 0, and MissionComplete0 always belongs to the mission under
		// test.
		MissionEntry filler = Scene.Add<MissionEntry>("Filler", m => { m.missionType = MissionTracker.MissionTypes.HitBombs; m.intParameter1 = 1000; });
		Scene.Add<MissionTracker>("Missions", t => t.missionLists = new[] { new MissionTracker.MissionList { mission1 = e, mission2 = filler, mission3 = filler } });
		Host.RunFrames(1);
		return MissionTracker.missionTracker.currentMissions[0];
	}

	[Fact]
	public void MissionTypesCountTheirEventsSavedAcrossRunsOrWithinOneGame()
	{
		Scene.Reset();
		GameScene.Load(new GameScene.Options());
		Host.RunFrames(1);
		PresidentPlayer player = PresidentPlayer.Instance;
		// Every session is given Magnet as its shoeParameter. Shoe-specific types must count
		// Magnet and ignore any other shoe.
		var shoe = PlayerModifiers.Modifiers.Magnet;
		// CoverMilesInBareFeet depends on which shoe material the player's animator shows, so
		// these two actions switch it.
		Action socks = () => player.Animator.SwapShoeMaterial(player.Animator.NoShoeMaterial);
		Action shoes = () => player.Animator.SwapShoeMaterial(player.Animator.BasicShoeMaterial);
		// Type, its parameters, an event it counts, how many complete it, whether a restart loses the count
		// (one game only), and an event it must not count.
		var T = MissionTracker.MissionTypes.JumpOverProtesters;
		var rows = new List<(MissionTracker.MissionTypes, int, int, Action, int, bool, Action)> {
			(T, 2, 0, MissionTracker.JumpOverProtester, 2, false, MissionTracker.JumpOverPaparazzi),
			(MissionTracker.MissionTypes.JumpOverPaparazzi, 2, 0, MissionTracker.JumpOverPaparazzi, 2, false, MissionTracker.JumpOverBell),
			(MissionTracker.MissionTypes.JumpOverBell, 2, 0, MissionTracker.JumpOverBell, 2, false, MissionTracker.JumpOverRock),
			(MissionTracker.MissionTypes.JumpOverRam, 2, 0, MissionTracker.JumpOverRock, 2, false, MissionTracker.JumpOverProtester),
			(MissionTracker.MissionTypes.FallIntoHoles, 2, 0, MissionTracker.FellInHole, 2, false, MissionTracker.HitBomb),
			(MissionTracker.MissionTypes.DodgeMissile, 2, 0, MissionTracker.EagleDodged, 2, false, MissionTracker.HitBomb),
			(MissionTracker.MissionTypes.HitProtesters, 2, 0, MissionTracker.HitProtester, 2, false, MissionTracker.SurvivedObstacleHit),
			(MissionTracker.MissionTypes.HitBombs, 2, 0, MissionTracker.HitBomb, 2, false, MissionTracker.EagleDodged),
			(MissionTracker.MissionTypes.SurviveObstacles, 2, 0, MissionTracker.SurvivedObstacleHit, 2, false, MissionTracker.HitProtester),
			(MissionTracker.MissionTypes.CollectShoe, 2, 0, () => MissionTracker.CollectedShoe(shoe), 2, false, () => MissionTracker.CollectedShoe(PlayerModifiers.Modifiers.DoubleJump)),
			(MissionTracker.MissionTypes.CollectVotes, 4, 0, () => MissionTracker.CollectedVotes(2, PlayerModifiers.Modifiers.None), 2, false, () => MissionTracker.EndedGameWithVotes(10)),
			(MissionTracker.MissionTypes.CollectVotesSpecificShoe, 4, 0, () => MissionTracker.CollectedVotes(2, shoe), 2, false, () => MissionTracker.CollectedVotes(2, PlayerModifiers.Modifiers.None)),
			(MissionTracker.MissionTypes.CollectVotesOneGame, 4, 0, () => MissionTracker.CollectedVotes(2, shoe), 2, true, () => MissionTracker.EndedGameWithVotes(10)),
			(MissionTracker.MissionTypes.RunMiles, 3, 0, () => MissionTracker.RanDistance(1.5f, shoe), 2, false, () => MissionTracker.SlidOnFace(5)),
			(MissionTracker.MissionTypes.RunMilesInShoe, 3, 0, () => MissionTracker.RanDistance(1.5f, shoe), 2, false, () => MissionTracker.RanDistance(5, PlayerModifiers.Modifiers.None)),
			(MissionTracker.MissionTypes.RunMilesInSingleGame, 3, 0, () => MissionTracker.RanDistance(1.5f, shoe), 2, true, () => MissionTracker.EndedGameWithDistance(5)),
			(MissionTracker.MissionTypes.CoverMilesInBareFeet, 3, 0, () => { socks(); MissionTracker.RanDistance(1.5f, PlayerModifiers.Modifiers.None); }, 2, true, () => { shoes(); MissionTracker.RanDistance(5, PlayerModifiers.Modifiers.None); }),
			(MissionTracker.MissionTypes.KeepShoesOnDistance, 3, 0, () => { player.HasShoes = true; MissionTracker.RanDistance(1.5f, PlayerModifiers.Modifiers.None); }, 2, true, () => { player.HasShoes = false; MissionTracker.RanDistance(5, PlayerModifiers.Modifiers.None); }),
			(MissionTracker.MissionTypes.FaceSlideDistance, 3, 0, () => MissionTracker.SlidOnFace(1.5f), 2, false, () => MissionTracker.RanDistance(5, shoe)),
			(MissionTracker.MissionTypes.EndGameBetween, 10, 20, () => MissionTracker.EndedGameWithDistance(20), 1, false, () => MissionTracker.EndedGameWithDistance(21)),
			(MissionTracker.MissionTypes.JumpMission, 2, 0, () => MissionTracker.Jumped(true), 2, false, MissionTracker.HitBomb),
			(MissionTracker.MissionTypes.JumpMissionSingleGame, 2, 0, () => MissionTracker.Jumped(false), 2, true, MissionTracker.HitBomb),
			(MissionTracker.MissionTypes.DoubleJumpMission, 2, 0, () => MissionTracker.Jumped(true), 2, false, () => MissionTracker.Jumped(false)),
			(MissionTracker.MissionTypes.PurchaseUseHeadStart, 0, 0, MissionTracker.UsedPurchasedHeadStart, 1, false, MissionTracker.UsedPurchasedSuperHeadStart),
			(MissionTracker.MissionTypes.PurchaseUseSuperHeadStart, 0, 0, MissionTracker.UsedPurchasedSuperHeadStart, 1, false, MissionTracker.UsedPurchasedHeadStart),
			(MissionTracker.MissionTypes.PurchaseUseQuickRevive, 0, 0, MissionTracker.UsedPurchasedQuickRevive, 1, false, MissionTracker.UsedPurchasedHeadStart),
			(MissionTracker.MissionTypes.PurchaseAccessory, 0, 0, MissionTracker.BoughtAccessory, 1, false, MissionTracker.UsedPurchasedHeadStart),
			(MissionTracker.MissionTypes.StartWithSpecificShoes, 0, 0, () => MissionTracker.StartedWithShoes(shoe), 1, false, () => MissionTracker.StartedWithShoes(PlayerModifiers.Modifiers.TripleShield)),
			// Not wired to any event: complete as soon as they are the current set.
			(MissionTracker.MissionTypes.PurchaseUseNewCandidate, 0, 0, null, 0, false, null),
			(MissionTracker.MissionTypes.UpgradeShoe, 0, 0, null, 0, false, null),
			(MissionTracker.MissionTypes.UpgradeSpecificShoe, 0, 0, null, 0, false, null),
			(MissionTracker.MissionTypes.RateGame, 0, 0, null, 0, false, null),
		};
		// Each MissionTypes value must have exactly one row, so a value added to the enum fails
		// here until it gets a row.
		Assert.Equal(Enum.GetValues(typeof(MissionTracker.MissionTypes)).Length, rows.Select(r => r.Item1).Distinct().Count());
		foreach (var (type, p1, p2, count, times, oneGame, other) in rows)
		{
			// Clears the previous row's completion flag and saved counts.
			PlayerPrefs.DeleteAll();
			// Undoes the socks and HasShoes changes that some rows make.
			shoes(); player.HasShoes = true;
			Mission m = Session(type, p1, p2, shoe);
			Assert.NotEqual(typeof(Mission), m.GetType());
			// The unrelated event runs first. If it counted, it plus the times - 1 counts that
			// follow would complete the mission, and the next assert would fail. For HitBombs that
			// is EagleDodged followed by one HitBomb, which must leave 1 of 2.
			if (other != null) other();
			for (int i = 1; i < times; i++) count();
			// Rows with times 0 are done on creation; all other rows must still be one event
			// short.
			Assert.True(m.missionFinished == (times == 0), type + " finished too soon");
			if (oneGame)
			{
				// One-game types lose their count on reset. With times 2: one count after the
				// reset gives 1, the loop adds nothing, and the final count gives 2.
				MissionTracker.ResetOneshotMissions();
				count();
				Assert.False(m.missionFinished, type + " kept its count over a restart");
				for (int i = 2; i < times; i++) count();
			}
			else if (times > 1)
			{
				// Types that persist keep their count across a new session. For RunMiles 3, 1.5
				// miles before the restart plus 1.5 after reach 3.
				MissionTracker.ResetOneshotMissions();
				m = Session(type, p1, p2, shoe);
			}
			if (times > 0) count();
			Assert.True(m.missionFinished, type + " not finished");
			// The completion is saved under set 0's first key.
			Assert.Equal(1, PlayerPrefs.GetInt("MissionComplete0"));
			// A further new session reads that key and starts the mission already finished.
			Assert.True(Session(type, p1, p2, shoe).missionFinished);
		}
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ObstacleHitsWithShoesThenSocksThenAFaceSlideReachTheirMissions()
	{
		Scene.Reset();
		// A level of obstacles only, with a one-hit survival mission, 10 miles in bare feet and a
		// face slide of 1.
		GameScene.Load(new GameScene.Options {
			Chunks = new[] { GameScene.Piece.Obstacle },
			Missions = new[] { (MissionTracker.MissionTypes.SurviveObstacles, 1, 0), (MissionTracker.MissionTypes.CoverMilesInBareFeet, 10, 0), (MissionTracker.MissionTypes.FaceSlideDistance, 1, 0) } });
		Host.RunFrames(1);
		Mission[] m = MissionTracker.missionTracker.currentMissions;
		// Surviving the first obstacle hit costs the player their shoes, so the barefoot distance
		// only starts counting after it.
		Assert.True(Host.RunUntil(() => m[0].missionFinished, 12));
		Assert.True(PresidentPlayer.Instance.IsInSocks() && !m[1].missionFinished);
		Assert.True(Host.RunUntil(() => m[1].missionFinished, 3));
		// The barefoot mission finishes while the player is still alive and before any face slide.
		Assert.False(PresidentPlayer.Instance.IsDead || m[2].missionFinished);
		// A later hit ends the run with a face slide, and that slide completes the last mission.
		Assert.True(Host.RunUntil(() => m[2].missionFinished, 5));
		Assert.True(PresidentPlayer.Instance.IsDead);
		Assert.Empty(Host.Exceptions);
	}
}
