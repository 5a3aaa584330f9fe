/*
 * Mission panel that refreshes three icon slots, three label slots and a description line from
 * MissionTracker. Start stores the live instance in a static field and refreshes once, and
 * OnDestroy clears that field.
 */
using UnityEngine;

public class GoalsBG : MonoBehaviour
{
	public static GoalsBG goalsBG = null;
	
	void Start()
	{
		goalsBG = this;
		UpdateLabels();
	}
	
	void OnDestroy()
	{
		goalsBG = null;
	}
	
	public GoalLabel label1, label2, label3;
	public SpriteText descriptionLabel, titleLabel;
	public GoalIcon icon1, icon2, icon3;
	
	public void UpdateLabels()
	{
		icon1.UpdateIcon();
		icon2.UpdateIcon();
		icon3.UpdateIcon();
		label1.UpdateLabel();
		label2.UpdateLabel();
		label3.UpdateLabel();
		if (MissionTracker.missionTracker.HasMoreMissions())
		{
			if(MissionTracker.missionTracker.CurrentMissionSetComplete())
			{
				// The reward is grouped with "#,#", so 36500 becomes "36,500" in a culture that
				// groups with commas.
				descriptionLabel.Text = "Set complete! Earned "+MissionTracker.missionTracker.GetMissionReward().ToString("#,#")+" votes!";
			}
			else
			{
				descriptionLabel.Text = "Complete set to earn "+MissionTracker.missionTracker.GetMissionReward().ToString("#,#")+" votes!";
			}
		} 
		else		// there are no more missions, don't bother mentioning votes because they've got them all
		{
			descriptionLabel.Text = "Rock On!  All Missions Complete!";
		}
	}
	public GameObject backButton;
	/// <summary>
	/// Shows or hides the back button through its active flag.
	/// </summary>
	public void SetBackButtonHidden(bool hide)
	{
		if(hide)
		{
			backButton.active = false;
		}
		else
		{
			backButton.active = true;
		}
	}
}
