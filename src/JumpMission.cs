/*
 * Counts every jump, single or double, across games in PlayerPrefs. The mission completes at the
 * required total, and the descriptions use grouped number formatting.
 */
using UnityEngine;

public class JumpMission : Mission {
	private int requiredJumps = 500;
	
	public JumpMission(int rv, int mn) : base(mn)
	{
		requiredJumps = rv;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Shoes;
	}
	
	public override void Jumped(bool doubleJump)
	{
		// The doubleJump flag is ignored here, so both kinds of jump add one to the count.
		if(missionFinished)
			return;
		
		int jumps = PlayerPrefs.GetInt("Jump" + missionNumber, 0);
		jumps++;
		PlayerPrefs.SetInt("Jump" + missionNumber, jumps);
		
		if(jumps >= requiredJumps)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("Jump" + missionNumber);
		Debug.Log("Jump " + requiredJumps + " times mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		if(missionFinished)
			return "Jump " + requiredJumps.ToString("#,#") + " times!";
		else
			return "Jump " + requiredJumps.ToString("#,#") + " times! " + (requiredJumps - PlayerPrefs.GetInt("Jump" + missionNumber, 0)).ToString("#,#") + " left!";
	}
}
