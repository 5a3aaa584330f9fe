/*
 * Drives the Facebook side of the game as a chain of asynchronous steps on one persistent
 * singleton: login, user info, a server log of the user, the friend list, friend scores, then
 * received, sent and responded challenges. Each step sets m_CurrentStatus to its GETTING state and
 * starts a SocialManager call or a WWW coroutine. Its callback then sets the matching RECEIVED
 * state and calls GoToNextState, which picks the next step. Every step first checks for STOP, so
 * UninitFacebook halts the chain at the next callback. After the last step the helper rests in
 * IDLE, and a refresh restarts the chain at friend scores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookHelper : MonoBehaviour
{
	/// <summary>
	/// States in the order the chain passes them; STOP is set only by UninitFacebook and is checked
	/// by every step before it changes state.
	/// </summary>
	public enum FACEBOOK_STATE
	{
		NONE,
		CONNECTING,
		CONNECTED,
		USER_LOGGED,
		GETTING_FRIENDS,
		FRIENDS_RECEIVED,
		GETTING_FRIEND_SCORES,
		FRIEND_SCORES_RECEIVED,
		GETTING_NEW_CHALLENGES,
		NEW_CHALLENGES_RECEIVED,
		GETTING_WAITING_CHALLENGES,
		WAITING_CHALLENGES_RECEIVED,
		GETTING_FINISHED_CHALLENGES,
		FINISHED_CHALLENGES_RECEIVED,
		IDLE,
		STOP
	}

	private FACEBOOK_STATE m_CurrentStatus;
	/// <summary>
	/// Static, so the SDK setup and login run once per process until UninitFacebook clears it.
	/// </summary>
	private static bool facebookInitialized = false;
	
	/// <summary>
	/// Base request addresses; each ends in "?" so the query pairs are appended directly.
	/// </summary>
	public string logFBURL = "https://game.sample-host.example/pr/fb_connect.php?";
	public string friendScoresURL = "http://game.sample-host.example/pr/friend_scores.php?";
	public string sentChallengesURL = "http://game.sample-host.example/pr/challenges_sent.php?";
	public string receivedChallengesURL = "http://game.sample-host.example/pr/challenges_received.php?";
	public string respondedChallengesURL = "http://game.sample-host.example/pr/challenges_responded.php?";
	public string clearFinishedChallengeURL = "http://game.sample-host.example/pr/clear_finished_challenge.php?";
	public string forfeitChallengeURL = "http://game.sample-host.example/pr/forfeit_challenge.php?";
	
	public string testerFacebookID;
	public string testerName;

	public string[] EDITORFacebookIDs;
	public string[] EDITORFacebookNames;

	private FacebookMenu fbm;

	/// <summary>
	/// Each is set true at the end of its challenge coroutine and cleared by ForceDataRefresh and
	/// UninitFacebook; SetupLists waits until all three are true.
	/// </summary>
	private bool m_SentDone = false;
	private bool m_ReceivedDone = false;
	private bool m_FinishedDone = false;

	/// <summary>
	/// Stamped when the chain reaches IDLE; RefreshLists reads it only to log the elapsed minutes.
	/// </summary>
	private static System.DateTime lastTimeDataUpdated;

	/// <summary>
	/// The static steps all reach the instance through this field, so Awake must have run before
	/// any of them; only InitFacebook checks it for null.
	/// </summary>
	public static FacebookHelper m_FacebookHelperInstance = null;
	public static FacebookHelper Instance
	{
		get { return m_FacebookHelperInstance; }
	}
	
	private void Awake ()
	{
		m_FacebookHelperInstance = this;
		// Keeps the helper and its running coroutines alive across scene loads.
		DontDestroyOnLoad (this);
		m_CurrentStatus = FACEBOOK_STATE.NONE;

		if (SaveData.GetFacebookEnabled()) {
			InitFacebook();
		}
	}

	/// <summary>
	/// Maps the state just reached to the next request. USER_LOGGED fetches friends,
	/// FRIENDS_RECEIVED or IDLE fetches scores, and scores lead to received challenges, then sent,
	/// then responded; the last marks IDLE and stamps the time. Any other state does nothing, so a
	/// call while a request is running is ignored.
	/// </summary>
	private static void GoToNextState() 
	{
		switch (m_FacebookHelperInstance.m_CurrentStatus) {
		case FacebookHelper.FACEBOOK_STATE.USER_LOGGED:
			GetFacebookFriends();
			break;
		case FacebookHelper.FACEBOOK_STATE.FRIENDS_RECEIVED:
        // Starting from IDLE skips the friend fetch and reuses the friend list already held.
        case FacebookHelper.FACEBOOK_STATE.IDLE:
            UpdateFriendScores();
			break;
		case FacebookHelper.FACEBOOK_STATE.FRIEND_SCORES_RECEIVED:
			UpdateReceivedChallenges();
			break;
		case FacebookHelper.FACEBOOK_STATE.NEW_CHALLENGES_RECEIVED:
			UpdateSentChallenges();
			break;
		case FacebookHelper.FACEBOOK_STATE.WAITING_CHALLENGES_RECEIVED:
			UpdateRespondedChallenges();
			break;
		case FacebookHelper.FACEBOOK_STATE.FINISHED_CHALLENGES_RECEIVED:
			m_FacebookHelperInstance.m_CurrentStatus = FacebookHelper.FACEBOOK_STATE.IDLE;
			lastTimeDataUpdated = System.DateTime.Now;
			break;
		}
		
	}
	
	/// <summary>
	/// Sets STOP so pending callbacks return without moving on, and clears the done flags and the
	/// friend list. A later InitFacebook logs in again because facebookInitialized is cleared here.
	/// </summary>
	public static void UninitFacebook() {
		m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.STOP;
		facebookInitialized = false;
		m_FacebookHelperInstance.m_FinishedDone = false;
		m_FacebookHelperInstance.m_SentDone = false;
		m_FacebookHelperInstance.m_ReceivedDone = false;
		FacebookFriends.ClearFriendList();
	}
	
	public static void InitFacebook ()
	{
		if (m_FacebookHelperInstance == null)
		{
			Debug.LogWarning("FacebookHelper Not Initialized");
			return;
		}
		
		// Set before the initialized check, so a repeat call changes the state without starting a
		// new login.
		m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.CONNECTING;
		
		if (!facebookInitialized) {
			facebookInitialized = true;
			FlurryManager.LogEvent("Facebook Connect Initialized");
			
			Debug.Log("SocialManager.InitFacebook");
			SocialManager.InitFacebook ("YOUR_FACEBOOK_APP_ID");
			
			SocialManager.FacebookLogin (FacebookLoginSuccess, FacebookLoginFailed);
		}
		else
		{
			Debug.LogWarning("Facebook already initialized");
		}
	}
	
	/// <summary>
	/// Leaves the state at CONNECTING, so no further step runs; facebookInitialized stays true, so
	/// a new login needs UninitFacebook first.
	/// </summary>
	public static void  FacebookLoginFailed (string failReason)
	{
		Debug.LogError("FacebookLoginFailed: " + failReason);
		
		// Every SocialManager callback here hands its own handler set to the matching Complete
		// call, on both the success and failure paths.
		SocialManager.FacebookLoginComplete (FacebookLoginSuccess, FacebookLoginFailed);
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["Reason"] = failReason;
		
		FlurryManager.LogEventWithParameters("Facebook Connect Login Fail", parameters);
	}
	
	public static void  FacebookLoginSuccess ()
	{
		FlurryManager.LogEvent("Facebook Connect Success");

		SocialManager.FacebookLoginComplete (FacebookLoginSuccess, FacebookLoginFailed);
		
		// A login answer arriving after UninitFacebook is dropped.
		if (m_FacebookHelperInstance.m_CurrentStatus == FACEBOOK_STATE.STOP)
		{
			return;
		}
		
		m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.CONNECTED;
		
		SocialManager.FacebookGetUserInfo (FacebookUserInfo, FacebookUserInfoFailed);
	}
	
	/// <summary>
	/// Reads the user info as a Hashtable; any missing key leaves its field empty. The id and name
	/// are saved locally before the server log starts, and the chain continues from the end of
	/// LogFBUserToDatabase.
	/// </summary>
	public static void  FacebookUserInfo (object result)
	{
		SocialManager.FacebookGetUserInfoComplete (FacebookUserInfo, FacebookUserInfoFailed);
		
		string fbid = string.Empty;
		if (((Hashtable)result).ContainsKey("id")) {
			fbid = ((Hashtable)result)["id"].ToString();
		}
		string name = string.Empty;
		if (((Hashtable)result).ContainsKey("name")) {
			name = ((Hashtable)result)["name"].ToString();
		}
		string email = string.Empty;
		if (((Hashtable)result).ContainsKey("email")) {
			email = ((Hashtable)result)["email"].ToString();
		}
		string locale = string.Empty;
		if (((Hashtable)result).ContainsKey("locale")) {
			locale = ((Hashtable)result)["locale"].ToString();
		}
		
		SaveData.SetFacebookInfo(fbid, name);
		
		m_FacebookHelperInstance.StartCoroutine(m_FacebookHelperInstance.LogFBUserToDatabase(fbid, name, email, locale));
	}
	
	public static void  FacebookUserInfoFailed (string failReason)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["Reason"] = failReason;
		
		FlurryManager.LogEventWithParameters("Facebook User Info Fail", parameters);
		
		Debug.LogError("Facebook Error: " + failReason);

		SocialManager.FacebookGetUserInfoComplete (FacebookUserInfo, FacebookUserInfoFailed);
	}
	
	/// <summary>
	/// Sends the user to the server; only the name and email are URL-escaped. Whether the request
	/// fails or not, the chain moves to USER_LOGGED and the friend fetch.
	/// </summary>
	IEnumerator LogFBUserToDatabase (string fbid, string name, string email, string country)
	{
		string post_url = logFBURL + "fb=" + fbid + "&name=" + WWW.EscapeURL(name) + "&email=" + WWW.EscapeURL(email) + "&country=" + country;
		
		WWW db_post = new WWW (post_url);
		yield return db_post;
		
		if (db_post.error != null)
		{
			Debug.Log("There was an error logging this facebook login: " + db_post.error);
		}
		else
		{
			Debug.Log("FB user logged");
		}
		
		if (m_FacebookHelperInstance.m_CurrentStatus != FACEBOOK_STATE.STOP) {
			m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.USER_LOGGED;
			GoToNextState();
		}
	}
	
	public static void  GetFacebookFriends ()
	{
		Debug.Log("GetFacebookFriends called");
		if (m_FacebookHelperInstance.m_CurrentStatus == FACEBOOK_STATE.STOP)
		{
			return;
		}
		
		m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.GETTING_FRIENDS;
		
		SocialManager.FacebookGetFriends(FacebookFriendsSuccessiOS, FacebookFriendsSuccessAndroid, FacebookFriendsFailed);
	}
	
	/// <summary>
	/// Rebuilds the friend list from an array of Hashtables, taking each entry's "id" and "name"
	/// keys; entries of any other type add nothing.
	/// </summary>
	static void ProcessFriendsArray(ArrayList friends) {
		// Cleared first, so each call replaces the list rather than adding to it.
		FacebookFriends.ClearFriendList();
		
		string id = string.Empty;
		string name = string.Empty;
		
		foreach (object friend in friends) {
			if (friend is Hashtable) 
	        {
	            foreach (DictionaryEntry item in (Hashtable)friend)
	            {
	                if (item.Key.ToString() == "id")
	                {
 	                   	id = item.Value.ToString();
	                }
	                if (item.Key.ToString() == "name")
	                {
 	                   	name = item.Value.ToString();
	                }
	            }
				FacebookFriends.AddFriendEntry(id, name);
			}
			else if (friend is ArrayList)
			{
				Debug.Log("invalid friend data?");
			}
    	}		
	}
	
	/// <summary>
	/// iOS delivers the friends as an array directly; the state moves on only after the list is
	/// built.
	/// </summary>
	static public void FacebookFriendsSuccessiOS(ArrayList friends)
	{
		Debug.Log("FacebookFriendsSuccessiOS called");
		SocialManager.FacebookGetFriendsComplete(FacebookFriendsSuccessiOS, FacebookFriendsSuccessAndroid, FacebookFriendsFailed);
		
		FacebookFriends.Initialize();
        		
		ProcessFriendsArray(friends);
		
		if (m_FacebookHelperInstance.m_CurrentStatus == FACEBOOK_STATE.STOP)
		{
			return;
		}
		m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.FRIENDS_RECEIVED;
		GoToNextState();
	}
	
	/// <summary>
	/// Android delivers a Hashtable whose ArrayList values hold the friend entries; values of other
	/// types are ignored.
	/// </summary>
	static public void FacebookFriendsSuccessAndroid(object result)
	{
		Debug.Log("FacebookFriendsSuccessAndroid called");
		SocialManager.FacebookGetFriendsComplete(FacebookFriendsSuccessiOS, FacebookFriendsSuccessAndroid, FacebookFriendsFailed);
		
		FacebookFriends.Initialize();
		
		// A null or non-Hashtable result returns without setting a state or calling GoToNextState.
		if (result == null || result.GetType() != typeof(Hashtable)) {
			return;
		}

		foreach(DictionaryEntry item in (Hashtable)result) 
		{
			if (item.Value is Hashtable) 
	        {
	        }
	        else if (item.Value is ArrayList)
	        {
				// Each call clears the list, so when several values are arrays only the last one's
				// friends remain.
				ProcessFriendsArray((ArrayList) item.Value);
	        }
	        else 
			{
			}
		}
		if (m_FacebookHelperInstance.m_CurrentStatus == FACEBOOK_STATE.STOP)
		{
			return;
		}
		m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.FRIENDS_RECEIVED;
		GoToNextState();
	}
	
	static public void FacebookFriendsFailed(string failReason)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["Reason"] = failReason;
		
		FlurryManager.LogEventWithParameters("Facebook Friends Fail", parameters);

		Debug.LogError("Facebook Error: " + failReason);
		SocialManager.FacebookGetFriendsComplete(FacebookFriendsSuccessiOS, FacebookFriendsSuccessAndroid, FacebookFriendsFailed);

		// With no friend list the scores and challenges are still read, so the lists get made.
		FacebookFriends.Initialize();
		if (m_FacebookHelperInstance.m_CurrentStatus == FACEBOOK_STATE.STOP)
		{
			return;
		}
		m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.FRIENDS_RECEIVED;
		GoToNextState();
	}		

	/// <summary>
	/// Also the entry point from IDLE, so scores are refreshed for the friends already held.
	/// </summary>
	public static void UpdateFriendScores() {
		Debug.Log("UpdateFriendScores called");
		if (m_FacebookHelperInstance.m_CurrentStatus == FACEBOOK_STATE.STOP)
		{
			return;
		}
		
		m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.GETTING_FRIEND_SCORES;

		m_FacebookHelperInstance.StartCoroutine(m_FacebookHelperInstance.GetThoseFriendScores());
	}
	
	/// <summary>
	/// Sends all friend IDs plus the player's own ID as one comma list. For example, friends "a"
	/// and "b" with own ID "me" give f=a,b,me; with no friends it is just the own ID.
	/// </summary>
	IEnumerator GetThoseFriendScores () {
		string friendList = string.Empty;
		
		for (int i = 0; i < FacebookFriends.GetFriendCount(); i++) {
			friendList += FacebookFriends.GetFriendID(i);
        	friendList += ",";
		}
		friendList += SaveData.GetFacebookID();
		
		string post_url = friendScoresURL + "f=" + friendList;
		Debug.Log(post_url);
		
		WWW db_post = new WWW (post_url);
		yield return db_post;
		
		if (db_post.error != null)
		{
			Debug.LogError("There was an error getting friend scores: " + db_post.error);
		}
		else
		{
			Debug.Log("GetThoseFriendScores returned");
			string rawResults = db_post.text.Trim();
			
			// The reply holds one friend per line as ID, tab, score; lines with any other field
			// count are skipped. Trim removes a trailing newline, so no empty last line is read.
			string[] friends = rawResults.Split('\n');
        	
 			for (int i = 0; i < friends.Length; i++) {
				string[] friend_data = friends[i].Split('\t');
        		
 				if (friend_data.Length == 2) {
					Debug.Log("FRIEND DATA: " + friend_data[0] + "," + friend_data[1]);
					FacebookFriends.SetFriendScoreByID(friend_data[0], System.Convert.ToInt32(friend_data[1]));
					// The player's own row, requested last, also sets the personal high score.
					if (friend_data[0] == SaveData.GetFacebookID()) {
						Debug.Log("Got my high score!");
						FacebookFriends.SetMyHighScore(System.Convert.ToInt32(friend_data[1]));
					}
					
        		}
 				
        	}
		}
		
		// A failed request keeps the scores already read; the challenges are still read.
		if (m_FacebookHelperInstance.m_CurrentStatus != FACEBOOK_STATE.STOP)
		{
			m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.FRIEND_SCORES_RECEIVED;
			GoToNextState();
		}
	}

	/// <summary>
	/// Runs after received challenges and uses the WAITING state names.
	/// </summary>
	public static void UpdateSentChallenges() {
		if (m_FacebookHelperInstance.m_CurrentStatus == FACEBOOK_STATE.STOP)
		{
			return;
		}
		
		m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.GETTING_WAITING_CHALLENGES;

		m_FacebookHelperInstance.StartCoroutine(m_FacebookHelperInstance.GetSentChallenges());

	}
	
	/// <summary>
	/// Fetches challenges the player has sent, as lines of five tab-separated fields whose last two
	/// are parsed as integers.
	/// </summary>
	IEnumerator GetSentChallenges () {

		string post_url = sentChallengesURL + "f=" + SaveData.GetFacebookID();
		Debug.Log(post_url);
		
		WWW db_post = new WWW (post_url);
		yield return db_post;
		
		// Cleared only after the request returns, so the old list stays readable while it is
		// pending.
		FacebookFriends.sentChallenges.Clear();
		
		if (db_post.error != null)
		{
			Debug.LogError("There was an error getting sent challenges: " + db_post.error);
		}
		else
		{
			Debug.Log("GetSentChallenges returned");
			string rawResults = db_post.text.Trim();
			
			string[] challenges = rawResults.Split('\n');
        	
 			for (int i = 0; i < challenges.Length; i++)
			{
				string[] challenge_data = challenges[i].Split('\t');
        		
 				if (challenge_data.Length == 5)
				{
					FacebookFriends.AddSentChallenge(challenge_data[0], challenge_data[1], challenge_data[2], System.Convert.ToInt32(challenge_data[3]), System.Convert.ToInt32(challenge_data[4]));
        		}
        	}
        }
		
		// A failed request leaves this list empty, and the next one is still read.
		if (m_FacebookHelperInstance.m_CurrentStatus != FACEBOOK_STATE.STOP)
		{
			m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.WAITING_CHALLENGES_RECEIVED;
			GoToNextState();
		}
		// Set after GoToNextState, which has only started the next coroutine, so SetupLists sees
		// this list ready at once.
		m_SentDone = true;
	}

	/// <summary>
	/// Second challenge step, run right after friend scores, and uses the NEW state names.
	/// </summary>
	public static void UpdateReceivedChallenges() {
		if (m_FacebookHelperInstance.m_CurrentStatus == FACEBOOK_STATE.STOP)
		{
			return;
		}
		
		m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.GETTING_NEW_CHALLENGES;

		m_FacebookHelperInstance.StartCoroutine(m_FacebookHelperInstance.GetReceivedChallenges());
	}
	
	/// <summary>
	/// Fetches challenges sent to the player in the same five-field line format as sent challenges.
	/// </summary>
	IEnumerator GetReceivedChallenges () {

		string post_url = receivedChallengesURL + "f=" + SaveData.GetFacebookID();
		Debug.Log(post_url);
		
		WWW db_post = new WWW (post_url);
		yield return db_post;
		
		FacebookFriends.receivedChallenges.Clear();
		
		if (db_post.error != null)
		{
			Debug.LogError("There was an error getting received challenges: " + db_post.error);
		}
		else
		{
			Debug.Log("GetReceivedChallenges returned");
			string rawResults = db_post.text.Trim();
			
			string[] challenges = rawResults.Split('\n');
        	
 			for (int i = 0; i < challenges.Length; i++)
			{
				string[] challenge_data = challenges[i].Split('\t');
        		
 				if (challenge_data.Length == 5)
				{
					Debug.Log ("RECEIVED CHALLENGE id=" + challenge_data[0]);
					FacebookFriends.AddReceivedChallenge(challenge_data[0], challenge_data[1], challenge_data[2], System.Convert.ToInt32(challenge_data[3]), System.Convert.ToInt32(challenge_data[4]));
        		}
        	}
        }
		
		// A failed request leaves this list empty, and the next one is still read.
		if (m_FacebookHelperInstance.m_CurrentStatus != FACEBOOK_STATE.STOP)
		{
			m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.NEW_CHALLENGES_RECEIVED;
			GoToNextState();
		}
		m_ReceivedDone = true;
	}

	/// <summary>
	/// Last step of the chain; its result moves the helper to IDLE.
	/// </summary>
	public static void UpdateRespondedChallenges() {
		if (m_FacebookHelperInstance.m_CurrentStatus == FACEBOOK_STATE.STOP)
		{
			return;
		}
		
		m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.GETTING_FINISHED_CHALLENGES;

		m_FacebookHelperInstance.StartCoroutine(m_FacebookHelperInstance.GetRespondedChallenges());
	}
	
	/// <summary>
	/// Fetches finished challenges as seven tab-separated fields, of which fields 3 to 6 are
	/// integers.
	/// </summary>
	IEnumerator GetRespondedChallenges () {

		string post_url = respondedChallengesURL + "f=" + SaveData.GetFacebookID();
		Debug.Log(post_url);
		
		WWW db_post = new WWW (post_url);
		yield return db_post;
		
		FacebookFriends.respondedChallenges.Clear();
		
		if (db_post.error != null)
		{
			Debug.LogError("There was an error getting received challenges: " + db_post.error);
		}
		else
		{
			Debug.Log("GetRespondedChallenges returned");
			string rawResults = db_post.text.Trim();
			
			string[] challenges = rawResults.Split('\n');
        	
 			for (int i = 0; i < challenges.Length; i++)
			{
				string[] challenge_data = challenges[i].Split('\t');
        		
 				if (challenge_data.Length == 7)
				{
					// A "-1" in field 5 stores both last values as -1 without parsing field 6, so
					// a row ending in "-1" and then "x" is still added with -1, -1.
					if (challenge_data[5] == "-1")
					{
						FacebookFriends.AddRespondedChallenge(challenge_data[0], challenge_data[1], challenge_data[2], System.Convert.ToInt32(challenge_data[3]), System.Convert.ToInt32(challenge_data[4]), -1, -1);
					} else {
						FacebookFriends.AddRespondedChallenge(challenge_data[0], challenge_data[1], challenge_data[2], System.Convert.ToInt32(challenge_data[3]), System.Convert.ToInt32(challenge_data[4]), System.Convert.ToInt32(challenge_data[5]), System.Convert.ToInt32(challenge_data[6]));
					}
        		}
        	}
        }
		
		// A failed request leaves this list empty, and the helper still goes idle, ready to refresh.
		if (m_FacebookHelperInstance.m_CurrentStatus != FACEBOOK_STATE.STOP)
		{
			m_FacebookHelperInstance.m_CurrentStatus = FACEBOOK_STATE.FINISHED_CHALLENGES_RECEIVED;
			GoToNextState();
		}
		// Usually the last done flag set in a full run, since this coroutine ends the chain.
		m_FinishedDone = true;
		Debug.Log(m_FinishedDone + "," + m_SentDone + "," + m_ReceivedDone);
	}

	/// <summary>
	/// From IDLE it restarts the whole refresh; in any other state the running chain is left alone.
	/// Either way SetupLists waits for all three challenge lists before building the menu.
	/// </summary>
	public static void RefreshLists() {
		Debug.Log ("RefreshLists");
		if (m_FacebookHelperInstance.m_CurrentStatus == FACEBOOK_STATE.STOP)
		{
			return;
		}

		if (m_FacebookHelperInstance.m_CurrentStatus == FACEBOOK_STATE.IDLE) {
			System.TimeSpan totalTime = System.DateTime.Now.Subtract(lastTimeDataUpdated);
			
			Debug.Log("MINUTES = " + totalTime.Minutes);
			ForceDataRefresh();
		}
		m_FacebookHelperInstance.StartCoroutine(m_FacebookHelperInstance.SetupLists());
	}
	
	/// <summary>
	/// Does nothing unless IDLE. It clears the done flags before restarting, so SetupLists waits
	/// for the new data rather than the old.
	/// </summary>
	public static void ForceDataRefresh() {
		if (m_FacebookHelperInstance.m_CurrentStatus == FACEBOOK_STATE.IDLE) {
			m_FacebookHelperInstance.m_FinishedDone = false;
			m_FacebookHelperInstance.m_ReceivedDone = false;
			m_FacebookHelperInstance.m_SentDone = false;
			GoToNextState();
		}
	}
	
	/// <summary>
	/// Polls once per frame until all three challenge coroutines have finished, then finds the
	/// FacebookMenu in the scene and builds its race list.
	/// </summary>
	IEnumerator SetupLists() {
		
		Debug.Log ("SetupLists Begin");
		while (m_FinishedDone == false || m_ReceivedDone == false || m_SentDone == false) {
			Debug.Log ("Setup Lists Waiting");
			yield return null;
		}
		
		fbm = (FacebookMenu) FindObjectOfType(typeof(FacebookMenu));
		fbm.CreateCurrentRaceList();
		
		
		Debug.Log ("SetupLists End");
	}
	
	/// <summary>
	/// Asks the server to clear one finished challenge; local lists keep it until the next refresh.
	/// </summary>
	public static void ClearFinishedChallenge(string challengeID) {
		m_FacebookHelperInstance.StartCoroutine(m_FacebookHelperInstance.PerformClearFinishedChallenge(challengeID));
	}

	IEnumerator PerformClearFinishedChallenge (string challengeID) {
		string post_url = clearFinishedChallengeURL + "f=" + SaveData.GetFacebookID() + "&c=" + challengeID;
		Debug.Log(post_url);
		
		WWW db_post = new WWW (post_url);
		yield return db_post;
		
		if (db_post.error != null)
		{
			Debug.LogError("There was an error getting received challenges: " + db_post.error);
		}
	}

	/// <summary>
	/// Same request pattern for forfeiting a challenge; errors are only logged.
	/// </summary>
	public static void ForfeitChallenge(string challengeID) {
		m_FacebookHelperInstance.StartCoroutine(m_FacebookHelperInstance.PerformForfeitChallenge(challengeID));
	}
	
	IEnumerator PerformForfeitChallenge (string challengeID) {
		string post_url = forfeitChallengeURL + "f=" + SaveData.GetFacebookID() + "&c=" + challengeID;
		Debug.Log(post_url);
		
		WWW db_post = new WWW (post_url);
		yield return db_post;
		
		if (db_post.error != null)
		{
			Debug.LogError("There was an error getting received challenges: " + db_post.error);
		}
	}
	
	/// <summary>
	/// Opens the invite dialog for one friend with a fixed link, title, image and description; the
	/// three handlers below report the outcome.
	/// </summary>
	public static void InviteFriend(string friendFBID)
	{
		SocialManager.FacebookInviteFriend(FacebookInviteSuccess, FacebookInviteCancel, FacebookInviteFailed, friendFBID, "http://www.sample-host.example", "Play to Vote!", "http://www.sample-host.example/pr_90.png", "Help your favorite presidential candidate win the Presidential race by playing this addictive mobile game.  Real time polling results gathered on our website so you can always see who's in the lead.  Challenge your friends, upgrade abilities and help accurately predict this year's winner in the Presidential race!");
	}

	public static void FacebookInviteCancel() {
		SocialManager.FacebookInviteComplete(FacebookInviteSuccess, FacebookInviteCancel, FacebookInviteFailed);
		Debug.Log("Facebook Invite Cancel");
		
		FlurryManager.LogEvent("Facebook Invite Cancel");
	}
	
	public static void  FacebookInviteSuccess (string greatSuccess)
	{
		SocialManager.FacebookInviteComplete (FacebookInviteSuccess, FacebookInviteCancel, FacebookInviteFailed);
		Debug.Log("Facebook Invite Success: " + greatSuccess);
		
		FlurryManager.LogEvent("Facebook Invite Success");
	}
	
	public static void  FacebookInviteFailed (string failReason)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["Reason"] = failReason;
		
		FlurryManager.LogEventWithParameters("Facebook Invite Fail", parameters);
		
		Debug.LogError("Facebook Invite Error: " + failReason);
		SocialManager.FacebookInviteComplete(FacebookInviteSuccess, FacebookInviteCancel, FacebookInviteFailed);
	}
	
	/// <summary>
	/// Starts a download of the friend's square profile picture into the given sprite.
	/// </summary>
	public static void GetFacebookIcon(SimpleSprite sprite, string FBID) {
		m_FacebookHelperInstance.StartCoroutine(m_FacebookHelperInstance.DownloadIcon(sprite, FBID));
	}
	
	IEnumerator DownloadIcon(SimpleSprite sprite, string FBID)
    {
        WWW www = new WWW("https://graph.facebook.com/"+FBID+"/picture?type=square");
        yield return www;
        print("Facebook Texture Retrieved");
		print("https://graph.facebook.com/"+FBID+"/picture?type=square");

        if (www.error != null){
            Debug.LogWarning("Texture load error: " + www.error);
		}
		else if (sprite != null && www.texture.width == 50) {
			sprite.SetTexture(www.texture);
			sprite.SetPixelDimensions(50,50);
			sprite.SetLowerLeftPixel(0, 50);
		}
    }	
	
}
