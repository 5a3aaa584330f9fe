using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Facebook connect, the lobby and friend challenges, against the score server stand-in.</summary>
public class FacebookTests
{
	static PresidentPlayer Player { get { return PresidentPlayer.Instance; } }

	[Fact]
	public void J06_TheFinishedRunReachesTheScoreServer()
	{
		Scene.Reset();
		ScoreServer.ResetLocal();
		SaveData.SetFacebookInfo("100", "Ann Lee");
		GameScene.Load(new GameScene.Options { Chunks = new[] { GameScene.Piece.Votes | GameScene.Piece.Pit } });
		Assert.True(Host.RunUntil(() => Player.IsDead, 20));
		Assert.True(Host.RunUntil(() => ScoreServer.Local.GetPlayer("100") != null, 5));

		ScoreServer.Player me = ScoreServer.Local.GetPlayer("100");
		Assert.Equal(new[] { 1, Tracker.TrackerInstance.GetDistance() }, new[] { me.Runs, me.BestDistance });
		Assert.Empty(ScoreServer.Local.Challenges);
		Assert.Empty(Host.Exceptions);
	}
}
