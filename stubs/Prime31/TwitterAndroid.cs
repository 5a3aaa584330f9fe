// Stand-in for the Prime31 Twitter Android plugin (headless build): a plain stand-in, no sign-in service.
// The host sets the user and outcomes; as on a device, every result arrives on a following frame
// (UnityEngine.Host.NextFrame), never inside the call.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class TwitterAndroid
{
	// Host side.
	public static string UserName;
	public static bool LoginFails, PostsFail, LoggedIn;
	public static string ConsumerKey { get; private set; }
	public static string ConsumerSecret { get; private set; }
	public static readonly List<string> Posts = new List<string>();
	static int generation;

	public static void SetUser(string userName) { UserName = userName; }
	public static void Reset()
	{
		UserName = null; LoginFails = PostsFail = LoggedIn = false; ConsumerKey = ConsumerSecret = null;
		Posts.Clear(); generation++; TwitterAndroidManager.ClearHandlers();
	}

	static void Later(Action a) { int g = generation; Host.NextFrame(() => { if (g == generation) a(); }); }

	// Game side.
	public static void init(string consumerKey, string consumerSecret) { ConsumerKey = consumerKey; ConsumerSecret = consumerSecret; }
	public static bool isLoggedIn() { return LoggedIn; }

	public static void showLoginDialog()
	{
		Later(() =>
		{
			if (LoginFails || UserName == null) { TwitterAndroidManager.RaiseLoginFailed(UserName == null ? "no user signed in" : "login failed"); return; }
			LoggedIn = true;
			TwitterAndroidManager.RaiseLoginSucceeded(UserName);
		});
	}

	public static void postUpdate(string update)
	{
		Posts.Add(update);
		int n = Posts.Count;
		Later(() =>
		{
			if (!LoggedIn) { TwitterAndroidManager.RaiseRequestFailed("not logged in"); return; }
			if (PostsFail) { TwitterAndroidManager.RaiseRequestFailed("post failed"); return; }
			var result = new Hashtable();
			// The reply holds only the post's count among those made and its text, unlike the
			// plugin, which passes on Twitter's own reply.
			result["id"] = n.ToString(); result["text"] = update;
			TwitterAndroidManager.RaiseRequestSucceeded(result);
		});
	}
}

public static class TwitterAndroidManager
{
	public static event Action<string> loginDidSucceedEvent;
	public static event Action<string> loginDidFailEvent;
	public static event Action<object> requestSucceededEvent;
	public static event Action<string> requestFailedEvent;

	internal static void RaiseLoginSucceeded(string userName) { loginDidSucceedEvent?.Invoke(userName); }
	internal static void RaiseLoginFailed(string error) { loginDidFailEvent?.Invoke(error); }
	internal static void RaiseRequestSucceeded(object result) { requestSucceededEvent?.Invoke(result); }
	internal static void RaiseRequestFailed(string error) { requestFailedEvent?.Invoke(error); }
	internal static void ClearHandlers() { loginDidSucceedEvent = null; loginDidFailEvent = null; requestSucceededEvent = null; requestFailedEvent = null; }
}
