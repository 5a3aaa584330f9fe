/*
 * Fills five stat labels from SaveData once, when the menu starts; nothing refreshes them
 * afterward.
 */
using UnityEngine;

public class StatsMenu : MonoBehaviour
{
	public SpriteText BestDistanceText, BestVotesText,
		TotalDistanceText, TotalVotesText, TotalGamesPlayed;
	
	void Start()
	{
		UpdateStatsLabels();
	}
	
	void Update()
	{
		
	}
	
	string Numz(int num)
	{
		// "#,#" formats zero as an empty string, so zero is shown as "0"; 1234 becomes "1,234"
		// with comma grouping.
		string s = num.ToString("#,#");
		if(s == string.Empty)
		{
			s = "0";
		}
		return s;
	}
	
	void UpdateStatsLabels()
	{
		BestDistanceText.Text = Numz(SaveData.GetLocalBestDistance());
		BestVotesText.Text = Numz(SaveData.GetLocalBestVotes());
		TotalDistanceText.Text = Numz(SaveData.GetTotalDistanceRun());
		TotalVotesText.Text = Numz(SaveData.GetTotalVotesCollected());
		TotalGamesPlayed.Text = Numz(SaveData.GetTotalGames());
	}
}
