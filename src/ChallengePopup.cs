using UnityEngine;

public class ChallengePopup : MonoBehaviour
{
    public GameObject m_InputBlocker;		// The input blocker object
    public UIScrollList m_ScrollList;		// The scroll list
    public GameObject m_FriendButtonPrefab;	// The friend button which we use for the scroll list
    public SpriteText m_Title;				// The title of the popup
	
	#region Core Mono Methods
	/// <summary>
	/// Reset this Instance to default.
	/// </summary>
	private void Reset()
	{
		m_InputBlocker = null;
		m_ScrollList = null;
		m_Title = null;
	}
	#endregion
    #region Input Registration and Events
    /// <summary>
    /// Called when the input blocker is clicked.
    /// Moves the popup up
    /// </summary>
    private void InputBlockerClicked()
    {
        MoveUp();
    }

	#endregion
    /// <summary>
    /// Moves the pop up up off screen.
    /// </summary>
    public void MoveUp()
    {
        // Moves the popup to a local y of 1500 to park it off screen; MoveDown brings it back to 0
        // with the same 0.25 second ease.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", new Vector3(transform.localPosition.x, 1500.0f, transform.localPosition.z),
            "time", 0.25f,
            "islocal", true,
            "easetype", iTween.EaseType.easeInBounce));            
	}

    /// <summary>
    /// Moves the pop up down onto the screen.
    /// </summary>
    public void MoveDown()
    {
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", new Vector3(transform.localPosition.x, 0.0f, transform.localPosition.z),
            "time", 0.25f,
            "islocal", true,
            "easetype", iTween.EaseType.easeInBounce));
    }
    
    /// <summary>
    /// Create a list that contains challengers for you to choose.
    /// </summary>
    public void CreateChallengerList()
    {
        // Clears before rebuilding so repeated openings do not stack duplicate rows.
        m_ScrollList.ClearList(true);
        
        for (int i = 0; i < FacebookFriends.GetFriendCount(); ++i)
        {
            int score = FacebookFriends.GetFriendScore(i);
            
            // A score of -1 marks a friend without the game, so only friends who play are offered
            // as challengers.
            if (score != -1)
            {
                UIListItemContainer challengerButtonContainer = m_ScrollList.CreateItem(m_FriendButtonPrefab) as UIListItemContainer;
                ChallengerButton friendButton = challengerButtonContainer.GetComponent<ChallengerButton>();

                string fullname = FacebookFriends.GetFriendName(i);
                // Keeps the first name, the space and the first letter after it, so "Ann Lee"
                // becomes "Ann L."; a one-word name is shown whole.
                friendButton.m_FriendName.Text = fullname.IndexOf(' ') < 0 ? fullname : fullname.Substring(0, fullname.IndexOf(' ') + 2) + ".";
                friendButton.m_HasGame = true;
                friendButton.m_ChallengeText.Text = "PLAY";

                // Count already includes the item just created, so rows alternate between two
                // background cells of the same sprite sheet.
                if(m_ScrollList.Count%2 == 1)
                    friendButton.m_BackgroundSprite.SetLowerLeftPixel(0,51);
                else
                    friendButton.m_BackgroundSprite.SetLowerLeftPixel(26,51);


                friendButton.m_FriendFacebookID = FacebookFriends.GetFriendID(i);
                
                // The friend ID is read again here rather than reused from m_FriendFacebookID, so
                // both calls must use the same index i.
                FacebookHelper.GetFacebookIcon(friendButton.m_FriendIcon, FacebookFriends.GetFriendID(i));
            }
        }
    }

    /// <summary>
    /// Create a list that contains all your friends whether they have an account or not.
    /// </summary>
    public void CreateFullFriendList()
    {
        m_ScrollList.ClearList(true);

        UIListItemContainer container;
        ChallengerButton friendButton;

        for (int i = 0; i < FacebookFriends.GetFriendCount(); ++i)
        {
            container = m_ScrollList.CreateItem(m_FriendButtonPrefab) as UIListItemContainer;
            friendButton = container.GetComponent<ChallengerButton>();

            string fullname = FacebookFriends.GetFriendName(i);
            friendButton.m_FriendName.Text = fullname.IndexOf(' ') < 0 ? fullname : fullname.Substring(0, fullname.IndexOf(' ') + 2) + ".";


            int score = FacebookFriends.GetFriendScore(i);
            // Friends without the game get an invite button, and friends who play get a challenge
            // button that starts a race.
            if (score == -1)
            {
                friendButton.m_HasGame = false;
                friendButton.m_ChallengeText.Text = "Invite";
                friendButton.m_FriendType = ChallengerButton.Type.Invite;
            }
            else
            {
                friendButton.m_HasGame = true;
                friendButton.m_ChallengeText.Text = "PLAY";
                friendButton.m_FriendType = ChallengerButton.Type.Challenge;
            }

            if (m_ScrollList.Count % 2 == 1)
                friendButton.m_BackgroundSprite.SetLowerLeftPixel(0, 51);
            else
                friendButton.m_BackgroundSprite.SetLowerLeftPixel(26, 51);


            friendButton.m_FriendFacebookID = FacebookFriends.GetFriendID(i);

            FacebookHelper.GetFacebookIcon(friendButton.m_FriendIcon, FacebookFriends.GetFriendID(i));        
        }

        // Lays out the rows again after the whole batch is added.
        m_ScrollList.RepositionItems();
    }
}
