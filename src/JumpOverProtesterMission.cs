/*
 * Counts jumps over protesters across games in PlayerPrefs. The mission completes at the required
 * count, and the stored progress is deleted when it clears.
 */
using UnityEngine;

public class JumpOverProtesterMission : Mission {
	private int requiredJumps;
	
	public JumpOverProtesterMission(int rj, int mn) : base(mn)
	{
		requiredJumps = rj;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Obstacle;
	}
	
	public override void JumpOverProtester()
	{
		if(missionFinished)
			return;
		
		// Each JumpOverProtester call adds one to the persisted count. The count is then checked
		// against the target.
		int jumps = PlayerPrefs.GetInt("JumpedProtesters" + missionNumber, 0);
		jumps++;
		PlayerPrefs.SetInt("JumpedProtesters" + missionNumber, jumps);
		
		if(jumps >= requiredJumps)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("JumpedProtesters" + missionNumber);
		Debug.Log("Jump over " + requiredJumps + " protesters mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		// The finished text leaves out the remaining count, because the stored count was deleted
		// on clear.
		if(missionFinished)
			return "Jump over " + requiredJumps + " protesters!";
		else
			return "Jump over " + requiredJumps + " protesters! " + (requiredJumps - PlayerPrefs.GetInt("JumpedProtesters" + missionNumber, 0)) + " more to go!";
	}
}
