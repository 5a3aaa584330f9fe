using UnityEngine;
using System.Collections;

public class FacebookMenu : MonoBehaviour
{
    public static FriendButton CurrentFriendButton;

    public enum State
    {
        Lobby,
        Results
    }

    #region Core Variables
    public State m_CurrentState;
    #endregion

    #region Singleton
    private static FacebookMenu m_Instance;
    public static FacebookMenu Instance
    {
        get { return m_Instance; }
    }
    #endregion
    #region Core Variables in inspector
    public UIScrollList m_ScrollList;						// The scroll list for the current race.
    public GameObject m_CurrentRacePrefab;					// The button that represents each race in the list.
    public GameObject m_CurrentRaceHeader;				    // The header that is above the current race list when there's one
    public GameObject m_HighScorePrefab;					// The button that represents each high score.
    public ChallengePopup m_ChallengePopup;					// The popup menu that controls challenge options.
    public UIScrollList m_HighScoreList;				    // The High Score List
    public ResultsPopup m_ResultsPopup;                     // The Results Popup
    public GameObject m_LoadingIcon;                        // the loading icon
    
    public SpriteText m_LoggedInText;                       // The text that displays the person's facebook name
    public SpriteText m_LoggedInTextShadow;                 // The shadow for the text
    public SimpleSprite m_LoggedInIcon;                     // The icon for the person
    #endregion

    #region Core Mono Methods
    /// <summary>
    /// Reset this instance to default.
    /// </summary>
    private void Reset()
    {
        m_ScrollList = null;
        m_CurrentRacePrefab = null;
        m_CurrentRaceHeader = null;
        m_ChallengePopup = null;
        m_HighScoreList = null;
        m_ResultsPopup = null;
        m_LoadingIcon = null;
        m_LoggedInIcon = null;
        m_LoggedInText = null;
        m_LoggedInTextShadow = null;
    }

    #region Unity Mono Callbacks

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Instance is set in Awake, so other objects can use it in their Start.
        m_Instance = this;
        // Deactivate everything here, before any Start: the main menu's Start may open the lobby
        // at once (MainMenu.LoadLobby), which the lobby's own Start must not close again.
        Deactivate();
    }

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    private void Start()
    {
        m_CurrentState = State.Lobby;
        
        // The list height is derived from the orthographic camera: with orthographicSize 300 the
        // height is 600 / 0.75 = 800, so the viewable area and slider become 400.
        float height = Camera.mainCamera.orthographicSize * 2 / 0.75f;

        m_ScrollList.viewableArea = new Vector2(m_ScrollList.viewableArea.x, height / 2.0f);
        m_ScrollList.slider.width = height/2.0f;
        m_ScrollList.slider.transform.localPosition = new Vector3(m_ScrollList.slider.transform.localPosition.x,
                                                                    0.0f,
                                                                    m_ScrollList.slider.transform.localPosition.z);
        // Puts the list just below the vertical centre, offset 37.5 units further down.
        m_ScrollList.gameObject.transform.localPosition = new Vector3(m_ScrollList.gameObject.transform.localPosition.x,
                                                                        -(Camera.mainCamera.orthographicSize + 37.5f),
                                                                        m_ScrollList.gameObject.transform.localPosition.z);

    }
    #endregion
    #endregion

    #region Create List Methods
    // Create the current sent race list
    private void CreateCurrentSentRaceList()
    {
        // Goes through all the friends to populate the lists		        
        for (int i = 0; i < FacebookFriends.sentChallenges.Count; ++i)
        {
            string fullname = FacebookFriends.GetNameByID(FacebookFriends.sentChallenges[i].AgainstFBID);

            // Challenges whose opponent name cannot be found are left out of the list.
            if (fullname != string.Empty)
            {
                UIListItemContainer container = m_ScrollList.CreateItem(m_CurrentRacePrefab) as UIListItemContainer;
                CurrentRaceButton currentButton = container.GetComponent<CurrentRaceButton>();

                currentButton.m_FriendName.Text = fullname.IndexOf(' ') < 0 ? fullname : fullname.Substring(0, fullname.IndexOf(' ') + 2) + ".";
                currentButton.m_ChallengeID = FacebookFriends.sentChallenges[i].ChallengeID;
                currentButton.m_ChallengeState = CurrentRaceButton.State.Sent;
                currentButton.m_StatusBannerText.Text = "PENDING";

                // A sent race cannot be forfeited or raced yet, so the forfeit button is hidden
                // and the race button only reads WAITING.
                Utilities.SetLayerRecursively(currentButton.m_ForfeitButton.gameObject, Utilities.Layers.Hidden);
                currentButton.m_RaceButtonText.Text = "WAITING";
                currentButton.m_StatusBanner.Color = new Color(0.5019608f, 0.5019608f, 0.5019608f);
                FacebookHelper.GetFacebookIcon(currentButton.m_FriendIcon, FacebookFriends.sentChallenges[i].AgainstFBID);

                // The "#,#" format gives a thousands separator, so 12345 reads "12,345"; a
                // distance of 0 formats as an empty string.
                string score = FacebookFriends.sentChallenges[i].ChallengerDistance.ToString("#,#");
                currentButton.m_Score.Text = currentButton.m_ScoreShadow.Text = score;
            }
        }
    }

    // Create the current received race list
    private void CreateCurrentReceivedRaceList()
    {
        // Goes through all the friends to populate the lists		        
        for (int i = 0; i < FacebookFriends.receivedChallenges.Count; ++i)
        {
            string fullname = FacebookFriends.GetNameByID(FacebookFriends.receivedChallenges[i].ChallengerFBID);

            if (fullname != string.Empty)
            {
                UIListItemContainer container = m_ScrollList.CreateItem(m_CurrentRacePrefab) as UIListItemContainer;
                CurrentRaceButton currentButton = container.GetComponent<CurrentRaceButton>();

                currentButton.m_FriendName.Text = fullname.IndexOf(' ') < 0 ? fullname : fullname.Substring(0, fullname.IndexOf(' ') + 2) + ".";
                currentButton.m_ChallengeID = FacebookFriends.receivedChallenges[i].ChallengeID;
                currentButton.m_ChallengeState = CurrentRaceButton.State.Received;

                currentButton.m_StatusBannerText.Text = "CHALLENGED";
                currentButton.m_ForfeitText.Text = "FORFEIT";
                currentButton.m_RaceButtonText.Text = "RACE";

                currentButton.m_RaceButtonBackground.Color = new Color(0.2549019607843137254901960784314f,
                                                                            0.5686274509803921568627450980392f,
                                                                            0.2705882352941176470588235294118f);

                currentButton.m_StatusBanner.Color = new Color(0.88235294117647058823529411764706f,
                                                                    0.6509803921568627450980392156863f,
                                                                    0.16862745098039215686274509803922f);

                FacebookHelper.GetFacebookIcon(currentButton.m_FriendIcon,FacebookFriends.receivedChallenges[i].ChallengerFBID);

                string score = FacebookFriends.receivedChallenges[i].ChallengerDistance.ToString("#,#");
                currentButton.m_Score.Text = currentButton.m_ScoreShadow.Text = score;
            }
        }
    }

    // Create the current finished race list
    private void CreateCurrentFinishedRaceList()
    {
        // Goes through all the friends to populate the lists		        
        for (int i = 0; i < FacebookFriends.respondedChallenges.Count; ++i)
        {
            string fullname = FacebookFriends.GetNameByID(FacebookFriends.respondedChallenges[i].AgainstFBID);

            if (fullname != string.Empty)
            {
                UIListItemContainer container = m_ScrollList.CreateItem(m_CurrentRacePrefab) as UIListItemContainer;
                CurrentRaceButton currentButton = container.GetComponent<CurrentRaceButton>();

                currentButton.m_FriendName.Text = fullname.IndexOf(' ') < 0 ? fullname : fullname.Substring(0, fullname.IndexOf(' ') + 2) + ".";
                currentButton.m_ChallengeID = FacebookFriends.respondedChallenges[i].ChallengeID;
                currentButton.m_ChallengeState = CurrentRaceButton.State.Finished;

                currentButton.m_ForfeitText.Text = "RESULTS";
                currentButton.m_RaceButtonText.Text = "RESULTS";

                currentButton.m_RaceButtonBackground.Color = new Color(0.2549019607843137254901960784314f,
                                                                            0.5686274509803921568627450980392f,
                                                                            0.2705882352941176470588235294118f);

                // You won only when the opponent's distance is strictly less than yours; a tie
                // counts as lost.
                if (FacebookFriends.respondedChallenges[i].AgainstDistance < FacebookFriends.respondedChallenges[i].ChallengerDistance)
                {
                    currentButton.m_StatusBannerText.Text = "YOU WON";
                    currentButton.m_StatusBanner.Color = new Color(0.2549019607843137254901960784314f,
                                                                            0.5686274509803921568627450980392f,
                                                                            0.2705882352941176470588235294118f);
                }
                else
                {
                    currentButton.m_StatusBannerText.Text = "YOU LOST";
                    currentButton.m_StatusBanner.Color = new Color(0.6627450980392156862745098039216f,
                                                                        0.2274509803921568627450980392157f,
                                                                        0.2156862745098039215686274509804f);
                }

                FacebookHelper.GetFacebookIcon(currentButton.m_FriendIcon, FacebookFriends.respondedChallenges[i].AgainstFBID);

                // Finished races show the outcome in the banner, so the score text is hidden.
                Utilities.SetLayerRecursively(currentButton.m_Score.gameObject, Utilities.Layers.Hidden);
            }
        }
    }
    #endregion

    #region Invite and List Setup Methods

    /// <summary> 
    /// Create the current race list.
    /// </summary>
    public void CreateCurrentRaceList()
    {
        // The loading icon is turned off as soon as the race data arrives.
        m_LoadingIcon.SetActiveRecursively(false);
        
        // Clear old list
        if (m_ScrollList.Count > 0)
            m_ScrollList.ClearList(true);

        // Received races come first, then sent, then finished, and the list shows them in that
        // order.
        CreateCurrentReceivedRaceList();
        CreateCurrentSentRaceList();
        CreateCurrentFinishedRaceList();

        SetupHighScoreList();
    }

    private void SetupHighScoreList()
    {
        // Clear all high scores
        m_HighScoreList.ClearList(true);

        int myHighScore = FacebookFriends.m_MyHighScore;

        bool haveRanked = false;
        // No score of my own to rank
        if (myHighScore == -1)
        {
            haveRanked = true;
        }

        // Goes through all the friends to populate the lists, and one step past the last, which
        // reads as unscored, so my row still comes last below every friend's score.
        for (int i = 0; i <= FacebookFriends.GetFriendCount(); i++)
        {
            // Friends are read in score order, so my row is inserted before the first friend with
            // a lower score; this assumes a descending order.
            int score = i < FacebookFriends.GetFriendCount() ? FacebookFriends.GetFriendScoreSortedScore(i) : -1;

            // Create my high score. Which will the best of the ones you've made so far.
            if (!haveRanked && myHighScore > score)
            {
                UIListItemContainer container = m_HighScoreList.CreateItem(m_HighScorePrefab) as UIListItemContainer;
                HighScoreButton highScoreButton = container.GetComponent<HighScoreButton>();

                highScoreButton.m_FriendName.Text = "* Me *";
				highScoreButton.m_FriendName.Color = Color.red;
                highScoreButton.m_HasGame = false;
                highScoreButton.m_Score.Text = myHighScore.ToString("#,#");
				highScoreButton.m_Score.Color = Color.red;
                // My row has no Facebook ID and is marked as having no game, which sets it apart
                // from friends' rows.
                highScoreButton.m_FriendFacebookID = string.Empty;
                haveRanked = true;
            }

            // Friends without the game have a score of -1 and get no row.
            if (score != -1)
            {
                UIListItemContainer container = m_HighScoreList.CreateItem(m_HighScorePrefab) as UIListItemContainer;
                HighScoreButton highScoreButton = container.GetComponent<HighScoreButton>();

                string fullname = FacebookFriends.GetFriendNameSortedScore(i);
                highScoreButton.m_FriendName.Text = fullname.IndexOf(' ') < 0 ? fullname : fullname.Substring(0, fullname.IndexOf(' ') + 2) + ".";
                highScoreButton.m_HasGame = true;
                highScoreButton.m_Score.Text = score.ToString("#,#");

                highScoreButton.m_FriendFacebookID = FacebookFriends.GetFriendIDSortedScore(i);
            }
        }
    }
    #endregion

    #region Visibility Methods
    /// <summary>
    /// Deactivate Facebook Menu.
    /// </summary>
    public void Deactivate()
    {
		foreach(Transform child in transform)
			child.gameObject.SetActiveRecursively(false); 
    }

    /// <summary>
    /// Show the Facebook Menu.
    /// </summary>
    public void Activate()
    {
		// Both lists are emptied on opening, so rows from the last visit are not shown again
		// before CreateCurrentRaceList runs.
		m_ScrollList.ClearList(true);
		m_HighScoreList.ClearList(true);

        foreach(Transform child in transform)
			child.gameObject.SetActiveRecursively(true);
        
       string name = SaveData.GetFacebookName();
        // The logged-in name is shortened in the same way as friends' names. On the first
        // connect the login is still under way and no name is saved yet, so none is shown.
        if (name != string.Empty)
        {
            m_LoggedInText.Text = m_LoggedInTextShadow.Text = name.IndexOf(' ') < 0 ? name : name.Substring(0, name.IndexOf(' ') + 2) + ".";
            FacebookHelper.GetFacebookIcon(m_LoggedInIcon, SaveData.GetFacebookID());
        }
        
    }
    #endregion


    #region Event Methods
    /// <summary>
    /// Called when the player clicks the button to challenge a 
    /// friend in the friend list.
    /// </summary>
    private void ChallengeFriendsClicked()
    {
        m_ChallengePopup.MoveDown();
        m_ChallengePopup.m_Title.Text = "CHALLENGE PLAYER TO RACE";
        StartCoroutine(SetUpChallengerList());
    }

    /// <summary>
    /// Set up the challenger list.
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator SetUpChallengerList()
    {
        m_ChallengePopup.m_ScrollList.ClearList(true);

        // Waits 0.3 seconds so the list is filled in after the 0.25 second slide-in has finished.
        yield return new WaitForSeconds(0.3f);
        m_ChallengePopup.CreateChallengerList();
    }

    /// <summary>
    /// Called when the player does not find any of their friends 
    /// on the list and has to invite them.
    /// </summary>
    private void InviteFriendsClicked()
    {
        m_ChallengePopup.MoveDown();
        m_ChallengePopup.m_Title.Text = "CHOOSE FRIEND TO INVITE";
        StartCoroutine(SetUpFullFriendsList());
    }

    /// <summary>
    /// Set up full friends list.
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator SetUpFullFriendsList()
    {
        m_ChallengePopup.m_ScrollList.ClearList(true);
  
        yield return new WaitForSeconds(0.3f);
        m_ChallengePopup.CreateFullFriendList();
    }

    /// <summary>
    /// Called when the player presses the back button.
    /// </summary>
    private void BackClicked()
    {
        switch (m_CurrentState)
        {
            // From the lobby, Back closes the menu; from the results, it only returns the state to
            // Lobby.
            case State.Lobby:
                {
                    Deactivate();                    
                    break;
                }
             case State.Results:
                {
                    m_CurrentState = State.Lobby;
                    break;
                }
        }
    }

    private void StoreClicked()
    {
        Deactivate();
        MainMenu.MenuInstance.OnStoreButtonPressed();
    }

    /// <summary>
    /// Removes the button last stored in CurrentFriendButton and then clears it, so it must have
    /// been set by a click first.
    /// </summary>
    public static void RemoveCurrentButton()
    {
        RemoveCurrentButton(null);
    }
    /// <summary>
    /// Removes the current button.
    /// </summary>
    public static void RemoveCurrentButton(FriendButton button)
    {
        if (button == null)
        {
            // With a null argument, CurrentFriendButton is used and then cleared; when a button is
            // passed in, CurrentFriendButton is left unchanged.
            m_Instance.m_ScrollList.RemoveItem(CurrentFriendButton.GetComponent<UIListItemContainer>(), true, true);
            CurrentFriendButton = null;
        }
        else
        {
            m_Instance.m_ScrollList.RemoveItem(button.GetComponent<UIListItemContainer>(), true, true);
        }
        
    }
    #endregion

    #region Update Method
    /// <summary>
    /// Method that is called by Unity per frame.
    /// </summary>
    private void Update()
    {
        // Checked every frame, so logging out of Facebook hides the menu straight away.
        if (!SocialManager.IsFacebookLoggedIn())
        {
            Deactivate();
        }
    }
    #endregion
}
