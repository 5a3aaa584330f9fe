/*
 * Counts missile dodges across games in PlayerPrefs under a per-mission key. The mission completes
 * when the stored count reaches the required number of dodges.
 */
using UnityEngine;

public class DodgeEagleMission : Mission {
	private int requiredDodges;
	
	public DodgeEagleMission(int rd, int mn) : base(mn)
	{
		requiredDodges = rd;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Obstacle;
	}
	
	public override void EagleDodged()
	{
		if(missionFinished)
			return;
		
		// Each EagleDodged call adds exactly one dodge to the persisted count.
		int dodges = PlayerPrefs.GetInt("DodgedEagles" + missionNumber, 0);
		dodges++;
		PlayerPrefs.SetInt("DodgedEagles" + missionNumber, dodges);
		
		if(dodges >= requiredDodges)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("DodgedEagles" + missionNumber);
		Debug.Log("Dodge " + requiredDodges + " eagles mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		// The finished text leaves out the remaining count, because ClearMission has already
		// deleted the stored progress.
		if(missionFinished)
			return "Dodge the missile " + requiredDodges + " times!";
		else
			return "Dodge the missile " + requiredDodges + " times! " + (requiredDodges - PlayerPrefs.GetInt("DodgedEagles" + missionNumber, 0)) + " more to go!";
	}
}
