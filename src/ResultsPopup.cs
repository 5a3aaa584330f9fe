/*
 * Shows the result of a Facebook challenge race and offers brag, rematch and dismiss actions.
 * MoveDown takes the challenge from FacebookMenu.CurrentFriendButton when that is set (a responded
 * challenge), and otherwise from FacebookFriends.previousChallengeResponse (a received one). It
 * then fills in the scores, decides win, loss or forfeit and slides the panel in; MoveUp slides it
 * out. The brag path chains a confirm popup, an optional login, the post and a result popup
 * through SocialManager callbacks, with popMessage holding whichever popup is current. MoveDown
 * must run before a brag, since it sets the friend name used in the post.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultsPopup : MonoBehaviour
{
    public enum Result
    {
        Win,
        Lose,
        Forfeited
    }
    public Result m_Result;
    public GameObject m_BragButton;
    public SpriteText m_WinVotesText;

    public SpriteText m_YourScoreText;
    public SpriteText m_FriendScoreText;

    public UIButton m_Banner;
    public SpriteText m_BannerText;

    /// <summary>
    /// Set by MoveDown from the opponent's ID; the name is used in the brag text.
    /// </summary>
    private string m_ChallengedFrendName;
    private string m_ChallengedFriendID;

    private void Reset()
    {
        m_BragButton = null;
        m_WinVotesText = null;
    }

    /// <summary>
    /// Dismisses the panel. For a responded challenge it also removes the challenge from the
    /// responded list, removes its button and clears it through FacebookHelper. The ID is read
    /// first because it comes from that button.
    /// </summary>
    private void InputBlockerClicked()
    {
        if (FacebookMenu.CurrentFriendButton != null)
        {
            string challengeID = FacebookMenu.CurrentFriendButton.GetComponent<CurrentRaceButton>().m_ChallengeID;
            FacebookFriends.respondedChallenges.Remove(FacebookFriends.GetRespondedChallengeByID(challengeID));

            FacebookMenu.RemoveCurrentButton();

            FacebookHelper.ClearFinishedChallenge(challengeID);
        }

        MoveUp();
    }

    /// <summary>
    /// Asks for confirmation to brag. The popup's local z is -27 in the Game scene and -125
    /// elsewhere, and its Yes and No go to FacebookYes and FacebookNo.
    /// </summary>
    private void BragClicked()
    {
        if (Bragged)
        {
            return;
        }

        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0f);
        FlurryManager.LogEvent("Challenge Brag Clicked");

        popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_ConfirmPopup_MoreText_Prefab);
        popMessage.Initialize("DO YOU WANT TO BRAG ON FACEBOOK?");
        popMessage.transform.parent = transform;

        Vector3 position;
        if (Application.loadedLevelName == "Game")
        {
            position = new Vector3(0f, 0f, -27.0f);
        }
        else
        {
            position = new Vector3(0, 0, -125f);
        }
        popMessage.transform.localPosition = position;

        popMessage.m_YesDelegate = FacebookYes;
        popMessage.m_NoDelegate = FacebookNo;
    }
    
    /// <summary>
    /// Starts a rematch against the same opponent. A responded challenge is first cleared as in
    /// InputBlockerClicked, then AgainstFBID is registered and the loading screen is shown. For a
    /// received challenge the challenger is registered and the game scene loads without the loading
    /// screen.
    /// </summary>
    private void ChallengeAgainClicked()
    {
        if (FacebookMenu.CurrentFriendButton != null)
        {
            FacebookFriends.FBChallenge challenge = FacebookFriends.GetRespondedChallengeByID(FacebookMenu.CurrentFriendButton.GetComponent<CurrentRaceButton>().m_ChallengeID);

            FacebookFriends.respondedChallenges.Remove(FacebookFriends.GetRespondedChallengeByID(challenge.ChallengeID));
            FacebookMenu.RemoveCurrentButton();

            FacebookHelper.ClearFinishedChallenge(challenge.ChallengeID);

            FacebookFriends.RegisterIntentToChallenge(challenge.AgainstFBID);
            MainMenu.MenuInstance.ShowLoadingScreen();
            Application.LoadLevel("LoadGameScene");
        }
        else
        {
            FacebookFriends.FBChallenge challenge = FacebookFriends.GetReceivedChallengeByID(FacebookFriends.previousChallengeResponse);
            FacebookFriends.RegisterIntentToChallenge(challenge.ChallengerFBID);
            Application.LoadLevel("LoadGameScene");
        }
    }

    /// <summary>
    /// Set on the first Yes and never cleared in this class, so later brag clicks return at once,
    /// whether or not the post succeeded.
    /// </summary>
    private bool Bragged;
    

    /// <summary>
    /// The popup currently shown. Each step destroys it before creating the next, so every handler
    /// that destroys it expects it to be set.
    /// </summary>
    private PopUp popMessage;
    /// <summary>
    /// Logs in only when there is no session. A login success and an existing session both lead to
    /// FacebookPostNow.
    /// </summary>
    public void FacebookYes()
    {
        Bragged = true;

        Destroy(popMessage.gameObject);
        popMessage = null;

        SocialManager.InitFacebook("YOUR_FACEBOOK_APP_ID");
        if (!SocialManager.IsFacebookLoggedIn())
        {
            SocialManager.FacebookLogin(FacebookPostNow, FacebookLoginFailed);
        }
        else
        {
            FacebookPostNow();
        }
    }
    /// <summary>
    /// Passes the same callback pair to FacebookLoginComplete, as FacebookPostNow does, so both
    /// login outcomes hand it back. It then logs the reason. No popup is open here, since
    /// FacebookYes destroyed the confirm popup.
    /// </summary>
    public void FacebookLoginFailed(string failReason)
    {
        SocialManager.FacebookLoginComplete(FacebookPostNow, FacebookLoginFailed);

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["Reason"] = failReason;
        FlurryManager.LogEventWithParameters("Challenge Brag Login Fail", parameters);
    }
    public void FacebookNo()
    {
        Destroy(popMessage.gameObject);
        popMessage = null;

        FlurryManager.LogEvent("Challenge Brag Cancel");
    }
    /// <summary>
    /// Shows a processing popup with no buttons, then posts a message naming the beaten friend. The
    /// popup stays until FacebookSuccess or FacebookFailed destroys it.
    /// </summary>
    private void FacebookPostNow()
    {
        popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_StatusPopup_NoButtons_Prefab);
        popMessage.Initialize("PROCESSING SUBMISSION...");
        popMessage.transform.parent = transform;

        Vector3 position;
        if (Application.loadedLevelName == "Game")
        {
            position = new Vector3(0f, 0f, -27.0f);
        }
        else
        {
            position = new Vector3(0, 0, -125f);
        }
        popMessage.transform.localPosition = position;

        SocialManager.FacebookLoginComplete(FacebookPostNow, FacebookLoginFailed);
        SocialManager.FacebookPost(FacebookSuccess, FacebookSuccessAndroid, FacebookFailed
            , "I just beat " + m_ChallengedFrendName + " in Presidents Run.  Who wants to challenge me?"
            , "http://www.game.example"
            , "Play to Vote!"
            , "http://www.game.example/pr_90.png"
            , "Help your favorite presidential candidate win the Presidential race by playing this addictive mobile game.  Real time polling results gathered on our website so you can always see who's in the lead.  Challenge your friends, upgrade abilities and help accurately predict this year's winner in the Presidential race!");
    }
    /// <summary>
    /// Android form of the success callback; its argument is ignored.
    /// </summary>
    private void FacebookSuccessAndroid(object meh)
    {
        FacebookSuccess();
    }
    /// <summary>
    /// Replaces the processing popup with an OK popup (z -27 in Game, -250 elsewhere) whose OK runs
    /// ResultDone.
    /// </summary>
    private void FacebookSuccess()
    {
        Destroy(popMessage.gameObject);
        popMessage = null;

        SocialManager.FacebookPostComplete(FacebookSuccess, FacebookSuccessAndroid, FacebookFailed);
        FlurryManager.LogEvent("Challenge Brag Success");

        popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_OkPopup_MoreText_Prefab);
        popMessage.Initialize("FACEBOOK BRAG WAS SUCCESSFUL.\n");
        popMessage.transform.parent = transform;

        Vector3 position;
        if (Application.loadedLevelName == "Game")
        {
            position = new Vector3(0f, 0f, -27.0f);
        }
        else
        {
            position = new Vector3(0, 0, -250f);
        }
        popMessage.transform.localPosition = position;

        popMessage.m_OKDelegate = ResultDone;
    }
    /// <summary>
    /// Replaces the processing popup with an error popup parented to EndGameMenu.endGameMenu at z
    /// -500 rather than to this panel, and logs the reason.
    /// </summary>
    private void FacebookFailed(string failReason)
    {
        Destroy(popMessage.gameObject);
        popMessage = null;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["Reason"] = failReason;
        FlurryManager.LogEventWithParameters("Challenge Brag Fail", parameters);

        Debug.Log("Facebook Error: " + failReason);

        SocialManager.FacebookPostComplete(FacebookSuccess, FacebookSuccessAndroid, FacebookFailed);

        popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_OkPopup_MoreText_Prefab);
        popMessage.Initialize("FACEBOOK POST FAILED.\nPLEASE TRY AGAIN LATER.");
        popMessage.transform.parent = EndGameMenu.endGameMenu.transform;

        popMessage.transform.localPosition = new Vector3(0f, 0f, -500f);

        popMessage.m_OKDelegate = ResultDone;
    }
    
    public void ResultDone()
    {
        Destroy(popMessage.gameObject);
        popMessage = null;
    }
    
    /// <summary>
    /// Slides the panel to local y 1500 over 0.25 seconds, keeping x and z.
    /// </summary>
    public void MoveUp()
    {
        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "position",
                new Vector3(transform.localPosition.x,
                    1500,
                    transform.localPosition.z),
                "time", 0.25f,
                "islocal", true,
                "easetype", iTween.EaseType.linear));
    }
    public void MoveDown()
    {
        MoveDown(0f);
    }
    /// <summary>
    /// Fills in and shows the panel after delay seconds. For a responded challenge the player's
    /// score is ChallengerDistance and the opponent's is AgainstDistance. For a received one the
    /// player's score is the current Tracker distance and the opponent's is ChallengerDistance. A
    /// negative opponent distance means a forfeit and shows "---". Only a strictly higher score
    /// wins, so 1200 against 1200 is a loss. On a win the vote total is added to the saved total
    /// and shown.
    /// </summary>
    public void MoveDown(float delay)
    {
        int myScore;
        int hisScore;
        int votes;

        if (FacebookMenu.CurrentFriendButton != null)
        {
            FacebookFriends.FBChallenge challenge = FacebookFriends.GetRespondedChallengeByID(FacebookMenu.CurrentFriendButton.GetComponent<CurrentRaceButton>().m_ChallengeID);

            myScore = challenge.ChallengerDistance;
            votes = challenge.AgainstVotes;

            // The "#,#" format renders a score of 0 as an empty string.
            m_YourScoreText.Text = myScore.ToString("#,#");

            hisScore = challenge.AgainstDistance;
            if (hisScore < 0)
            {
                m_FriendScoreText.Text = "---";
            }
            else
            {
                m_FriendScoreText.Text = hisScore.ToString("#,#");
            }

            m_ChallengedFriendID = challenge.AgainstFBID;
        }
        else
        {
            FacebookFriends.FBChallenge challenge = FacebookFriends.GetReceivedChallengeByID(FacebookFriends.previousChallengeResponse);

            myScore = Tracker.TrackerInstance.GetDistance();
            votes = challenge.ChallengerVotes;

            m_YourScoreText.Text = myScore.ToString("#,#");

            hisScore = challenge.ChallengerDistance;
            if (hisScore < 0)
            {
                m_FriendScoreText.Text = "---";
            }
            else
            {
                m_FriendScoreText.Text = hisScore.ToString("#,#");
            }

            m_ChallengedFriendID = challenge.ChallengerFBID;
        }
        m_ChallengedFrendName = FacebookFriends.GetNameByID(m_ChallengedFriendID);
        Debug.Log(m_ChallengedFrendName);

        if (hisScore < 0)
        {
            m_Result = Result.Forfeited;
        }
        else if (myScore > hisScore)
        {
            m_Result = Result.Win;
        }
        else
        {
            m_Result = Result.Lose;
        }

        switch (m_Result)
        {
            case Result.Win:
                m_BannerText.Text = "YOU WON".ToUpper();
                m_Banner.Color = new Color(65f / 255f, 145f / 255f, 69f / 255f);
                m_BragButton.SetActiveRecursively(true);
                m_WinVotesText.Text = "YOU WIN " + votes.ToString("#,#");
                SaveData.IncreaseTotalVotes(votes);
                m_WinVotesText.gameObject.SetActiveRecursively(true);
                break;
            case Result.Lose:
                m_BannerText.Text = "YOU LOST".ToUpper();
                m_Banner.Color = new Color(169f / 255f, 58f / 255f, 55f / 255f);
                m_BragButton.SetActiveRecursively(false);
                m_WinVotesText.gameObject.SetActiveRecursively(false);
                break;
            case Result.Forfeited:
                m_BannerText.Text = "FORFEITED".ToUpper();
                m_Banner.Color = new Color(1f, 169f / 255f, 0f / 255f);
                m_BragButton.SetActiveRecursively(false);
                m_WinVotesText.gameObject.SetActiveRecursively(false);
                break;
        }

        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "position",
                new Vector3(transform.localPosition.x,
                    0,
                    transform.localPosition.z),
                "time", 0.25f,
                "islocal", true,
                "delay", delay,
                "easetype", iTween.EaseType.linear));
    }
}
