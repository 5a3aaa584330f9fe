/*
 * Counts falls into holes across games in PlayerPrefs. Each fall logs the current progress, and
 * the mission completes when the required number of falls is reached.
 */
using UnityEngine;

public class HoleMission : Mission {
	private int requiredFalls = 5;
	
	public HoleMission(int rf, int mn) : base(mn)
	{
		requiredFalls = rf;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Obstacle;
	}
	
	public override void FellInHole()
	{
		if(missionFinished)
			return;

		// The count is stored under a key built from the mission number, so two hole missions with
		// different numbers keep separate counts.
		int falls = PlayerPrefs.GetInt("HoleCount" + missionNumber, 0);
		falls++;
		PlayerPrefs.SetInt("HoleCount" + missionNumber, falls);
		
		Debug.Log("Fall in " + requiredFalls + " holes mission status: " + falls);
		
		if(falls >= requiredFalls)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("HoleCount" + missionNumber);
		Debug.Log("Fall in " + requiredFalls + " holes mission complete!");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		// The finished text leaves out the remaining count, because that key was deleted on clear.
		if(missionFinished)
			return ("Fall in " + requiredFalls + " holes!");
		else
			return ("Fall in " + requiredFalls + " holes! " + (requiredFalls - PlayerPrefs.GetInt("HoleCount" + missionNumber, 0)) + " left!");
	}
}
