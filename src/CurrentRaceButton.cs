using UnityEngine;

class CurrentRaceButton : FriendButton
{
    [HideInInspector]
    public string m_ChallengeID;
    
    /// <summary>
    /// An enum used to control the state of the challenge.
    /// </summary>
    public enum State
    {
        Sent,           // Challenge has been sent and is waiting for response
        Received,       // Challenge has been received and user needs to respond
        Finished        // Challenge is finished and is ready for user to view result
    }
    public State m_ChallengeState;

    public UIButton m_ForfeitButton;
    public SpriteText m_ForfeitText;

    public UIButton m_StatusBanner;
    public UIButton m_RaceButton;

    public SpriteText m_StatusBannerText;
    public SpriteText m_RaceButtonText;

    public UIStateToggleBtn m_RaceButtonBackground;

    public SpriteText m_Score,m_ScoreShadow;

    #region Core Mono Methods
    /// <summary>
    /// Reset this instance to default.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();
        m_ChallengeID = string.Empty;
        m_ForfeitButton = null;
        m_ForfeitText = null;
        m_StatusBanner = null;
        m_RaceButton = null;
        m_StatusBannerText = null;
        m_RaceButtonText = null;
        m_RaceButtonBackground = null;
        m_Score = m_ScoreShadow = null;
    }

    #region Unity Mono Callbacks
    /// <summary>
    /// Initialize this instance.
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }
    #endregion
    #endregion

    #region Input Registration and Events
    /// <summary>
    /// Invoked when you click the race button.
    /// </summary>
    protected override void Clicked()
    {
        base.Clicked();

        switch (m_ChallengeState)
        {
            // Still waiting for the other player
            case State.Sent:
                {
                    break;
                }
            // Respond to the challenge
            case State.Received:
                {
                    // The row is removed before responding, so the received challenge cannot be
                    // answered twice from this list.
                    FacebookMenu.Instance.m_ScrollList.RemoveItem(GetComponent<UIListButton>(),false);
                    FacebookFriends.RespondingToChallenge(m_ChallengeID);

                    MainMenu.MenuInstance.ShowLoadingScreen();
                    Application.LoadLevel("LoadGameScene");
                    break;
                }
            // Display the results
            case State.Finished:
                {
                    FacebookMenu.Instance.m_ResultsPopup.MoveDown();
                    break;
                }
        }
    }

    /// <summary>
    /// Holds the confirmation popup while it is open so that both answers can destroy it.
    /// </summary>
    PopUp p;

    /// <summary>
    /// Invoked when you click the forfeit button.
    /// </summary>
    private void ForfeitClicked()
    {
        switch (m_ChallengeState)
        {
            // Ask for confirmation before forfeiting
            case State.Sent:
            case State.Received:
                {
                    // Spawned at z -2600, which places it in front of the menu.
                    p = Instantiate(MainMenu.MenuInstance.m_ConfirmPopupPrefab,new Vector3(0.0f,0.0f,-2600.0f),Quaternion.identity) as PopUp;
                    p.Initialize("Really forfeit?");
                    p.m_YesDelegate = ForfeitYes;
                    p.m_NoDelegate = ForfeitNo;
                    break;
                }
            // Display the results
            case State.Finished:
                {
                    // Stored so the results popup and RemoveCurrentButton() can reach this row.
                    FacebookMenu.CurrentFriendButton = this;
                    FacebookMenu.Instance.m_ResultsPopup.MoveDown();
                    break;
                }
        }
        
    }

    private void ForfeitYes()
    {
        // Drops the challenge from the responded list as well as from the scroll list, so a
        // rebuild does not show it again.
        FacebookFriends.respondedChallenges.Remove(FacebookFriends.GetReceivedChallengeByID(m_ChallengeID));
        FacebookMenu.RemoveCurrentButton(this);
        
        FacebookHelper.ForfeitChallenge(m_ChallengeID);

        // The popup is destroyed only after the forfeit has been sent.
        Destroy(p.gameObject);
    }


    private void ForfeitNo()
    {
        Destroy(p.gameObject);
    }

    #endregion
}
