/*
 * Counts protester hits across games in PlayerPrefs. The mission clears when the count reaches the
 * target, and clearing removes the stored count.
 */
using UnityEngine;

public class HitProtesterMission : Mission {
	private int requiredHits = 5;
	
	public HitProtesterMission(int rh, int mn) : base(mn)
	{
		requiredHits = rh;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Obstacle;
	}
	
	public override void HitProtester()
	{
		if(missionFinished)
			return;

		// Read, increment and write happen on every hit, so progress is saved right away rather
		// than at the end of the game.
		int hits = PlayerPrefs.GetInt("HitProtester" + missionNumber, 0);
		hits++;
		PlayerPrefs.SetInt("HitProtester" + missionNumber, hits);
		
		Debug.Log("Hit " + requiredHits + " protesters mission status: " + hits);
		
		if(hits >= requiredHits)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("HitProtester" + missionNumber);
		Debug.Log("Hit " + requiredHits + " protesters mission complete!");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		if(missionFinished)
			return ("Hit " + requiredHits + " protesters!");
		else
			return ("Hit " + requiredHits + " protesters! " + (requiredHits - PlayerPrefs.GetInt("HitProtester" + missionNumber, 0)) + " left!");
	}
}
