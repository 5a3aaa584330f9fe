/*
 * Tracks a mission to collect a total number of votes. The total builds up across games in
 * PlayerPrefs, keyed by mission number, and is cleared on completion.
 */
using UnityEngine;

public class CollectVotesMission : Mission {
	private int requiredVotes = 500;
	
	public CollectVotesMission(int rv, int mn) : base(mn)
	{
		requiredVotes = rv;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Votes;
	}
	
	public override void CollectedVotes(int votes, PlayerModifiers.Modifiers st)
	{
		if(missionFinished)
			return;
		
		// Adds the whole batch at once. With 500 required, 480 stored and a batch of 30, the total
		// becomes 510 and the mission clears.
		int currentVotes = PlayerPrefs.GetInt("CollectedVotes" + missionNumber, 0);
		currentVotes += votes;
		PlayerPrefs.SetInt("CollectedVotes" + missionNumber, currentVotes);
		
		if(currentVotes >= requiredVotes)
			ClearMission();
		
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("CollectedVotes" + missionNumber);
		Debug.Log("Collect " + requiredVotes + " votes mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		// The "#,#" format adds group separators, so 5000 shows as 5,000.
		if(missionFinished)
			return "Collect " + requiredVotes.ToString("#,#") + " votes!";
		else
			return "Collect " + requiredVotes.ToString("#,#") + " votes! " + (requiredVotes - PlayerPrefs.GetInt("CollectedVotes" + missionNumber, 0)).ToString("#,#") + " left!";
	}
}
