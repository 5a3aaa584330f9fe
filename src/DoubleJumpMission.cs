/*
 * Counts double jumps across games in PlayerPrefs and completes once enough have been made. The
 * progress key is deleted when the mission clears.
 */
using UnityEngine;

public class DoubleJumpMission : Mission {
	private int requiredJumps = 500;
	
	public DoubleJumpMission(int rv, int mn) : base(mn)
	{
		requiredJumps = rv;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Shoes;
	}
	
	public override void Jumped(bool doubleJump)
	{
		// Single jumps reach this method too, with doubleJump false. They return here without
		// changing the stored count.
		if(missionFinished || !doubleJump)
			return;
		
		int jumps = PlayerPrefs.GetInt("DoubleJump" + missionNumber, 0);
		jumps++;
		PlayerPrefs.SetInt("DoubleJump" + missionNumber, jumps);
		
		if(jumps >= requiredJumps)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("DoubleJump" + missionNumber);
		Debug.Log("Double jump " + requiredJumps + " times mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		if(missionFinished)
			return "Double jump " + requiredJumps + " times!";
		else
			return "Double jump " + requiredJumps + " times! " + (requiredJumps - PlayerPrefs.GetInt("DoubleJump" + missionNumber, 0)) + " left!";
	}
}
