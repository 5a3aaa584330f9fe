/*
 * Tracks a mission to pick up shoes a set number of times, either one given shoe type or any shoe.
 * Progress is kept in PlayerPrefs under a key built from the mission number, so it survives across
 * games. The key is cleared when the mission completes. The description shows the shoe's display
 * name and how many pickups remain.
 */
using UnityEngine;

public class CollectShoeMission : Mission {
	private int requiredCollections;
	private PlayerModifiers.Modifiers shoeType;
	
	public CollectShoeMission(int rc, PlayerModifiers.Modifiers st, int mn) : base(mn)
	{
		requiredCollections = rc;
		shoeType = st;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Shoes;
	}
	
	public override void CollectedShoe(PlayerModifiers.Modifiers collectedShoeType)
	{
		if(missionFinished)
			return;
		
		// A target of None means any shoe counts. Otherwise only a matching type adds to the
		// count.
		if(collectedShoeType == shoeType || shoeType == PlayerModifiers.Modifiers.None)
		{
			// The count is read, incremented and written back on every pickup. With a target of 3,
			// the third matching pickup reaches 3 and clears the mission.
			int collections = PlayerPrefs.GetInt("CollectedShoe" + missionNumber, 0);
			collections++;
			PlayerPrefs.SetInt("CollectedShoe" + missionNumber, collections);
			
			if(collections >= requiredCollections)
				ClearMission();
		}
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("CollectedShoe" + missionNumber);
		Debug.Log("Collect " + requiredCollections + " shoes mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		// Starts from the enum name and then replaces it with a display name for the four shoe
		// types that have one.
		string extraDesc = shoeType.ToString();
		if (shoeType == PlayerModifiers.Modifiers.DoubleJump)
			extraDesc = "Dual Jets";
		if (shoeType == PlayerModifiers.Modifiers.DoubleVotes)
			extraDesc = "Magic Slippers";
		if (shoeType == PlayerModifiers.Modifiers.Magnet)
			extraDesc = "Electroboots";
		if (shoeType == PlayerModifiers.Modifiers.TripleShield)
			extraDesc = "Triple Busters";
		
		// Once finished, the remaining count is left out, because the progress key was deleted and
		// would read back as 0.
		if(missionFinished)
		{
			if(shoeType == PlayerModifiers.Modifiers.None)
				return "Collect any shoe " + requiredCollections + " times!";
			else
				return "Collect the " + extraDesc + " " + requiredCollections + " times!";
		}
		else
		{
			if(shoeType == PlayerModifiers.Modifiers.None)
				return "Collect any shoe " + requiredCollections + " times! " + (requiredCollections - PlayerPrefs.GetInt("CollectedShoe" + missionNumber, 0)) + " to go!";
			else
				return "Collect the " + extraDesc + " " + requiredCollections + " times! " + (requiredCollections - PlayerPrefs.GetInt("CollectedShoe" + missionNumber, 0)) + " to go!";
		}
	}
}
