/*
 * Adds up face-slide distance across games as a float in PlayerPrefs. The mission completes once
 * the stored total reaches the required distance.
 */
using UnityEngine;

public class FaceSlideMission : Mission {
	private float requiredDistance;
	
	public FaceSlideMission(float rd, int mn) : base(mn)
	{
		requiredDistance = rd;
	}
	
	public override MissionIconType GetMissionIconType()
	{
		return MissionIconType.Distance;
	}
	
	public override void SlidOnFace(float distance)
	{
		if(missionFinished)
			return;
		
		float slideDistance = PlayerPrefs.GetFloat("FaceSlide" + missionNumber, 0.0f);
		// Distance from each call builds up in the stored total, so many short slides can finish
		// the mission.
		slideDistance += distance;
		PlayerPrefs.SetFloat("FaceSlide" + missionNumber, slideDistance);
		
		if(slideDistance >= requiredDistance)
			ClearMission();
	}
	
	public override void ClearMission()
	{
		PlayerPrefs.DeleteKey("FaceSlide" + missionNumber);
		Debug.Log("Face slide " + requiredDistance + " miles mission complete.");
		base.ClearMission();
	}
	
	public override string GetDescription()
	{
		if(missionFinished)
			return "Slide " + requiredDistance + "  miles on your face!";
		else
			return "Slide " + requiredDistance +  " miles on your face! " + (int)(requiredDistance - PlayerPrefs.GetFloat("FaceSlide" + missionNumber, 0.0f)) + " miles left!";
	}
}
