/*
 * Base class for all missions. It stores the mission number and the finished flag, which is loaded
 * from and saved to PlayerPrefs. Game events reach every mission through virtual hooks that do
 * nothing here, and each subclass overrides only the events it tracks. Subclasses finish by
 * calling ClearMission, which saves completion and shows a popup.
 */
using UnityEngine;

public class Mission {
	public enum MissionIconType
	{
		Votes,
		Obstacle,
		Distance,
		Shoes,
		None
	};
	
	/// <summary>
	/// Every event hook in the subclasses checks this flag first, so a finished mission ignores all
	/// further events.
	/// </summary>
	public bool missionFinished;
	public int missionNumber;
	
	public Mission()
	{
	}
	
	public Mission(int mn)
	{
		missionNumber = mn;
		// Completion is restored from PlayerPrefs when the object is built. A stored 1 means the
		// mission already finished in an earlier session.
		missionFinished = PlayerPrefs.GetInt("MissionComplete" + missionNumber, 0) == 1;
	}
	
	public virtual MissionIconType GetMissionIconType()
	{
		return MissionIconType.None;
	}
	
	/// <summary>
	/// Default hooks have empty bodies, so a mission that does not override an event simply ignores
	/// it.
	/// </summary>
	public virtual void JumpOverProtester()
	{
	}
	
	public virtual void JumpOverPaparazzi()
	{
	}
	
	public virtual void JumpOverBell()
	{
	}
	
	public virtual void JumpOverRock()
	{
	}
	
	public virtual void EagleDodged()
	{
	}
	
	public virtual void FellInHole()
	{
	}
	
	public virtual void HitProtester()
	{
	}
	
	public virtual void HitBomb()
	{
	}
	
	public virtual void CollectedShoe(PlayerModifiers.Modifiers st)
	{
	}
	
	public virtual void CollectedVotes(int votes, PlayerModifiers.Modifiers st)
	{
	}
	
	public virtual void EndedGameWithVotes(int votes)
	{
	}
	
	public virtual void RanDistance(float distance, PlayerModifiers.Modifiers st)
	{
	}
	
	public virtual void EndedGameWithDistance(int distance)
	{
	}
	
	public virtual void UsedPurchasedHeadStart()
	{
	}
	
	public virtual void UsedPurchasedCandidate()
	{
	}
	
	public virtual void UpgradedShoe(PlayerModifiers.Modifiers st)
	{
	}
	
	public virtual void UsedPurchasedQuickRevive()
	{
	}
	
	public virtual void UsedPurchasedSuperHeadStart()
	{
	}
	
	public virtual void BoughtAccessory()
	{
	}
	
	public virtual void RatedGame()
	{
	}
	
	public virtual void StartedWithShoes(PlayerModifiers.Modifiers st)
	{
	}
	
	public virtual void SlidOnFace(float distance)
	{
	}
	
	public virtual void Jumped(bool doubleJump)
	{
	}
		
	public virtual void SurvivedObstacleHit()
	{
		
	}
	
	/// <summary>
	/// Subclasses delete their own progress keys and then call this method. That ordering keeps the
	/// completion flag and the popup in one place.
	/// </summary>
	public virtual void ClearMission()
	{
		missionFinished = true;
		PlayerPrefs.SetInt("MissionComplete" + missionNumber, 1);
		// Passes the mission number modulo 3 to the popup, so mission 4 and mission 1 both pass 1.
		MissionTracker.SpawnMissionPopup(missionNumber % 3);
	}
	
	public virtual string GetDescription()
	{
		return "No missions left!";
	}
	
	public virtual void LevelRestart()
	{
	}
}
