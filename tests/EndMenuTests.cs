/*
 * Drives whole game scenes on the Host's frame loop to check the end-of-run menu. EndOfRun loads
 * the main menu, then a game whose only chunk is votes and a pit, and waits until EndGameMenu
 * reports it has been activated. Every test calls Scene.Reset first, and the brag tests also call
 * ResetSocial, because static state carries over between tests. Brag and Current step through the
 * confirm and result popups, waiting frames for the plugin callbacks. Each test ends by asserting
 * that Host caught no exception.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The end-of-run menu (scene "Game"): goals, replay, the ways back to the menu, and bragging.</summary>
public class EndMenuTests
{
	static EndGameMenu Menu { get { return EndGameMenu.endGameMenu; } }
	/// <summary>
	/// Searches inactive children too (the true argument) and takes the first button with that
	/// name; First throws if none matches, which fails the test.
	/// </summary>
	static UIButton Button(string name) { return Menu.GetComponentsInChildren<UIButton>(true).First(b => b.name == name); }

	/// <summary>From the main menu into a run that ends in the first pit; runs until the results are in place.</summary>
	static void EndOfRun()
	{
		MainMenuScene.Load();
		Host.RegisterLevel("LoadMainMenuScene", () => Scene.Add<LoadMainMenuScene>("LoadMainMenuScene"));
		Host.RunFrames(1);
		GameScene.Load(new GameScene.Options {
			Chunks = new[] { GameScene.Piece.Votes | GameScene.Piece.Pit },
			Missions = new[] { (MissionTracker.MissionTypes.CollectVotes, 1000, 0), (MissionTracker.MissionTypes.JumpMission, 1000, 0), (MissionTracker.MissionTypes.RunMiles, 5000, 0) } });
		Host.RunFrames(1);
		Assert.True(Host.RunUntil(() => EndGameMenu.HasBeenActivated, 20));
		Host.RunSeconds(4.5f);
	}

	/// <summary>The popup shown once the plugins have answered (a frame each), or null.</summary>
	static PopUp Current()
	{
		Host.RunFrames(3);
		return UnityEngine.Object.FindObjectOfType<PopUp>();
	}

	/// <summary>
	/// Unlike Button, looks only at active buttons, and Single throws unless exactly one has that
	/// name.
	/// </summary>
	static void Click(PopUp p, string button) { p.GetComponentsInChildren<UIButton>().Single(b => b.name == button).Press(); }

	static void ResetSocial()
	{
		FacebookAndroid.Reset(); TwitterAndroid.Reset();
		FacebookAndroid.SetUser("100", "Ann", "ann@example.org", "en_US"); TwitterAndroid.SetUser("ann");
	}

	[Fact]
	public void J19_GoalsReplayAndTheWaysBackToTheMenu()
	{
		Scene.Reset();
		EndOfRun();
		Assert.True(Menu.m_PlayButton.active && !Menu.m_LobbyButton.active);
		Button("GoalsClicked").Press();
		Host.RunSeconds(0.5f);
		// The last argument is decimal places, so the height must be 220 to one place after the
		// goals panel has moved for half a second.
		Assert.Equal(220f, Menu.GoalsMenu.transform.position.y, 1);
		Assert.Equal("Complete set to earn 300 votes!", Menu.GoalsMenu.GetComponent<GoalsBG>().descriptionLabel.Text);
		Assert.Equal((int)Utilities.Layers.GUIClickThrough + 8, Menu.ResultsMenu.layer);
		Button("Replay").Press();
		// Replay pressed while the goals panel is open leaves the results up and the menu active.
		Assert.True(Menu.ResultsMenu.active && EndGameMenu.HasBeenActivated);
		// Raising the saved total makes the label check after Back show that the text follows
		// SaveData; "#,#" turns 12345 into 12,345.
		SaveData.IncreaseTotalVotes(1000);
		Button("Back").Press();
		Host.RunSeconds(0.5f);
		Assert.Equal(636.741f, Menu.GoalsMenu.transform.localPosition.y, 1);
		Assert.Equal((int)Utilities.Layers.GUI + 8, Menu.ResultsMenu.layer);
		Assert.Equal(SaveData.LoadTotalVotes().ToString("#,#") + " total votes", Menu.TotalVotesShadowText.Text);

		// Replay: a new run from the limo, the results put away; the finished run was reported once.
		Button("Replay").Press();
		Assert.False(Menu.ResultsMenu.active);
		Assert.Equal(0, global::Tracker.TrackerInstance.CurrentVotes);
		Assert.True(Host.RunUntil(() => PresidentPlayer.Instance.enabled && PresidentPlayer.Instance.transform.position.x > 10, 10));
		Assert.Equal(1, FlurryAgent.Instance.Count("GameFinished"));

		// Main menu, Store, Double votes, and Lobby after a challenge: the loading scene, then the menu opens that.
		SaveData.SetFacebookInfo("100", "Ann Smith");
		// A null tab means no store page should be open. Lobby marks the case set up with a
		// logged-in user and a pending challenge, where the end menu shows Lobby in place of Play.
		foreach (var (button, tab, lobby) in new[] { ("MainMenuClicked", (Store.StoreState?)null, false), ("StoreClicked", Store.StoreState.Characters, false),
			("DoubleVotes", Store.StoreState.BuyVotes, false), ("Lobby", null, true) })
		{
			if (lobby) { FacebookAndroid.LoggedIn = true; FacebookFriends.Initialize(); FacebookFriends.AddFriendEntry("200", "Bob"); FacebookFriends.RegisterIntentToChallenge("200"); }
			EndOfRun();
			Assert.Equal(!lobby, Menu.m_PlayButton.active);
			Assert.Equal(lobby, Menu.m_LobbyButton.active);
			Button(button).Press();
			// The button loads the loading scene first; three frames later it has handed over to
			// MainMenu.
			Assert.Equal("LoadMainMenuScene", Application.loadedLevelName);
			Host.RunFrames(3);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Equal(tab != null, MainMenu.MenuInstance.m_StoreParent.active);
			if (tab != null) Assert.Equal(tab, Store.StoreInstance.m_CurrentStoreState);
			Assert.Equal(lobby, MainMenu.MenuInstance.m_FacebookMenu.m_ScrollList.gameObject.active);
		}
		Assert.Empty(Host.Exceptions);
	}

	static void Replay()
	{
		Button("Replay").Press();
		Host.RunFrames(1);
		Assert.True(Host.RunUntil(() => EndGameMenu.HasBeenActivated, 20));
		Host.RunSeconds(4.5f);
	}

	/// <summary>
	/// Ask starts with a space that Trim removes for the confirm text. Paid is appended straight to
	/// the network name, giving "FACEBOOK POST WAS SUCCESSFUL."
	/// </summary>
	const string Ask = " POSTING EARNS 500 VOTES (MAX 2x DAILY)", Paid = " POST WAS SUCCESSFUL.\n500 VOTES EARNED!";

	/// <summary>Presses a brag button and Yes; gives what the result popup says, then presses its OK.</summary>
	static string Brag(string network)
	{
		Button(network).Press();
		PopUp confirm = Current();
		Assert.Equal("DO YOU WANT TO BRAG ON " + network.ToUpper() + "?\n" + Ask.Trim(), confirm.m_MainText.Text);
		Click(confirm, "Yes");
		Assert.True(Button(network).IsHidden());
		PopUp result = Current();
		// When no result popup appears, as when login fails, this gives null; a missing PopUp
		// converts to false.
		if (!result) return null;
		Click(result, "OK");
		return result.m_MainText.Text;
	}

	[Fact]
	public void J20_BragOnFacebookAndTwitterLogsInPostsTheRunAndPays()
	{
		Scene.Reset();
		ResetSocial();
		EndOfRun();
		int total = SaveData.LoadTotalVotes();
		string figures = "I just ran " + global::Tracker.TrackerInstance.GetDistance().ToString("#,#") + " miles and collected "
			+ global::Tracker.TrackerInstance.CurrentVotes.ToString("#,#") + " votes in Presidents Run.";
		Assert.Equal("FACEBOOK" + Paid, Brag("Facebook"));
		Assert.True(FacebookAndroid.LoggedIn);
		Assert.Equal(figures, FacebookAndroid.Requests.Single(r => r.Path == "me/feed").Parameters["message"]);
		Assert.Equal(total + 500, SaveData.LoadTotalVotes());
		Assert.Equal((total + 500).ToString("#,#") + " total votes", Menu.TotalVotesShadowText.Text);
		Assert.Equal("TWITTER" + Paid, Brag("Twitter"));
		Assert.True(TwitterAndroid.LoggedIn);
		// The tweet carries the same figures with a link appended after two spaces.
		Assert.Equal(figures + "  http://www.game-site.example", TwitterAndroid.Posts.Single());
		Assert.Equal(total + 1000, SaveData.LoadTotalVotes());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BragPaysTwiceADayPerNetworkAndAFailureSaysSoAndFreesTheButtons()
	{
		Scene.Reset();
		ResetSocial();
		// Two posts yesterday count for nothing today.
		PlayerPrefs.SetString("LastFB", DateTime.Now.AddDays(-1).ToString("MM_dd_yyyy")); PlayerPrefs.SetInt("FBTimes", 2);
		PlayerPrefs.SetString("LastTweet", DateTime.Now.AddDays(-1).ToString("MM_dd_yyyy")); PlayerPrefs.SetInt("TweetTimes", 2);
		EndOfRun();
		// Worked totals: starting at 5,000, the three runs end at 6,000, 7,000 and 7,000, because
		// each network pays 500 only for the first two posts of the day.
		for (int run = 1; run <= 3; run++)
		{
			if (run > 1) Replay();
			int total = SaveData.LoadTotalVotes();
			string paid = run < 3 ? Paid : " POST WAS SUCCESSFUL.\nMAX VOTES AWARDED ALREADY!";
			Assert.Equal("FACEBOOK" + paid, Brag("Facebook"));
			Assert.Equal("TWITTER" + paid, Brag("Twitter"));
			Assert.Equal(total + (run < 3 ? 1000 : 0), SaveData.LoadTotalVotes());
		}
		// Every brag still posts, so three runs give three of each even though the third paid
		// nothing.
		Assert.Equal(3, FacebookAndroid.Requests.Count);
		Assert.Equal(3, TwitterAndroid.Posts.Count);

		// A failed login says so in the log and frees the other button; a failed post says so in a popup.
		Replay();
		int before = SaveData.LoadTotalVotes();
		TwitterAndroid.LoggedIn = false; TwitterAndroid.LoginFails = true; FacebookAndroid.GraphRequestsFail = true;
		// The Twitter login fails, so no result popup appears and Brag gives null.
		Assert.Null(Brag("Twitter"));
		Assert.Equal("login failed", FlurryAgent.Instance.Events.Last(e => e.Name == "Twitter Login Fail").Parameters["Reason"]);
		Assert.Equal("FACEBOOK POST FAILED.\nPLEASE TRY AGAIN LATER.", Brag("Facebook"));
		// The Facebook failure is reported, but no tweet was added and no votes were paid.
		Assert.Equal(3, TwitterAndroid.Posts.Count);
		Assert.Equal(before, SaveData.LoadTotalVotes());
		Assert.Empty(Host.Exceptions);
	}
}
