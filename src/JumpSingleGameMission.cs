/*
 * Completes when enough jumps are made within a single game. The counter lives only in memory and
 * is not saved.
 */
using UnityEngine;

public class JumpSingleGameMission : Mission {
	private int requiredJumps = 500;
	private int jumpsThisGame;
	
	public JumpSingleGameMission(int rv, int mn) : base(mn)
	{
		jumpsThisGame = 0;
		requiredJumps = rv;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Shoes;
	}
	
	public override void Jumped(bool doubleJump)
	{
		if(missionFinished)
			return;
		
		// Every jump counts, single or double, because the doubleJump flag is not checked.
		jumpsThisGame++;
		if(jumpsThisGame >= requiredJumps)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		Debug.Log("Jump " + requiredJumps + " times in one game mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		return "Jump " + requiredJumps + " times in one game!";
	}
	
	/// <summary>
	/// Resets the per-game count when the level restarts, so jumps from an earlier game never carry
	/// over.
	/// </summary>
	public override void LevelRestart()
	{
		jumpsThisGame = 0;
		base.LevelRestart();
	}
}
