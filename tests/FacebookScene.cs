using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The host's part of the Facebook pieces: the FacebookHelper (scene "DoNotDestroy") with its URL
/// fields pointed at the score server stand-in on this machine, and the lobby (FacebookMenu) of the scene
/// "MainMenu" with its race list, high-score list, challenge popup and results panel. Reset gives
/// Facebook's process-wide state a fresh start, as a new process would have.</summary>
public static class FacebookScene
{
	public static void Reset()
	{
		ScoreServer.ResetLocal();
		FacebookAndroid.Reset();
		foreach (Type type in new[] { typeof(FacebookFriends), typeof(FacebookHelper) })
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				f.SetValue(null, f.FieldType == typeof(string) ? string.Empty : f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		FacebookFriends.SetMyHighScore(-1);
		FacebookMenu.CurrentFriendButton = null;
	}

	/// <summary>The FacebookHelper, its URL fields on the score server stand-in.</summary>
	public static FacebookHelper Helper(Transform parent)
	{
		FacebookHelper h = Add<FacebookHelper>("FacebookHelper", parent);
		ScoreServer s = ScoreServer.Local;
		h.logFBURL = s.Url("fb_connect"); h.friendScoresURL = s.Url("friend_scores");
		h.sentChallengesURL = s.Url("challenges_sent"); h.receivedChallengesURL = s.Url("challenges_received");
		h.respondedChallengesURL = s.Url("challenges_responded"); h.clearFinishedChallengeURL = s.Url("clear_finished_challenge");
		h.forfeitChallengeURL = s.Url("forfeit_challenge");
		WebDB.sendScoreURL = s.Url("send_score");
		return h;
	}

	/// <summary>The lobby: lists, header, loading icon, logged-in name and icon, its buttons (Back,
	/// Challenge friends, Invite friends, Store), the challenge popup and the results panel parked above
	/// the screen, and the row prefabs.</summary>
	public static FacebookMenu Lobby(Transform parent)
	{
		FacebookMenu m = Add<FacebookMenu>("FacebookMenu", parent);
		Transform t = m.transform;
		m.m_ScrollList = Add<UIScrollList>("RaceList", t);
		m.m_HighScoreList = Add<UIScrollList>("HighScoreList", t);
		m.m_CurrentRaceHeader = Obj("RaceHeader", t);
		m.m_LoadingIcon = Obj("LoadingIcon", t);
		m.m_LoggedInText = Add<SpriteText>("LoggedIn", t);
		m.m_LoggedInTextShadow = Add<SpriteText>("LoggedInShadow", t);
		m.m_LoggedInIcon = Add<SimpleSprite>("LoggedInIcon", t);
		foreach (string h in new[] { "BackClicked", "ChallengeFriendsClicked", "InviteFriendsClicked", "StoreClicked" }) Button(h, t, m, h);

		m.m_CurrentRacePrefab = RaceRow();
		HighScoreButton score = Row<HighScoreButton>("HighScoreRow");
		score.m_Score = Add<SpriteText>("Score", score.transform);
		m.m_HighScorePrefab = score.gameObject;

		ChallengePopup c = Add<ChallengePopup>("ChallengePopup", t, 1500);
		c.m_InputBlocker = Button("InputBlocker", c.transform, c, "InputBlockerClicked").gameObject;
		c.m_ScrollList = Add<UIScrollList>("FriendList", c.transform);
		c.m_Title = Add<SpriteText>("Title", c.transform);
		ChallengerButton friend = Row<ChallengerButton>("FriendRow");
		friend.m_ChallengeText = Add<SpriteText>("ChallengeText", friend.transform);
		friend.m_BackgroundSprite = Add<SimpleSprite>("Background", friend.transform);
		c.m_FriendButtonPrefab = friend.gameObject;
		m.m_ChallengePopup = c;

		m.m_ResultsPopup = GameScene.ResultsPopup(Obj("ResultsPopup", t, 1500));
		return m;
	}

	/// <summary>A race row: the race button (Clicked) and the forfeit button, status banner, texts.</summary>
	static GameObject RaceRow()
	{
		CurrentRaceButton r = Row<CurrentRaceButton>("RaceRow");
		Transform t = r.transform;
		r.m_RaceButton = Button("RaceButton", t, r, "Clicked");
		r.m_RaceButtonText = Add<SpriteText>("RaceText", t);
		r.m_RaceButtonBackground = Add<UIStateToggleBtn>("RaceBackground", t);
		r.m_ForfeitButton = Button("ForfeitButton", t, r, "ForfeitClicked");
		r.m_ForfeitText = Add<SpriteText>("ForfeitText", t);
		r.m_StatusBanner = Add<UIButton>("StatusBanner", t);
		r.m_StatusBannerText = Add<SpriteText>("StatusText", t);
		r.m_Score = Add<SpriteText>("Score", t);
		r.m_ScoreShadow = Add<SpriteText>("ScoreShadow", t);
		return r.gameObject;
	}

	/// <summary>A list row prefab: its list button (pressing it calls Clicked), friend name and icon.</summary>
	static T Row<T>(string name) where T : FriendButton
	{
		GameObject go = Host.CreatePrefab(name);
		go.AddComponent<UIListItemContainer>();
		T f = go.AddComponent<T>();
		UIListButton b = go.AddComponent<UIListButton>();
		if (!(f is CurrentRaceButton)) { b.scriptWithMethodToInvoke = f; b.methodToInvoke = "Clicked"; }
		f.m_FriendName = Add<SpriteText>("Name", go.transform);
		f.m_FriendIcon = Add<SimpleSprite>("Icon", go.transform);
		return f;
	}

	// ---- small helpers ----

	static GameObject Obj(string name, Transform parent, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(0, y, 0);
		return go;
	}

	static T Add<T>(string name, Transform parent, float y = 0) where T : Component { return Obj(name, parent, y).AddComponent<T>(); }

	static UIButton Button(string name, Transform parent, MonoBehaviour target, string handler)
	{
		UIButton b = Add<UIButton>(name, parent);
		b.scriptWithMethodToInvoke = target;
		b.methodToInvoke = handler;
		return b;
	}
}
