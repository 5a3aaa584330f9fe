/*
 * Drives whole runs of the game scene through the game's own code, advancing the host frame by
 * frame and checking the player, the level generator, the HUD, saved stats and the results menu.
 * Each test resets the scene, loads it with chosen chunk pieces and missions, then steps time with
 * Host.RunFrames, RunSeconds or RunUntil. The shared helpers read the HUD distance and press the
 * jump button or Space. State lives in the game's singletons and in PlayerPrefs, so Scene.Reset
 * must come before every GameScene.Load. Every test ends by asserting that the host caught no
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The run in the scene "Game" (GameScene), played through the game's own code.</summary>
public class RunTests
{
	/// <summary>
	/// Reads the singleton on each access, so after a reset and reload it yields the newly loaded
	/// player rather than an old one.
	/// </summary>
	static PresidentPlayer Player { get { return PresidentPlayer.Instance; } }

	/// <summary>
	/// Strips the unit suffix and parses with thousands separators allowed, so a HUD text of "1,234
	/// Miles" gives 1234; any other format makes int.Parse throw and fails the test.
	/// </summary>
	static int Miles() { return int.Parse(GameScene.Hud.m_DistanceText.Text.Replace(" Miles", ""), NumberStyles.AllowThousands); }

	/// <summary>Runs until the player, out of the limo, stands on the ground on its own.</summary>
	internal static void UntilRunning()
	{
		// Fails the test if, within the limit of 10, the player never becomes enabled, free of
		// input override and grounded; 0.2 more seconds then pass before the caller acts.
		Assert.True(Host.RunUntil(() => Player.enabled && !Player.OverrideInput && Player.IsGrounded, 10));
		Host.RunSeconds(0.2f);
	}

	/// <summary>Presses the jump button for some frames, then runs until landed; gives the highest rise.</summary>
	static float Jump(int frames)
	{
		// Both values start at the take-off height, so the result is the peak minus the start:
		// from y 1 with a peak of 2.5 it returns 1.5.
		float start = Player.transform.position.y, top = start;
		GameScene.JumpButton.SendInput(POINTER_INFO.INPUT_EVENT.PRESS, Vector3.zero);
		// Height is sampled after every held frame, so a longer hold can only raise the recorded
		// peak.
		for (int i = 0; i < frames; i++) { Host.RunFrames(1); top = Math.Max(top, Player.transform.position.y); }
		GameScene.JumpButton.SendInput(POINTER_INFO.INPUT_EVENT.RELEASE, Vector3.zero);
		Host.RunFrames(2);
		// The peak keeps updating inside the wait condition, so the rest of the flight after
		// release still counts toward the maximum.
		Assert.True(Host.RunUntil(() => { top = Math.Max(top, Player.transform.position.y); return Player.IsGrounded; }, 3));
		return top - start;
	}

	/// <summary>Jumps, and past the apex presses Space for a moment: true if that made the player rise again.</summary>
	static bool JumpAgainInTheAir()
	{
		GameScene.JumpButton.SendInput(POINTER_INFO.INPUT_EVENT.PRESS, Vector3.zero);
		Host.RunFrames(3);
		// The button stays held until vertical velocity turns negative, so the second press always
		// comes after the apex.
		Assert.True(Host.RunUntil(() => Player.Velocity.y < 0, 2));
		GameScene.JumpButton.SendInput(POINTER_INFO.INPUT_EVENT.RELEASE, Vector3.zero);
		Host.RunFrames(2);
		// Guarantees the Space press below starts mid-air, with the jump button no longer counted
		// as held.
		Assert.False(Player.IsJumpPressed || Player.IsGrounded);
		Input.PressKey(KeyCode.Space);
		Host.RunFrames(3);
		// Three frames after Space, upward velocity while still airborne is the whole result; a
		// player with no air jump keeps falling and gives false.
		bool rising = Player.Velocity.y > 0 && !Player.IsGrounded;
		Input.ReleaseKey(KeyCode.Space);
		Assert.True(Host.RunUntil(() => Player.IsGrounded, 3));
		Host.RunSeconds(0.1f);
		return rising;
	}

	/// <summary>
	/// Loads two chunk patterns, plain votes and votes with a shoe, then samples miles, x and speed
	/// once a second for ten seconds. From the sixth sample on, all three must rise, and miles must
	/// equal the x travelled past the tracker's start, rounded down or one less: at x 157.6 with
	/// start 10 the allowed range is 146 to 147.
	/// </summary>
	[Fact]
	public void J01_RunGoesOnOverChunksGeneratedAheadWithRisingMiles()
	{
		Scene.Reset();
		GameScene.Load(new GameScene.Options { Chunks = new[] { GameScene.Piece.Votes, GameScene.Piece.Votes | GameScene.Piece.Shoe } });
		Host.RunFrames(1);
		// Just after load the HUD reads zero and the player is parented to the limo; by the second
		// sample miles are still zero and the player is parented to the level.
		Assert.Equal("0 Miles", GameScene.Hud.m_DistanceText.Text);
		Assert.Equal("0", GameScene.Hud.m_VotesText.Text);
		Assert.Equal("Limo", Player.transform.parent.name);

		DistanceLevelGenerator generator = DistanceLevelGenerator.LevelGenInstance;
		List<int> miles = new List<int>();
		List<float> xs = new List<float>(), speeds = new List<float>();
		for (int second = 0; second < 10; second++)
		{
			Host.RunSeconds(1);
			miles.Add(Miles());
			xs.Add(Player.transform.position.x);
			speeds.Add(Player.Speed);
			// At every sample the generator must keep the last chunk's right edge at least 30
			// units ahead of the player.
			Assert.True(generator.CurrentChunks.Last().RightPosition >= Player.transform.position.x + 30);
		}
		Assert.Equal(0, miles[1]);
		Assert.Equal("Level", Player.transform.parent.name);
		for (int i = 5; i < 10; i++)
		{
			Assert.True(miles[i] > miles[i - 1] && xs[i] > xs[i - 1] && speeds[i] > speeds[i - 1]);
			Assert.InRange(miles[i], (int)(xs[i] - Tracker.TrackerInstance.StartX) - 1, (int)(xs[i] - Tracker.TrackerInstance.StartX));
			// The oldest chunk still kept must start at or behind the player.
			Assert.True(generator.CurrentChunks[0].LeftPosition <= xs[i]);
		}
		List<LevelChunk> chunks = generator.CurrentChunks;
		Assert.True(chunks.Count >= 5 && chunks[0].name.StartsWith("StartChunk"));
		// Chunks must touch exactly, each left edge equal to the previous right edge, with the
		// start chunk first.
		for (int i = 1; i < chunks.Count; i++)
			Assert.True(chunks[i].LeftPosition == chunks[i - 1].RightPosition);
		// The vote pieces must have given at least six votes, and the HUD must show the tracker's
		// figure.
		Assert.True(Tracker.TrackerInstance.CurrentVotes >= 6);
		Assert.Equal(Tracker.TrackerInstance.CurrentVotes.ToString(), GameScene.Hud.m_VotesText.Text);
		// The camera must sit between 0 and 10 units ahead of the player on x.
		Assert.InRange(Camera.main.transform.position.x - Player.transform.position.x, 0, 10);
		List<GameObject> backgrounds = Camera.main.GetComponent<BackgroundStitcher>().Layers[0].CurrentBackgrounds;
		// The first background layer must hold at least two pieces, the last one beyond the
		// camera.
		Assert.True(backgrounds.Count >= 2 && backgrounds.Last().transform.position.x > Camera.main.transform.position.x);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// The three missions need 100 jumps, 100 double jumps and 1000 miles, so none of them finishes
	/// here, while the saved Jump0 counter is checked to rise by one per jump.
	/// </summary>
	[Fact]
	public void J02_JumpFromTheGroundHigherWhenHeldAndTwiceWithDoubleJump()
	{
		Scene.Reset();
		GameScene.Load(new GameScene.Options {
			Chunks = new[] { GameScene.Piece.Votes },
			Missions = new[] { (MissionTracker.MissionTypes.JumpMission, 100, 0), (MissionTracker.MissionTypes.DoubleJumpMission, 100, 0), (MissionTracker.MissionTypes.RunMiles, 1000, 0) } });
		UntilRunning();
		int jumps = PlayerPrefs.GetInt("Jump0");

		// A three-frame tap must rise more than 0.3 and a forty-frame hold more than 0.5 above the
		// tap.
		float tap = Jump(3), held = Jump(40);
		Assert.True(tap > 0.3f && held > tap + 0.5f, "tap " + tap + ", held " + held);
		Assert.Equal(jumps + 2, PlayerPrefs.GetInt("Jump0"));

		// Without a modifier Space in the air must not lift the player, yet the ground jump still
		// adds one count.
		Assert.False(JumpAgainInTheAir());
		Assert.Equal(jumps + 3, PlayerPrefs.GetInt("Jump0"));

		// A shoe spawned on the player is picked up within three frames and sets the double-jump
		// modifier.
		UnityEngine.Object.Instantiate(GameScene.DoubleJumpShoe, Player.transform.position, Quaternion.identity);
		Host.RunFrames(3);
		Assert.Equal(PlayerModifiers.Modifiers.DoubleJump, PlayerModifiers.ModifiersInstance.GetCurrentModifier());
		Assert.True(JumpAgainInTheAir());
		// With the modifier both the ground jump and the air jump count, so the counter goes from
		// jumps + 3 to jumps + 5, and DoubleJump1 records one air jump.
		Assert.Equal(jumps + 5, PlayerPrefs.GetInt("Jump0"));
		Assert.Equal(1, PlayerPrefs.GetInt("DoubleJump1"));
		Assert.Equal("MagnetJumpSound", AudioManager.AudioManagerInstance.SoundEffectSource.OneShots.Last().name);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// Runs the same flow twice, into a pit and against a wall, each from a reset with 100 saved
	/// votes; the wall pass also unlocks counterfeit votes, giving factor 2.
	/// </summary>
	[Fact]
	public void J06_DeathInAPitOrAgainstAWallSavesTheRunAndShowsTheResults()
	{
		// Counterfeit votes (bought) double what the run adds to the saved total.
		foreach (var (piece, cause, factor) in new[] { (GameScene.Piece.Pit, "pit", 1), (GameScene.Piece.Wall, "cliff", 2) })
		{
			Scene.Reset();
			SaveData.IncreaseTotalVotes(100);
			if (factor == 2) SaveData.UnlockCounterfeitVotes();
			GameScene.Load(new GameScene.Options {
				Chunks = new[] { GameScene.Piece.Votes | piece },
				Missions = new[] { (MissionTracker.MissionTypes.FallIntoHoles, 1, 0), (MissionTracker.MissionTypes.EndGameBetween, 20, 200), (MissionTracker.MissionTypes.CollectVotes, 1000, 0) } });
			// Waits up to 20 for death, then 1.5 seconds for saving and the results menu.
			Assert.True(Host.RunUntil(() => Player.IsDead, 20));
			Host.RunSeconds(1.5f);

			int votes = Tracker.TrackerInstance.CurrentVotes, distance = Tracker.TrackerInstance.GetDistance();
			Assert.True(votes >= 3 && distance > 40, votes + " votes, " + distance + " miles");
			// Exactly one GameFinished analytics event must exist, and its death parameter names
			// the cause.
			Assert.Equal(cause, FlurryAgent.Instance.Events.Single(e => e.Name == "GameFinished").Parameters["death"]);
			// With 7 votes collected the saved total becomes 107 in the pit pass and 114 in the
			// wall pass.
			Assert.Equal(100 + factor * votes, SaveData.LoadTotalVotes());
			// From a reset this is the only game, so best and lifetime distance and votes all
			// equal this run's, with one game counted.
			Assert.Equal(new[] { distance, votes, distance, votes, 1 }, new[] { SaveData.GetLocalBestDistance(), SaveData.GetLocalBestVotes(),
				SaveData.GetTotalDistanceRun(), SaveData.GetTotalVotesCollected(), SaveData.GetTotalGames() });
			// The first two missions must be finished in both passes.
			Assert.True(MissionTracker.missionTracker.currentMissions[0].missionFinished && MissionTracker.missionTracker.currentMissions[1].missionFinished);

			EndGameMenu menu = EndGameMenu.endGameMenu;
			// The results menu moves to (0, 0, -10), and its vote label shows the collected votes
			// multiplied by the factor.
			Assert.Equal(new Vector3(0, 0, -10), menu.transform.position);
			Assert.Equal(distance.ToString(), menu.resultsDistanceLabel.GetComponent<SpriteText>().Text);
			Assert.Equal((factor * votes).ToString(), menu.resultsVoteLabel.GetComponent<SpriteText>().Text);
			Assert.Equal((100 + factor * votes) + " total votes", menu.TotalVotesShadowText.Text);
			Assert.True(menu.obamaArt.active && !menu.paulArt.active);
			Assert.Empty(Host.Exceptions);
		}
	}
}
