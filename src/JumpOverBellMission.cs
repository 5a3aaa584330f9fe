/*
 * Counts jumps over bells across games in PlayerPrefs. The mission completes when the stored count
 * reaches the required number of jumps.
 */
using UnityEngine;

public class JumpOverBellMission : Mission {
	private int requiredJumps;
	
	public JumpOverBellMission(int rj, int mn) : base(mn)
	{
		requiredJumps = rj;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Obstacle;
	}
	
	public override void JumpOverBell()
	{
		if(missionFinished)
			return;
		
		// Each JumpOverBell call adds one to the persisted count, keyed by mission number.
		int jumps = PlayerPrefs.GetInt("JumpedBells" + missionNumber, 0);
		jumps++;
		PlayerPrefs.SetInt("JumpedBells" + missionNumber, jumps);
		
		if(jumps >= requiredJumps)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("JumpedBells" + missionNumber);
		Debug.Log("Jump over " + requiredJumps + " bells mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		// The finished text leaves out the remaining count, because the progress key no longer
		// exists after ClearMission.
		if(missionFinished)
			return "Jump over " + requiredJumps + " bells!";
		else
			return "Jump over " + requiredJumps + " bells! " + (requiredJumps - PlayerPrefs.GetInt("JumpedBells" + missionNumber, 0)) + " more to go!";
	}
}
