/*
 * Completes when the player runs a required distance in one game without losing their shoes.
 * Distance builds up in memory and is reset to zero whenever a report arrives while the player has
 * no shoes.
 */
using UnityEngine;

public class KeepShoesOnDistanceMission : Mission {
	private float gameDistance;
	private int requiredDistance;
	
	public KeepShoesOnDistanceMission(int rd, int mn) : base(mn)
	{
		requiredDistance = rd;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Shoes;
	}
	
	public override void RanDistance(float distance, PlayerModifiers.Modifiers shoeType)
	{
		if(missionFinished)
			return;
		
		// Losing shoes wipes the progress, not just pauses it. With 100 required, 60 run with
		// shoes and then one report without shoes, the total goes back to 0.
		if(!PresidentPlayer.Instance.HasShoes)
		{
			gameDistance = 0.0f;
		}
		else
		{
			gameDistance += distance;
			if(gameDistance >= requiredDistance)
				ClearMission();
		}
	}
	
	public override void ClearMission()
	{
		Debug.Log("Run " + requiredDistance + " miles with shoes on mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		return "Run " + requiredDistance.ToString("#,#") + " miles without losing your shoes in one game!";
	}
	
	/// <summary>
	/// Resets the distance at the start of each game, so the requirement always applies to a single
	/// game.
	/// </summary>
	public override void LevelRestart()
	{
		gameDistance = 0.0f;
		base.LevelRestart();
	}
}
