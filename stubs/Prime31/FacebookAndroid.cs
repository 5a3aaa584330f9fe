// Stand-in for the Prime31 Facebook Android plugin (headless build): a plain stand-in, no sign-in service.
// The host sets the user, friends and outcomes; as on a device, every result arrives on a following
// frame (UnityEngine.Host.NextFrame), never inside the call.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookAndroid
{
	public class GraphRequest { public string Path, Method; public Dictionary<string, string> Parameters; }
	public class Dialog { public string Type; public Dictionary<string, string> Parameters; }
	public enum DialogOutcome { Succeed, Cancel, Fail }

	// Host side: user, friends, outcomes, and what the game asked for.
	public static string UserId, UserName, UserEmail, UserLocale;
	public static readonly List<(string Id, string Name)> Friends = new List<(string Id, string Name)>();
	public static bool LoginFails, GraphRequestsFail;
	public static DialogOutcome DialogResult = DialogOutcome.Succeed;
	public static bool LoggedIn;
	public static string AppId { get; private set; }
	public static string[] LoginPermissions { get; private set; }
	public static readonly List<GraphRequest> Requests = new List<GraphRequest>();
	public static readonly List<Dialog> Dialogs = new List<Dialog>();
	static int generation;

	public static void SetUser(string id, string name, string email, string locale) { UserId = id; UserName = name; UserEmail = email; UserLocale = locale; }
	public static void AddFriend(string id, string name) { Friends.Add((id, name)); }
	public static void Reset()
	{
		UserId = UserName = UserEmail = UserLocale = null; Friends.Clear();
		LoginFails = GraphRequestsFail = LoggedIn = false; DialogResult = DialogOutcome.Succeed;
		AppId = null; LoginPermissions = null; Requests.Clear(); Dialogs.Clear();
		generation++; FacebookAndroidManager.ClearHandlers();
	}

	static void Later(Action a) { int g = generation; Host.NextFrame(() => { if (g == generation) a(); }); }

	// Game side.
	public static void init(string appId) { AppId = appId; }
	public static bool isSessionValid() { return LoggedIn; }
	public static void logout() { LoggedIn = false; }

	public static void showLoginDialog(string[] permissions)
	{
		LoginPermissions = permissions;
		Later(() =>
		{
			if (LoginFails || UserId == null) { FacebookAndroidManager.RaiseAuthFailed(UserId == null ? "no user signed in" : "login failed"); return; }
			LoggedIn = true;
			FacebookAndroidManager.RaiseAuthSucceeded();
		});
	}

	public static void graphRequest(string graphPath, string httpMethod, Dictionary<string, string> parameters)
	{
		Requests.Add(new GraphRequest { Path = graphPath, Method = httpMethod, Parameters = Copy(parameters) });
		int n = Requests.Count;
		Later(() =>
		{
			if (!LoggedIn) { FacebookAndroidManager.RaiseGraphRequestFailed("no valid session"); return; }
			if (GraphRequestsFail) { FacebookAndroidManager.RaiseGraphRequestFailed("request failed"); return; }
			var result = new Hashtable();
			if (graphPath == "me")
			{
				Put(result, "id", UserId); Put(result, "name", UserName); Put(result, "email", UserEmail); Put(result, "locale", UserLocale);
			}
			else if (graphPath == "me/friends")
			{
				var data = new ArrayList();
				foreach (var f in Friends) { var h = new Hashtable(); Put(h, "id", f.Id); Put(h, "name", f.Name); data.Add(h); }
				result["data"] = data;
			}
			else result["id"] = (UserId ?? "0") + "_" + n;
			FacebookAndroidManager.RaiseGraphRequestSucceeded(result);
		});
	}

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		Dialogs.Add(new Dialog { Type = dialogType, Parameters = Copy(parameters) });
		int n = Dialogs.Count;
		Later(() =>
		{
			// The outcome comes from the host's DialogResult rather than from a user. On success
			// the reply is a made-up post id built from the user and the dialog count.
			if (DialogResult == DialogOutcome.Cancel) FacebookAndroidManager.RaiseDialogCancelled();
			else if (DialogResult == DialogOutcome.Fail) FacebookAndroidManager.RaiseDialogFailed("dialog failed");
			else FacebookAndroidManager.RaiseDialogSucceeded("post_id=" + (UserId ?? "0") + "_" + n);
		});
	}

	static void Put(Hashtable h, string key, string value) { if (value != null) h[key] = value; }
	static Dictionary<string, string> Copy(Dictionary<string, string> d) { return d == null ? null : new Dictionary<string, string>(d); }
}

public static class FacebookAndroidManager
{
	public static event Action authDidSucceedEvent;
	public static event Action<string> authDidFailEvent;
	public static event Action<object> graphRequestDidSucceedEvent;
	public static event Action<string> graphRequestDidFailEvent;
	public static event Action<string> dialogDidSucceedEvent;
	public static event Action dialogWasCancelledEvent;
	public static event Action<string> dialogDidFailEvent;

	internal static void RaiseAuthSucceeded() { authDidSucceedEvent?.Invoke(); }
	internal static void RaiseAuthFailed(string error) { authDidFailEvent?.Invoke(error); }
	internal static void RaiseGraphRequestSucceeded(object result) { graphRequestDidSucceedEvent?.Invoke(result); }
	internal static void RaiseGraphRequestFailed(string error) { graphRequestDidFailEvent?.Invoke(error); }
	internal static void RaiseDialogSucceeded(string url) { dialogDidSucceedEvent?.Invoke(url); }
	internal static void RaiseDialogCancelled() { dialogWasCancelledEvent?.Invoke(); }
	internal static void RaiseDialogFailed(string error) { dialogDidFailEvent?.Invoke(error); }
	internal static void ClearHandlers()
	{
		authDidSucceedEvent = null; authDidFailEvent = null; graphRequestDidSucceedEvent = null; graphRequestDidFailEvent = null;
		dialogDidSucceedEvent = null; dialogWasCancelledEvent = null; dialogDidFailEvent = null;
	}
}
