using UnityEngine;
using Xunit;

public class MissionTests
{
	static MissionEntry Entry(MissionTracker.MissionTypes type, int p1 = 0)
	{
		return Scene.Add<MissionEntry>("Mission " + type, e => { e.missionType = type; e.intParameter1 = p1; });
	}

	static MissionTracker Tracker()
	{
		MissionTracker tracker = Scene.Add<MissionTracker>("MissionTracker", t => t.missionLists = new[] {
			new MissionTracker.MissionList { mission1 = Entry(MissionTracker.MissionTypes.CollectVotes, 5), mission2 = Entry(MissionTracker.MissionTypes.JumpMission, 1), mission3 = Entry(MissionTracker.MissionTypes.RateGame) },
			new MissionTracker.MissionList { mission1 = Entry(MissionTracker.MissionTypes.RunMiles, 3), mission2 = Entry(MissionTracker.MissionTypes.HitBombs, 1), mission3 = Entry(MissionTracker.MissionTypes.FallIntoHoles, 1) },
		});
		Host.RunFrames(1);
		return tracker;
	}

	[Fact]
	public void J18_MissionsCountCompleteAndPayOncePerSet()
	{
		Scene.Reset();
		MissionTracker tracker = Tracker();
		Assert.IsType<CollectVotesMission>(tracker.currentMissions[0]);
		Assert.IsType<JumpMission>(tracker.currentMissions[1]);
		Assert.IsType<RateGameMission>(tracker.currentMissions[2]);

		MissionTracker.CollectedVotes(3, PlayerModifiers.Modifiers.None);
		Assert.False(tracker.currentMissions[0].missionFinished);
		MissionTracker.CollectedVotes(2, PlayerModifiers.Modifiers.None);
		Assert.True(tracker.currentMissions[0].missionFinished);
		Assert.Equal(1, PlayerPrefs.GetInt("MissionComplete0"));

		// The set is not complete yet: no pay, same set.
		tracker.GetSetOfMissions();
		Assert.Equal(0, SaveData.LoadTotalVotes());
		Assert.Equal(0, PlayerPrefs.GetInt("CurrentMissionSet"));

		PlayerPrefs.SetInt("MissionComplete1", 1);
		PlayerPrefs.SetInt("MissionComplete2", 1);
		tracker.GetSetOfMissions();
		Assert.Equal(300, SaveData.LoadTotalVotes());
		Assert.IsType<RunDistanceMission>(tracker.currentMissions[0]);
		Assert.IsType<HoleMission>(tracker.currentMissions[2]);
		tracker.GetSetOfMissions();
		Assert.Equal(300, SaveData.LoadTotalVotes());

		for (int i = 3; i < 6; i++) PlayerPrefs.SetInt("MissionComplete" + i, 1);
		tracker.GetSetOfMissions();
		Assert.Equal(300 + 400, SaveData.LoadTotalVotes());
		Assert.False(tracker.HasMoreMissions());
		foreach (Mission m in tracker.currentMissions) Assert.Equal(typeof(Mission), m.GetType());
		Assert.Equal("No missions left!", tracker.currentMissions[0].GetDescription());
	}
}
