/*
 * Runs the end-of-run results screen. Start stores the scene instance in a static field, so the
 * static Activate and UpdateVotes can reach it from anywhere. Activate refreshes the vote totals
 * on every call but does the rest only once: it tweens the results panels in after a delay, fills
 * the labels, picks Lobby or Play from challenge state and brings in the equipped character's art.
 * Button handlers log an analytics event, then either load the main-menu scene with MainMenu flags
 * set, open or close the goals panel, or reset everything for a replay. Facebook and Twitter
 * sharing each run a chain of confirm popup, optional login, processing popup, post and result
 * popup, sharing the single popMessage slot and the socializing flag. A successful post pays
 * socialBonus votes at most twice per calendar day per network, counted in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndGameMenu : MonoBehaviour {
    
	/// <summary>
	/// Set in Start and cleared in OnDestroy. Activate and UpdateVotes dereference it, so calling
	/// them before Start runs or after the object is destroyed would fail.
	/// </summary>
	public static EndGameMenu endGameMenu;
	/// <summary>
	/// Shown by GoalsClicked and hidden by GoalsBackButtonPressed. Its GoalsBG component supplies
	/// the label refresh and the back-button toggle.
	/// </summary>
	public GameObject GoalsMenu;

    /// <summary>
    /// These four pieces start hidden or off-screen. Activate fades and moves them in, and
    /// ReplayClicked puts them back to their starting state.
    /// </summary>
    public GameObject ResultsBG;
    public GameObject ResultsMenu;
    public GameObject ResultsLabels;
    public GameObject ResultsSunburst;
    /// <summary>
    /// Activate calls SetLabel on all of these. It null-checks the multiplier label, the text label
    /// and the double-votes button, but not the distance or vote labels.
    /// </summary>
    public ResultsDistanceLabel resultsDistanceLabel;
	public ResultsVoteMultiplierLabel resultsVoteMultiplierLabel;
    public ResultsVoteLabel resultsVoteLabel;
    public ResultsVoteTextLabel resultsVoteTextLabel;
    public GetDoubleVotesButton resultsDoubleVoteButton;

    /// <summary>
    /// Activate enables at most one of these, matched from the equipped character's name, and
    /// remembers it in activeCharacterArt.
    /// </summary>
    public GameObject obamaArt;
    public GameObject gingrichArt;
    public GameObject paulArt;
    public GameObject romneyArt;
    public GameObject santorumArt;
    public GameObject zombieWashArt;
    public GameObject frankenLincolnArt;
	public GameObject	hillaryClintonArt;
	
    public ParticleSystem confetti;
	
	public UIButton facebookButton;
    public UIButton twitterButton;

    /// <summary>
    /// Moved to the GUIClickThrough layer while goals are shown and returned to the GUI layer when
    /// the goals panel closes.
    /// </summary>
    public List<GameObject> ObjectsToDisableWithGoals;
    public SpriteText TotalVotesText;
    public SpriteText TotalVotesShadowText;
    public StoreNotification m_StoreNotification;
    public GameObject m_PlayButton;
    public GameObject m_LobbyButton;

    /// <summary>
    /// The art chosen by the last Activate. ReplayClicked moves it off-screen and disables it.
    /// </summary>
    GameObject activeCharacterArt;

	/// <summary>
	/// Within this file it is only ever set to true, so Activate's setup runs once per value change
	/// while the vote refresh before the check runs on every call.
	/// </summary>
	static public bool HasBeenActivated = false;
	/// <summary>
	/// Paid for each counted post and shown in both the confirm and success popup texts. Each
	/// network allows two counted posts a day, so the most it can pay is 4 × 500 = 2,000 votes
	/// daily.
	/// </summary>
	static private int socialBonus = 500;

    /// <summary>
    /// Holds the one popup currently shown by the social chain. Each step destroys the current
    /// popup before creating the next, and the handlers assume it is non-null when they run.
    /// </summary>
    PopUp popMessage = null;
    /// <summary>
    /// Set in the Yes handlers and cleared by ResultDone, the login-failure handlers and Activate.
    /// While it is true, FacebookClicked and TwitterClicked do nothing.
    /// </summary>
    bool socializing = false;
	
	// ============================================================
	
	void Start()
	{
		endGameMenu = this;
	}
	
	// ============================================================
	void OnDestroy()
	{
		endGameMenu = null;
	}
	
	void BackClicked()
	{
		// Slides the store notification back off-screen through its Hide tween.
		m_StoreNotification.Hide();
	}
	
	// ============================================================
	
	void LobbyClicked()
	{
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0.0f);
        FlurryManager.LogEvent("ButtonPressed_EndGame_Lobby");
		// A static flag is used because it survives the scene change that destroys this object.
		MainMenu.LoadLobby = true;
		Application.LoadLevel("LoadMainMenuScene");
	}
	
	// ============================================================
	
	void StoreClicked()
	{
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0.0f);
        FlurryManager.LogEvent("ButtonPressed_EndGame_Store");
		MainMenu.LoadStore = true;
		Application.LoadLevel("LoadMainMenuScene");
	}
	
	// ============================================================
	
	public void DoubleVotesClicked()
	{
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0.0f);
        FlurryManager.LogEvent("ButtonPressed_EndGame_DoubleVotes");
        Debug.Log("EndGameMenu::DoubleVotesClicked");
		// Both store flags are set first, then MainMenuClicked loads the scene. That call plays
		// another click sound and also logs the MainMenu event.
		MainMenu.LoadStore = true;
		MainMenu.LoadBuyVotes = true;
		MainMenuClicked();
	}
	
	// ============================================================
	
	public void GoalsClicked()
	{
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0.0f);
        FlurryManager.LogEvent("ButtonPressed_EndGame_Goals");
        // The panel is activated before the tween starts so the slide is visible. The y target
        // here is not marked islocal, unlike the move back out in GoalsBackButtonPressed.
        GoalsMenu.SetActiveRecursively(true);
        iTween.MoveTo(
			GoalsMenu.gameObject, 
			iTween.Hash(
				"y", 220.0f,
				"time", 0.3f,
				"easetype", iTween.EaseType.easeInBounce
		));
		
		GoalsMenu.GetComponent<GoalsBG>().UpdateLabels();
		foreach (GameObject go in ObjectsToDisableWithGoals)
		{
			Utilities.SetLayerRecursively(go, Utilities.Layers.GUIClickThrough, false);
		}
    }
	
	// ============================================================
	
	void GoalsBackButtonPressed()
    {
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0.0f);
		
		// When the current mission set is complete, Back loads the next set and refreshes the
		// labels while keeping the panel open. Only an incomplete set closes the panel.
		if (MissionTracker.missionTracker.CurrentMissionSetComplete())
		{
			MissionTracker.missionTracker.GetSetOfMissions();
			GoalsMenu.GetComponent<GoalsBG>().UpdateLabels();
		}
		else
		{
	        // The ignoretimescale option lets the slide play even if Time.timeScale is zero.
	        iTween.MoveTo(
				GoalsMenu.gameObject, 
				iTween.Hash(
					"y", 636.741f,
					"time", 0.3f,
					"islocal", true,
					"easetype", iTween.EaseType.easeInQuad,
					"ignoretimescale", true
			));
			
			// With HasBeenActivated already true, this mostly refreshes the vote totals. The store
			// notification is then shown with no delay.
			Activate(0);
			endGameMenu.m_StoreNotification.Show(0);

			foreach (GameObject go in ObjectsToDisableWithGoals)
			{
				Utilities.SetLayerRecursively(go, Utilities.Layers.GUI, false);
			}
		}
    }
	
	// ============================================================
	
	void DeactivateGoalsMenu()
	{
		GoalsMenu.gameObject.SetActiveRecursively(false);
	}
	
	// ============================================================
	
	void MainMenuClicked()
	{
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0.0f);
        FlurryManager.LogEvent("ButtonPressed_EndGame_MainMenu");
		Application.LoadLevel("LoadMainMenuScene");
	}
	
	// ============================================================
	
	void ReplayClicked()
    {
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0.0f);
        FlurryManager.LogEvent("ButtonPressed_EndGame_Replay");
        // Particles are cleared as well as stopped, so confetti from this run does not remain on
        // screen.
        confetti.Clear();
        confetti.Stop();

        // Reuses the goals-back path to close the goals panel and restore layers. That path also
        // calls Activate(0) and StoreNotification.Show(0) before the reset below.
        GoalsBackButtonPressed();
        // Background, labels, menu and sunburst go back to alpha 0 or their off-screen positions,
        // so the next Activate can fade and slide them in again.
        ResultsBG.GetComponent<SimpleSprite>().SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));
        UIButton background = ResultsBG.GetComponentInChildren<UIButton>();
        background.SetColor(new Color(background.Color.r, background.Color.g, background.Color.b, 0.0f));

        ResultsLabels.transform.localPosition = new Vector3(-1000, 0, 0.0f);
        ResultsMenu.transform.localPosition = new Vector3(727.5400f, 7.25f, -2.0f);

        ResultsSunburst.GetComponent<UIButton>().SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));

        // The object tree is deactivated and then the root is reactivated, so children are hidden
        // while this component and the static instance stay alive.
        LevelRestarter.Instance.RestartLevel();
        gameObject.SetActiveRecursively(false);
        gameObject.active = true;
        if (activeCharacterArt)
        {
            // Parked below the screen. The next Activate tweens the chosen art to a world y of
            // -180.
            activeCharacterArt.transform.position = new Vector3(-260.0f, -800.0f, -3.0f);
            activeCharacterArt.SetActiveRecursively(false);
        }
    }
	
	// ============================================================
	// ============================================================
	
	void FacebookClicked()
	{
		if (socializing)
		{
			return;
		}
		
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0.0f);
		FlurryManager.LogEvent("ButtonPressed_EndGame_Facebook");
		
		// Each popup is parented to the menu and placed at z -50, in front of the results
		// elements.
		popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_ConfirmPopup_MoreText_Prefab);
		popMessage.Initialize("DO YOU WANT TO BRAG ON FACEBOOK?\nPOSTING EARNS " + socialBonus.ToString() + " VOTES (MAX 2x DAILY)");
		popMessage.transform.parent = endGameMenu.transform;
		
		popMessage.transform.position = new Vector3(0,0,-50);
		
		// Yes starts the post and No only closes the popup. The socializing flag stays false until
		// Yes is pressed.
		popMessage.m_YesDelegate = FacebookYes;
		popMessage.m_NoDelegate = FacebookNo;
	}
	
	// ============================================================
	
	public void FacebookYes()
	{
		// The flag is set before any asynchronous login or post starts, so repeated taps are
		// ignored. The button stays hidden until Activate shows it again.
		socializing = true;
		Destroy(popMessage.gameObject);
		popMessage = null;
		facebookButton.Hide(true);
		
		FlurryManager.LogEvent("Facebook Attempt");
		
		SocialManager.InitFacebook("YOUR_FACEBOOK_APP_ID");
		// When already logged in, the post happens at once; otherwise a successful login calls
		// FacebookPostNow.
		if (!SocialManager.IsFacebookLoggedIn())
		{
			SocialManager.FacebookLogin(
				FacebookPostNow,
				FacebookLoginFailed
				);
		}
		else
		{
			FacebookPostNow();
		}
	}
	
	public void FacebookLoginFailed(string failReason)
	{
		// Clears socializing so FacebookClicked responds again. The failure reason is logged as an
		// event parameter.
		SocialManager.FacebookLoginComplete(FacebookPostNow, FacebookLoginFailed);
		socializing = false;
		
		Dictionary <string,string> parameters = new Dictionary<string, string>();
		
		parameters["Reason"] = failReason;
		FlurryManager.LogEventWithParameters("Facebook Login Fail", parameters );
	}
	
	// ============================================================
	
	public void FacebookNo()
	{
		Destroy(popMessage.gameObject);
		popMessage = null;
		FlurryManager.LogEvent("Facebook Cancel");
	}
	
	// ============================================================
	
	void FacebookPostNow()
	{
		// This status popup has no buttons and stays up until a success or failure callback
		// destroys it.
		popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_StatusPopup_NoButtons_Prefab);
		popMessage.Initialize("PROCESSING SUBMISSION...");
		popMessage.transform.parent = endGameMenu.transform;
		popMessage.transform.position = new Vector3(0,0,-50);

		SocialManager.FacebookLoginComplete(FacebookPostNow, FacebookLoginFailed);
		// With the "#,#" format a zero value becomes an empty string, so zero votes would give
		// "collected  votes".
		SocialManager.FacebookPost(
			FacebookSuccess,
			FacebookSuccessAndroid,
			FacebookFailed,
			
			"I just ran " + Tracker.TrackerInstance.GetDistance().ToString("#,#") + " miles and collected " + Tracker.TrackerInstance.CurrentVotes.ToString("#,#") + " votes in Presidents Run.",
			"http://www.game-site.example",
			"Play to Vote!",
			"http://www.game-site.example/pr_90.png",
			"Help your favorite presidential candidate win the Presidential race by playing this addictive mobile game.  Real time polling results gathered on our website so you can always see who's in the lead.  Challenge your friends, upgrade abilities and help accurately predict this year's winner in the Presidential race!"
			);
	}
	
	/// <summary>
	/// The Android success callback carries an argument that is ignored here.
	/// </summary>
	void FacebookSuccessAndroid(object meh)
	{
		FacebookSuccess();
	}
	
	void FacebookSuccess()
	{
		// The processing popup is removed first, before the new result popup is created.
		Destroy(popMessage.gameObject);
		popMessage = null;
		SocialManager.FacebookPostComplete(FacebookSuccess, FacebookSuccessAndroid, FacebookFailed);
		
		// todayFB is today's date and storedDateFB is the stored date. When they
		// differ, the count restarts. Example: stored "03_04_2024" with 2 posts, and today is
		// "03_05_2024", so the count becomes 0 and the bonus is paid.
		string todayFB = System.DateTime.Now.ToString("MM_dd_yyyy");
		// Missing keys default to an empty date and a count of 0, so the first post ever counts.
		string storedDateFB = PlayerPrefs.GetString("LastFB", string.Empty);
		int fbTimes = PlayerPrefs.GetInt("FBTimes", 0);
		if (todayFB != storedDateFB)
		{
			fbTimes = 0;
		}
		// Only the first two successful posts on a date pay out. Example: the stored date is today
		// with FBTimes 1, so 1 < 2 pays and stores 2; the next post that day finds 2 and shows the
		// max message instead.
		if (fbTimes < 2)
		{
			FlurryManager.LogEvent("Facebook Success");
			Debug.Log("fbTimes = " + fbTimes);
			PlayerPrefs.SetString("LastFB", todayFB);
			// The date and the count are written together, so the stored count always belongs to
			// the stored date.
			PlayerPrefs.SetInt("FBTimes", fbTimes + 1);
			// Adds the bonus to the saved total, and UpdateVotes below refreshes the on-screen
			// total.
			SaveData.IncreaseTotalVotes(socialBonus);
	        popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_OkPopup_MoreText_Prefab);
			popMessage.Initialize("FACEBOOK POST WAS SUCCESSFUL.\n" + socialBonus.ToString() + " VOTES EARNED!");
			popMessage.transform.parent = endGameMenu.transform;
			popMessage.transform.position = new Vector3(0,0,-50);
			// Pressing OK goes to ResultDone, which clears socializing.
			popMessage.m_OKDelegate = ResultDone;
			UpdateVotes();
		}
		else
		{
			// The post still succeeded, but no votes are added and the stored count is left
			// unchanged.
			FlurryManager.LogEvent("Facebook Too Many Times");
			Debug.Log("Too many facebooks");
	        popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_OkPopup_MoreText_Prefab);
			popMessage.Initialize("FACEBOOK POST WAS SUCCESSFUL.\nMAX VOTES AWARDED ALREADY!");
			popMessage.transform.parent = endGameMenu.transform;
			popMessage.transform.position = new Vector3(0,0,-50);
			popMessage.m_OKDelegate = ResultDone;
		}
	}
	
	void FacebookFailed(string failReason)
	{
		Destroy(popMessage.gameObject);
		popMessage = null;
		
		Dictionary <string,string> parameters = new Dictionary<string, string>();
		
		parameters["Reason"] = failReason;
		FlurryManager.LogEventWithParameters("Facebook Fail", parameters );
		
		Debug.Log("Facebook Error: "  + failReason);
		SocialManager.FacebookPostComplete(FacebookSuccess, FacebookSuccessAndroid, FacebookFailed);
        popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_OkPopup_MoreText_Prefab);
		popMessage.Initialize("FACEBOOK POST FAILED.\nPLEASE TRY AGAIN LATER.");
		popMessage.transform.parent = endGameMenu.transform;
		popMessage.transform.position = new Vector3(0,0,-50);
		popMessage.m_OKDelegate = ResultDone;
	}
	
	// ============================================================
	// ============================================================
	// ============================================================
	
	public void ResultDone()
	{
		// This is the only handler that clears socializing after a post has been attempted,
		// whether it succeeded or failed.
		socializing = false;
		Destroy(popMessage.gameObject);
		popMessage = null;
	}
	
	// ============================================================
	// ============================================================
	
	void TwitterClicked()
	{
		if (socializing)
		{
			return;
		}

		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0.0f);
		FlurryManager.LogEvent("ButtonPressed_EndGame_Twitter");
		
		popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_ConfirmPopup_MoreText_Prefab);
		popMessage.Initialize("DO YOU WANT TO BRAG ON TWITTER?\nPOSTING EARNS " + socialBonus.ToString() + " VOTES (MAX 2x DAILY)");
		popMessage.transform.parent = endGameMenu.transform;
		
		popMessage.transform.position = new Vector3(0,0,-50);
		
		popMessage.m_YesDelegate = TwitterYes;
		popMessage.m_NoDelegate = TwitterNo;
	}
	
	// ============================================================
	
	public void TwitterYes()
	{
		// Mirrors FacebookYes, with the Twitter button hidden and the Twitter login providing both
		// a plain and an Android success callback.
		socializing = true;
		Destroy(popMessage.gameObject);
		popMessage = null;
		twitterButton.Hide(true);
		
		FlurryManager.LogEvent("Twitter Attempt");
		
		SocialManager.InitTwitter(
			"YOUR_TWITTER_CONSUMER_KEY",
			"YOUR_TWITTER_CONSUMER_SECRET"
		);
		if (!SocialManager.IsTwitterLoggedIn())
		{
			SocialManager.TwitterLogin(
				TweetNow,
				TweetNowAndroid,
				TwitterLoginFailed
				);
		}
		else
		{
			TweetNow();
		}
	}
	
	/// <summary>
	/// Clears socializing so TwitterClicked responds again, then logs the failure reason.
	/// </summary>
	public void TwitterLoginFailed(string failReason)
	{
		SocialManager.TwitterLoginComplete(TweetNow, TweetNowAndroid, TwitterLoginFailed);
		socializing = false;
		
		Dictionary <string,string> parameters = new Dictionary<string, string>();
		
		parameters["Reason"] = failReason;
		FlurryManager.LogEventWithParameters("Twitter Login Fail", parameters );
	}
	
	// ============================================================
	
	public void TwitterNo()
	{
		Destroy(popMessage.gameObject);
		popMessage = null;
		FlurryManager.LogEvent("Twitter Cancel");
	}
	
	// ============================================================
	
	void TweetNowAndroid(object meh)
	{
		TweetNow();
	}
	
	/// <summary>
	/// The tweet puts the game link inside the message text itself.
	/// </summary>
	void TweetNow()
	{
		popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_StatusPopup_NoButtons_Prefab);
		popMessage.Initialize("PROCESSING SUBMISSION...");
		popMessage.transform.parent = endGameMenu.transform;
		popMessage.transform.position = new Vector3(0,0,-50);
		SocialManager.TwitterLoginComplete(TweetNow, TweetNowAndroid, TwitterLoginFailed);
		SocialManager.TwitterPost(
			TweetSuccess,
			TweetSuccessAndroid,
			TweetFailed,
			"I just ran " + Tracker.TrackerInstance.GetDistance().ToString("#,#") + " miles and collected " + Tracker.TrackerInstance.CurrentVotes.ToString("#,#") + " votes in Presidents Run.  http://www.game-site.example"
			);
	}
	
	void TweetSuccessAndroid(object meh)
	{
		TweetSuccess();
	}
	
	void TweetSuccess()
	{
		Destroy(popMessage.gameObject);
		popMessage = null;
		SocialManager.TwitterPostComplete(TweetSuccess, TweetSuccessAndroid, TweetFailed);
		
		string todayTweet = System.DateTime.Now.ToString("MM_dd_yyyy");
		string storedDateTweet = PlayerPrefs.GetString("LastTweet", string.Empty);
		// Twitter uses its own keys, LastTweet and TweetTimes, so its two daily payouts are
		// counted separately from Facebook's.
		int tweetTimes = PlayerPrefs.GetInt("TweetTimes", 0);
		if (todayTweet != storedDateTweet)
		{
			tweetTimes = 0;
		}
		if (tweetTimes < 2)
		{
			FlurryManager.LogEvent("Twitter Success");
			Debug.Log("tweetTimes = " + tweetTimes);
			PlayerPrefs.SetString("LastTweet", todayTweet);
			PlayerPrefs.SetInt("TweetTimes", tweetTimes + 1);
			SaveData.IncreaseTotalVotes(socialBonus);
	        popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_OkPopup_MoreText_Prefab);
			popMessage.Initialize("TWITTER POST WAS SUCCESSFUL.\n" + socialBonus.ToString() + " VOTES EARNED!");
			popMessage.transform.parent = endGameMenu.transform;
			popMessage.transform.position = new Vector3(0,0,-50);
			popMessage.m_OKDelegate = ResultDone;
			UpdateVotes();
		}
		else
		{
			FlurryManager.LogEvent("Twitter Too Many Times");
			Debug.Log("Too many tweets");
	        popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_OkPopup_MoreText_Prefab);
			popMessage.Initialize("TWITTER POST WAS SUCCESSFUL.\nMAX VOTES AWARDED ALREADY!");
			popMessage.transform.parent = endGameMenu.transform;
			popMessage.transform.position = new Vector3(0,0,-50);
			popMessage.m_OKDelegate = ResultDone;
		}
	}
	
	/// <summary>
	/// Shows a retry message and logs the reason. The OK button on that popup clears socializing
	/// through ResultDone.
	/// </summary>
	void TweetFailed(string failReason)
	{
		Destroy(popMessage.gameObject);
		popMessage = null;
		
		Dictionary <string,string> parameters = new Dictionary<string, string>();
		
		parameters["Reason"] = failReason;
		FlurryManager.LogEventWithParameters("Twitter Fail", parameters );

		Debug.Log("Twitter Error: "  + failReason);
		SocialManager.TwitterPostComplete(TweetSuccess, TweetSuccessAndroid, TweetFailed);
        popMessage = (PopUp)Instantiate(MainMenu.MenuInstance.m_OkPopup_MoreText_Prefab);
		popMessage.Initialize("TWITTER POST FAILED.\nPLEASE TRY AGAIN LATER.");
		popMessage.transform.parent = endGameMenu.transform;
		popMessage.transform.position = new Vector3(0,0,-50);
		popMessage.m_OKDelegate = ResultDone;
	}
	
	// ============================================================
	// ============================================================
	// ============================================================
	// ============================================================

    public static void Activate(float totalDelay)
    {
        // Called before the once-only check, so every call, such as from the goals Back button
        // after a social bonus, refreshes the totals.
        UpdateVotes();

        if (HasBeenActivated)
		{
			return;
		}
		
		HasBeenActivated = true;
        // The finished run is reported once, not again when goals' Back or Replay comes back here.
        PresidentPlayer.Instance.StartCoroutine(PresidentPlayer.Instance.SendWebStuff());
        // The menu is placed at z -10 and its whole tree is activated, which also re-enables the
        // buttons that ReplayClicked hid.
        endGameMenu.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
        endGameMenu.gameObject.SetActiveRecursively(true);
		// Both social buttons are shown again and socializing is reset for the new results screen.
		endGameMenu.twitterButton.Hide(false);
		endGameMenu.facebookButton.Hide(false);
		endGameMenu.socializing = false;
		
		// If either a challengee or a challenge response exists, Lobby is shown instead of Play.
		if (FacebookFriends.GetChallengee() != string.Empty ||
			FacebookFriends.GetChallengeResponse() != string.Empty
			)
		{
			endGameMenu.m_LobbyButton.SetActiveRecursively(true);
			endGameMenu.m_PlayButton.SetActiveRecursively(false);
		}
		else
		{
			endGameMenu.m_LobbyButton.SetActiveRecursively(false);
			endGameMenu.m_PlayButton.SetActiveRecursively(true);
		}
		
        // With totalDelay 1.0, the background fades over 1.0–1.25s and the labels slide to x 54
        // over 1.0–1.5s. The menu bounces in over 1.25–2.0s, the sunburst fades over 1.25–1.75s,
        // and the character art drops over 1.25–1.55s.
        iTween.FadeTo(
            endGameMenu.ResultsBG,
            iTween.Hash(
                "alpha", 1.0f,
                "time", 0.25f,
                "delay", totalDelay
                ));
				
        iTween.MoveTo(
            endGameMenu.ResultsLabels,
            iTween.Hash(
                "x", 54.0f,
                "time", 0.5f,
                "islocal", true,
                "delay", totalDelay)
                );
				
        iTween.MoveTo(
            endGameMenu.ResultsMenu,
            iTween.Hash(
                "x", 230.0f,
                "time", 0.75f,
                "islocal", true,
                "easetype", iTween.EaseType.easeInBounce,
                "delay", totalDelay + 0.25f)
                );

        iTween.FadeTo(
            endGameMenu.ResultsSunburst,
            iTween.Hash(
                "alpha", 1.0f,
                "time", 0.5f,
                "delay", totalDelay + 0.25f));

        endGameMenu.resultsDistanceLabel.SetLabel();
		if (endGameMenu.resultsVoteMultiplierLabel)
		{
			endGameMenu.resultsVoteMultiplierLabel.SetLabel();
		}
        endGameMenu.resultsVoteLabel.SetLabel();
		if (endGameMenu.resultsVoteTextLabel)
		{
			endGameMenu.resultsVoteTextLabel.SetLabel();
		}
        if (endGameMenu.resultsDoubleVoteButton)
        {
            endGameMenu.resultsDoubleVoteButton.SetButton();
        }

        // An unrecognized name logs an error and returns early. That skips the art, the second
        // UpdateVotes and re-showing the goals back button.
        string characterName = _Global.GetCharacterName(SaveData.GetEquipItem(SaveData.EquipType.Character));
        switch (characterName)
        {
            case "obama":
                endGameMenu.activeCharacterArt = endGameMenu.obamaArt;
                break;
            case "gingrich":
                endGameMenu.activeCharacterArt = endGameMenu.gingrichArt;
                break;
            case "paul":
                endGameMenu.activeCharacterArt = endGameMenu.paulArt;
                break;
            case "romney":
                endGameMenu.activeCharacterArt = endGameMenu.romneyArt;
                break;
            case "santorum":
                endGameMenu.activeCharacterArt = endGameMenu.santorumArt;
                break;
            case "zombieWash":
                endGameMenu.activeCharacterArt = endGameMenu.zombieWashArt;
                break;
            case "frankenLincoln":
                endGameMenu.activeCharacterArt = endGameMenu.frankenLincolnArt;
                break;
			case "hClinton":
                endGameMenu.activeCharacterArt = endGameMenu.hillaryClintonArt;
                break;
            default:
                Debug.Log("Character Art error!");
                return;
        }

        if (endGameMenu.activeCharacterArt)
        {
            // The art's local z is lowered by 10 before it is activated, then it is tweened in
            // world space to y -180.
            endGameMenu.activeCharacterArt.transform.localPosition = 
                new Vector3(endGameMenu.activeCharacterArt.transform.localPosition.x,
                            endGameMenu.activeCharacterArt.transform.localPosition.y,
                            endGameMenu.activeCharacterArt.transform.localPosition.z-10);
            endGameMenu.activeCharacterArt.SetActiveRecursively(true);

            iTween.MoveTo(
                endGameMenu.activeCharacterArt,
                iTween.Hash(
                    "y", -180.0f,
                    "time", 0.3f,
                    "islocal", false,
                    "easetype", iTween.EaseType.easeInQuad,
                    "delay", totalDelay + 0.25f)
                    );
        }

        UpdateVotes();
		// The goals panel's back button is made visible again at the end of setup.
		endGameMenu.GoalsMenu.GetComponent<GoalsBG>().SetBackButtonHidden(false);
    }

    public static void UpdateVotes()
    {
        // The "#,#" format turns 12345 into "12,345" but turns 0 into "". The check below then
        // replaces " total votes" with "0 total votes", while TotalVotesText itself stays empty.
        string totalVotesText = SaveData.LoadTotalVotes().ToString("#,#");
        endGameMenu.TotalVotesText.Text = totalVotesText;
        endGameMenu.TotalVotesShadowText.Text = totalVotesText + " total votes";
        if (endGameMenu.TotalVotesShadowText.Text == " total votes")
        {
            endGameMenu.TotalVotesShadowText.Text = "0 total votes";
        }
    }
}
