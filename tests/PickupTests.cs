using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Piece = GameScene.Piece;

/// <summary>Votes, shoes, obstacles, the revive and the start-of-run consumables, in the scene "Game".</summary>
public class PickupTests
{
	readonly ITestOutputHelper m_Out;
	public PickupTests(ITestOutputHelper o) { m_Out = o; }

	static PresidentPlayer Player { get { return PresidentPlayer.Instance; } }
	static PlayerModifiers.Modifiers Modifier { get { return PlayerModifiers.ModifiersInstance.GetCurrentModifier(); } }

	static void UntilRunning()
	{
		Assert.True(Host.RunUntil(() => Player.enabled && !Player.OverrideInput && Player.IsGrounded, 10));
		Host.RunSeconds(0.2f);
	}

	static readonly (MissionTracker.MissionTypes, int, int)[] VoteMissions = {
		(MissionTracker.MissionTypes.CollectVotes, 1000, 0), (MissionTracker.MissionTypes.CollectShoe, 1000, 0), (MissionTracker.MissionTypes.RunMiles, 5000, 0) };

	/// <summary>Votes above the runner's reach (at height 4) that are in the scene now.</summary>
	static List<Vote> HighVotes() { return UnityEngine.Object.FindObjectsOfType<Vote>().Where(v => v.gameObject.active && v.transform.position.y > 3).ToList(); }

	[Fact]
	public void J03_VotesCountOneOrTwoUnderDoubleVotesAndTheMagnetPullsThemIn()
	{
		Scene.Reset();
		GameScene.Load(new GameScene.Options { Chunks = new[] { Piece.Votes | Piece.DoubleVoteShoe }, Missions = VoteMissions });
		UntilRunning();
		List<(int, PlayerModifiers.Modifiers)> gains = new List<(int, PlayerModifiers.Modifiers)>();
		for (int last = 0, i = 0; i < 12 * 60; i++)
		{
			Host.RunFrames(1);
			int votes = Tracker.TrackerInstance.CurrentVotes;
			if (votes != last) gains.Add((votes - last, Modifier));
			last = votes;
		}
		Assert.Equal(new[] { 1 }, gains.Where(g => g.Item2 == PlayerModifiers.Modifiers.None).Select(g => g.Item1).Distinct());
		Assert.Equal(new[] { 2 }, gains.Where(g => g.Item2 == PlayerModifiers.Modifiers.DoubleVotes).Select(g => g.Item1).Distinct());
		Assert.True(gains.Count(g => g.Item2 == PlayerModifiers.Modifiers.DoubleVotes) >= 6);
		Assert.Equal(Tracker.TrackerInstance.CurrentVotes.ToString(), GameScene.Hud.m_VotesText.Text);
		Assert.Equal(Tracker.TrackerInstance.CurrentVotes, PlayerPrefs.GetInt("CollectedVotes0"));
		Assert.Empty(Host.Exceptions);

		// Votes up high stay out of reach until the magnet shoe pulls them in.
		Scene.Reset();
		GameScene.Load(new GameScene.Options { StartChunk = Piece.Votes | Piece.HighVotes, Chunks = new[] { Piece.Votes | Piece.HighVotes | Piece.MagnetShoe }, Missions = VoteMissions });
		UntilRunning();
		List<Vote> passed = HighVotes();
		Assert.True(passed.Count >= 3);
		Assert.True(Host.RunUntil(() => Modifier == PlayerModifiers.Modifiers.Magnet, 15));
		Assert.True(passed.All(v => v != null && v.transform.position.x < Player.transform.position.x));
		List<Vote> near = HighVotes().Where(v => Math.Abs(v.transform.position.x - Player.transform.position.x) < 6).ToList();
		int before = Tracker.TrackerInstance.CurrentVotes;
		HashSet<Vote> pulled = new HashSet<Vote>();
		for (int i = 0; i < 60; i++)
		{
			pulled.UnionWith(near.Where(v => v != null && v.transform.parent == Player.MagnetCollider.transform));
			Host.RunFrames(1);
		}
		Assert.Equal(3, pulled.Count);
		Assert.True(near.All(v => v == null));
		Assert.True(Tracker.TrackerInstance.CurrentVotes >= before + 3);
		Assert.Equal(Tracker.TrackerInstance.CurrentVotes.ToString(), GameScene.Hud.m_VotesText.Text);
		Assert.Equal(Tracker.TrackerInstance.CurrentVotes, PlayerPrefs.GetInt("CollectedVotes0"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Explore()
	{
		Scene.Reset();
		GameScene.Load(new GameScene.Options { StartChunk = Piece.Votes | Piece.HighVotes, Chunks = new[] { Piece.Votes | Piece.HighVotes | Piece.MagnetShoe } });
		UntilRunning();
		for (int i = 0; i < 60; i++)
		{
			Host.RunSeconds(0.1f);
			m_Out.WriteLine($"{Time.time:F2} x={Player.transform.position.x:F1} y={Player.transform.position.y:F2} votes={Tracker.TrackerInstance.CurrentVotes} mod={Modifier} magnet={Player.MagnetCollider.gameObject.active}");
		}
		foreach (var e in Host.Exceptions) m_Out.WriteLine(e.ToString());
	}
}
