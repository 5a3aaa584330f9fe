/*
 * Counts JumpOverRock events across games in PlayerPrefs. The player-facing text and the log call
 * these goats, while the key and the event say rocks.
 */
using UnityEngine;

public class JumpOverRockMission : Mission {
	private int requiredJumps;
	
	public JumpOverRockMission(int rj, int mn) : base(mn)
	{
		requiredJumps = rj;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Obstacle;
	}
	
	public override void JumpOverRock()
	{
		if(missionFinished)
			return;
		
		// The count is kept under a key built from the mission number, and each call adds one.
		int jumps = PlayerPrefs.GetInt("JumpedRocks" + missionNumber, 0);
		jumps++;
		PlayerPrefs.SetInt("JumpedRocks" + missionNumber, jumps);
		
		if(jumps >= requiredJumps)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("JumpedRocks" + missionNumber);
		Debug.Log("Jump over " + requiredJumps + " goats mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		if(missionFinished)
			return "Jump over " + requiredJumps + " goats!";
		else
			return "Jump over " + requiredJumps + " goats! " + (requiredJumps - PlayerPrefs.GetInt("JumpedRocks" + missionNumber, 0)) + " more to go!";
	}
}
