/*
 * Slides a banner into view on the results screen and back out again. Show checks three cases in
 * order: a sent challenge, whose name is shown and the store button hidden; a challenge response,
 * which spawns a results popup instead; or a short run or every third game, which shows a random
 * entry from m_Notifications. Hide tweens the banner back to local y 900 over two seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoreNotification : MonoBehaviour
{
	public SpriteText m_SpriteText;
	public GameObject m_StoreButton;
	public GameObject m_ResultsPopupPrefab;
	/// <summary>
	/// Tip texts picked at random by Show. The order matters: indices from 5 up are the pool used
	/// after a consumable, and indices above 8 hide the store button.
	/// </summary>
	public List<string> m_Notifications = new List<string>();

	public enum Direction
	{
		Up,
		Down,
		Left,
		Right
	}

    private int m_NotificationIndex = 0;

	/// <summary>
	/// Unity calls Reset when the component is reset in the editor, which clears the three
	/// inspector references.
	/// </summary>
	void Reset()
	{
		m_SpriteText = null;
		m_StoreButton = null;
		m_ResultsPopupPrefab = null;
	}
	
	public void Show(int delay)
	{
		if (FacebookFriends.GetChallengee() != string.Empty)
		{
			m_SpriteText.Text = "A challenge has been sent to " + FacebookFriends.GetNameByID(FacebookFriends.GetChallengee());
			m_StoreButton.SetActiveRecursively(false);
			
			iTween.MoveTo(
				gameObject,
					iTween.Hash(
						"position", new Vector3(0.0f, 0.0f, transform.localPosition.z),
						"time", 2.0f,
						"islocal", true,
						"delay", delay
					
				));
				
			return;
		}
		else if (FacebookFriends.GetChallengeResponse() != string.Empty)
		{
			// The popup is created above the screen at y 900, z -75, and moves down after the
			// delay. The totals refresh so any change is shown.
			var newPopup = Instantiate(m_ResultsPopupPrefab, new Vector3(0.0f, 900.0f, -75.0f), Quaternion.identity) as GameObject; 
			ResultsPopup script = newPopup.GetComponent<ResultsPopup>();
            script.MoveDown(delay);
            EndGameMenu.UpdateVotes();
			return;
		}
		else if (Tracker.TrackerInstance.GetDistance() < 1000 ||
			SaveData.GetTotalGames() % 3 == 0)
		{
            if (PresidentPlayer.Instance.UsedConsumable())
            {
                // With integer arguments the upper bound is exclusive, so 12 entries give an index
                // of 5–11 here or 0–11 below.
                m_NotificationIndex = Random.Range(5, m_Notifications.Count);
            }
            else
            {
                m_NotificationIndex = Random.Range(0, m_Notifications.Count);
            }
			// Indices 9 and up hide the store button. Nothing in this method turns it back on.
			if (m_NotificationIndex > 8)
			{
				m_StoreButton.SetActiveRecursively(false);
			}
			
			m_SpriteText.Text = m_Notifications[m_NotificationIndex];
			iTween.MoveTo(
				gameObject,
					iTween.Hash(
						"position", new Vector3(0.0f, 0.0f, transform.localPosition.z),
						"time", 2.0f,
						"islocal", true,
						"delay", delay
					
				));
		}
	}
	
	public void Hide()
	{
		iTween.MoveTo(gameObject,
			iTween.Hash(
				"position", new Vector3(0.0f, 900.0f, transform.localPosition.z),
				"time", 2.0f,
				"islocal", true
			
		));
	}
}
