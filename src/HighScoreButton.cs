using UnityEngine;

/// <summary>
/// A high score row needs nothing beyond the base click, which marks it as the current friend
/// button.
/// </summary>
class HighScoreButton : FriendButton 
{
    public SpriteText m_Score;
    
    #region Core Mono Methods
    /// <summary>
    /// Reset this instance to default.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();
        m_Score = null;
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
    /// Called when a friend in the high score list is clicked.
    /// </summary>
    protected override void Clicked()
    {
        // Only records this row as the current friend button; there is no other click action.
        base.Clicked();
    }
    #endregion
}
