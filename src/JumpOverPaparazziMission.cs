/*
 * Counts jumps over paparazzi across games in PlayerPrefs. The mission completes once the required
 * count is reached, and completing removes the stored count.
 */
using UnityEngine;

public class JumpOverPaparazziMission : Mission {
	private int requiredJumps;
	
	public JumpOverPaparazziMission(int rj, int mn) : base(mn)
	{
		requiredJumps = rj;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Obstacle;
	}
	
	public override void JumpOverPaparazzi()
	{
		if(missionFinished)
			return;
		
		// Progress is written back on every jump, so it holds even if the game ends before the
		// target is reached.
		int jumps = PlayerPrefs.GetInt("JumpedPaparazzi" + missionNumber, 0);
		jumps++;
		PlayerPrefs.SetInt("JumpedPaparazzi" + missionNumber, jumps);
		
		if(jumps >= requiredJumps)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("JumpedPaparazzi" + missionNumber);
		Debug.Log("Jump over " + requiredJumps + " paparazzi mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		if(missionFinished)
			return "Jump over " + requiredJumps + " paparazzi!";
		else
			return "Jump over " + requiredJumps + " paparazzi! " + (requiredJumps - PlayerPrefs.GetInt("JumpedPaparazzi" + missionNumber, 0)) + " more to go!";
	}
}
