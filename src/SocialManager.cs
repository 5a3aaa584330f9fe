/*
 * Wraps the Android Facebook and Twitter plugins in static methods. Each action comes in a pair:
 * the start method adds the caller's delegates to plugin manager events and sends the request or
 * shows the dialog, and the matching Complete method removes the same delegates. Callers must pass
 * the same delegate instances to the Complete method once a result arrives, or the handlers stay
 * attached and also fire for later requests. Posting, user info and friends requests all share the
 * graph request events, so every handler attached at that time receives each graph result. The
 * init methods use static flags so each plugin is initialized at most once per run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SocialManager : MonoBehaviour
{	
	//////////////////
	/// FACEBOOK
	//////////////////
	static bool facebookInitialized = false;
	static public void InitFacebook(string facebookID)
	{
		// The flag is static, so once set, later calls return at once for the rest of the run.
		if (facebookInitialized)
			return;
		
		FacebookAndroid.init("YOUR_FACEBOOK_APP_ID");
		facebookInitialized = true;
	}
	
	static public bool IsFacebookLoggedIn()
	{
		return FacebookAndroid.isSessionValid();
	}
	
	static public void FacebookLogout(Action logoutSuccess)
	{
		FacebookAndroid.logout();
	}
	
	static public void FacebookLogoutComplete(Action logoutSuccess)
	{
	}
	
	static public void FacebookLogin(Action loginSuccess, Action<string> loginFail)
	{
		// Requests the publish_stream and offline_access permissions.
		FacebookAndroid.showLoginDialog(new string[2] {"publish_stream", "offline_access"});
		// These handlers stay on the auth events until FacebookLoginComplete removes them.
		FacebookAndroidManager.authDidSucceedEvent += loginSuccess;
		FacebookAndroidManager.authDidFailEvent += loginFail;
	}
	
	static public void FacebookLoginComplete(Action loginSuccess, Action<string> loginFail)
	{
		FacebookAndroidManager.authDidSucceedEvent -= loginSuccess;
		FacebookAndroidManager.authDidFailEvent -= loginFail;
	}
	

	
	static public void FacebookPost(Action postSuccess, Action<object> postSuccessAndroid, Action<string> postFail, string message, string url, string urlText, string imageUrl, string description)
	{
		// Success is reported to postSuccessAndroid, which receives the graph response object.
		FacebookAndroidManager.graphRequestDidSucceedEvent += postSuccessAndroid;
		FacebookAndroidManager.graphRequestDidFailEvent += postFail;
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["message"]		= message;
		parameters["link"] 			= url;
		parameters["name"] 			= urlText;
		parameters["picture"] 		= imageUrl;
		// The caption is always sent as an empty string.
		parameters["caption"] 		= "";
		parameters["description"] 	= description;
		
		// Posts to the logged-in user's own feed.
		FacebookAndroid.graphRequest("me/feed", "POST", parameters);
	}
	
	
	static public void FacebookPostComplete(Action postSuccess, Action<object> postSuccessAndroid, Action<string> postFail)
	{
		FacebookAndroidManager.graphRequestDidSucceedEvent -= postSuccessAndroid;
		FacebookAndroidManager.graphRequestDidFailEvent -= postFail;
	}
	
	static public void FacebookGetUserInfo(Action<object> requestSuccess, Action<string> requestFail)
	{
		FacebookAndroidManager.graphRequestDidSucceedEvent += requestSuccess;
		FacebookAndroidManager.graphRequestDidFailEvent += requestFail;
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		// A GET on "me" with no parameters asks for the logged-in user's profile, delivered to
		// requestSuccess.
		FacebookAndroid.graphRequest("me", "GET", parameters);
	}
	
	static public void FacebookGetUserInfoComplete(Action<object> requestSuccess, Action<string> requestFail)
	{
		FacebookAndroidManager.graphRequestDidSucceedEvent -= requestSuccess;
		FacebookAndroidManager.graphRequestDidFailEvent -= requestFail;
	}
	
	static public void FacebookGetFriends(Action<ArrayList> requestSuccessiOS, Action<object> requestSuccessAndroid, Action<string> requestFail)
	{
		// The friends result arrives through requestSuccessAndroid on the same shared graph event.
		FacebookAndroidManager.graphRequestDidSucceedEvent += requestSuccessAndroid;
		FacebookAndroidManager.graphRequestDidFailEvent += requestFail;
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		FacebookAndroid.graphRequest("me/friends", "GET", parameters);
	}
	
	static public void FacebookGetFriendsComplete(Action<ArrayList> requestSuccessiOS, Action<object> requestSuccess, Action<string> requestFail)
	{
		FacebookAndroidManager.graphRequestDidSucceedEvent -= requestSuccess;
		FacebookAndroidManager.graphRequestDidFailEvent -= requestFail;
	}
	
	static public void FacebookInviteFriend(Action<string> inviteSuccess, Action inviteCancel, Action<string> inviteFail, string toFBID, string url, string urlText, string imageUrl, string description)
	{	
		// The dialog has three outcomes, success with a string, cancel, and failure with a string,
		// and all three handlers must later be removed through FacebookInviteComplete.
		FacebookAndroidManager.dialogDidSucceedEvent 	+= inviteSuccess;
		FacebookAndroidManager.dialogWasCancelledEvent 	+= inviteCancel;
		FacebookAndroidManager.dialogDidFailEvent 		+= inviteFail;
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["to"] 			= toFBID;
		parameters["link"] 			= url;
		parameters["name"] 			= urlText;
		parameters["picture"] 		= imageUrl;
		parameters["caption"] 		= "";
		parameters["description"] 	= description;
		
		// The invite is a feed dialog addressed to the friend through the "to" parameter.
		FacebookAndroid.showDialog("feed", parameters);
	}
	
	static public void FacebookInviteComplete(Action<string> inviteSuccess, Action inviteCancel, Action<string> inviteFail)
	{
		FacebookAndroidManager.dialogDidSucceedEvent 	-= inviteSuccess;
		FacebookAndroidManager.dialogWasCancelledEvent 	-= inviteCancel;
		FacebookAndroidManager.dialogDidFailEvent 		-= inviteFail;
	}
	

	
	//////////////////
	/// TWITTER
	//////////////////
	static bool twitterInitialized;
	static public void InitTwitter(string consumerKey, string consumerSecret)
	{
		if (twitterInitialized)
			return;
		
		TwitterAndroid.init( consumerKey, consumerSecret);
		twitterInitialized = true;
	}
	
	static public bool IsTwitterLoggedIn()
	{
		return TwitterAndroid.isLoggedIn();
	}
	
	static public void TwitterLogin(Action loginSuccess, Action<string> loginSuccessAndroid, Action<string> loginFail)
	{
		TwitterAndroid.showLoginDialog();
		// Login success is reported through loginSuccessAndroid, which takes a string.
		TwitterAndroidManager.loginDidSucceedEvent += loginSuccessAndroid;
		TwitterAndroidManager.loginDidFailEvent += loginFail;
	}
	
	static public void TwitterLoginComplete(Action loginSuccess, Action<string> loginSuccessAndroid, Action<string> loginFail)
	{
		TwitterAndroidManager.loginDidSucceedEvent -= loginSuccessAndroid;
		TwitterAndroidManager.loginDidFailEvent -= loginFail;
	}
	
	static public void TwitterPost(Action postSuccess, Action<object> postSuccessAndroid, Action<string> postFail, string message)
	{
		TwitterAndroidManager.requestSucceededEvent += postSuccessAndroid;
		TwitterAndroidManager.requestFailedEvent += postFail;		
		
		// Sends message as a status update, and the outcome arrives through the request events
		// attached above.
		TwitterAndroid.postUpdate(message);
	}
	
	static public void TwitterPostComplete(Action postSuccess, Action<object> postSuccessAndroid, Action<string> postFail)
	{
		TwitterAndroidManager.requestSucceededEvent -= postSuccessAndroid;
		TwitterAndroidManager.requestFailedEvent -= postFail;	
	}
	

}
