/*
 * Counts missile hits across games in PlayerPrefs under a per-mission key. Each hit logs the
 * current progress, and the mission clears when the required number of hits is reached.
 */
using UnityEngine;

public class HitBombMission : Mission {
	private int requiredHits = 5;
	
	public HitBombMission(int rh, int mn) : base(mn)
	{
		requiredHits = rh;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Obstacle;
	}
	
	public override void HitBomb()
	{
		if(missionFinished)
			return;

		// Each HitBomb call adds one to the persisted count. The count is then compared with the
		// required number of hits.
		int hits = PlayerPrefs.GetInt("HitBomb" + missionNumber, 0);
		hits++;
		PlayerPrefs.SetInt("HitBomb" + missionNumber, hits);
		
		Debug.Log("Hit " + requiredHits + " bomb mission status: " + hits);
		
		if(hits >= requiredHits)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("HitBomb" + missionNumber);
		Debug.Log("Hit " + requiredHits + " bombs mission complete!");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		// The text says "missiles" although the key and log messages say bomb.
		if(missionFinished)
			return ("Hit " + requiredHits + " missiles!");
		else
			return ("Hit " + requiredHits + " missiles! " + (requiredHits - PlayerPrefs.GetInt("HitBomb" + missionNumber, 0)) + " left!");
	}
}
