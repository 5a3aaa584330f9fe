/*
 * Base for friend list buttons: it holds a friend's name, icon, Facebook ID and game flag, and on
 * click records itself as the menu's current button; subclasses extend the click by calling the
 * base first.
 */
using UnityEngine;

public class FriendButton : MonoBehaviour 
{
    public SpriteText m_FriendName;
    public SimpleSprite m_FriendIcon;

    public string m_FriendFacebookID;
    public bool m_HasGame;

    protected UIButton m_ButtonComponent;

	#region Core Mono Methods
	/// <summary>
    /// Reset this instance to default.
    /// </summary>
    protected virtual void Reset()
    {
        m_FriendName = null;
        m_FriendIcon = null;
    }

    #region Unity Mono Callbacks
    /// <summary>
    /// Initialize this instance.
    /// </summary>
    protected virtual void Start()
    {
        m_ButtonComponent = GetComponentInChildren<UIButton>();
    }
    #endregion
    #endregion

    #region Input Registration and Events
    protected virtual void Clicked()
    {
        // The no-argument RemoveCurrentButton removes whichever button was last stored here from
        // the race list, then clears this field.
        FacebookMenu.CurrentFriendButton = this;
    }
    #endregion
}
