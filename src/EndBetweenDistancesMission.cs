/*
 * Completes when a single game ends with a distance inside an inclusive range. No progress is
 * stored between games, so clearing only logs and marks the mission done.
 */
using UnityEngine;

public class EndBetweenDistancesMission : Mission {
	private int minimumDistance;
	private int maximumDistance;
		
	public EndBetweenDistancesMission(int min, int max, int mn) : base(mn)
	{
		minimumDistance = min;
		maximumDistance = max;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Distance;
	}
	
	public override void EndedGameWithDistance(int distance)
	{
		if(missionFinished)
			return;
		
		// Both bounds count as inside. With a range of 500 to 600, a distance of 600 clears the
		// mission and 601 does not.
		if(distance >= minimumDistance && distance <= maximumDistance)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		Debug.Log("End between " + minimumDistance + " and " + maximumDistance + " miles mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		return "End a game between " + minimumDistance.ToString("#,#") + " and " + maximumDistance.ToString("#,#") + " miles!";
	}
}
