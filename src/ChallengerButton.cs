using UnityEngine;

class ChallengerButton : FriendButton
{
    public enum Type
    {
        Challenge,
        Invite
    }

    public Type m_FriendType = Type.Challenge;

    public SpriteText m_ChallengeText;
    public SimpleSprite m_BackgroundSprite;

    #region Core Mono Methods
    /// <summary>
    /// Reset this instance to default.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();
        m_ChallengeText = null;
        m_BackgroundSprite = null;
    }

    #region Unity Mono Callbacks
    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }
    #endregion
    #endregion

    #region Input Registration and Events
    protected override void Clicked()
    {
        base.Clicked();

        // base.Clicked has already stored this button as the menu's current friend button before a
        // level load or invite begins.
        switch (m_FriendType)
        {
            // Register the intent to challenge and load the scene
            case Type.Challenge:
                {
                    // The intent is registered before the scene loads so the game scene can pick
                    // up which friend is being raced.
                    FacebookFriends.RegisterIntentToChallenge(m_FriendFacebookID);
                    MainMenu.MenuInstance.ShowLoadingScreen();
                    Application.LoadLevel("LoadGameScene");
                    break;
                }
            // Invite a friend who does not have the game
            case Type.Invite:
                {
                    FacebookHelper.InviteFriend(m_FriendFacebookID);
                    break;
                }
        }
    }
    #endregion
}
