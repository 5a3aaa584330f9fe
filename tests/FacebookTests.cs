/*
 * Drives the Facebook features end to end on Unity objects built in-process. Each test resets the
 * scene, seeds ScoreServer.Local with runs and challenges through RecordRun, Forfeit and
 * ClearFinished, and builds the main menu through MainMenuScene with a user and friends set in
 * FacebookAndroid. It then presses controls by name and steps the Host clock until a condition
 * holds. Results are read from the lobby's scroll lists (as text, through Rows), from the static
 * FacebookFriends lists, from SaveData and from the server's own records. Every test ends by
 * asserting Host.Exceptions is empty, so an exception thrown inside a frame fails the test even
 * when the visible state looks right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Facebook connect, the lobby and friend challenges, against the score server stand-in.</summary>
public class FacebookTests
{
	/// <summary>
	/// Shortcut to the game scene's player singleton, read after a run to see whether it has died.
	/// </summary>
	static PresidentPlayer Player { get { return PresidentPlayer.Instance; } }

	[Fact]
	public void J06_TheFinishedRunReachesTheScoreServer()
	{
		Scene.Reset();
		// Saving a Facebook id before the game loads makes the finished run be reported under id
		// "100", the key the server is queried with below.
		SaveData.SetFacebookInfo("100", "Ann Lee");
		GameScene.Load(new GameScene.Options { Chunks = new[] { GameScene.Piece.Votes | GameScene.Piece.Pit } });
		// RunUntil steps the host until the player dies within a limit of 20; the extra 1.5
		// seconds give the end-of-run code time to send the score.
		Assert.True(Host.RunUntil(() => Player.IsDead, 20));
		Host.RunSeconds(1.5f);
		// Nothing in this scene waits on the request: the network is waited for in real time.
		Assert.True(SpinWait.SpinUntil(() => ScoreServer.Local.GetPlayer("100") != null, 5000));

		ScoreServer.Player me = ScoreServer.Local.GetPlayer("100");
		// A first run on the server counts one run, and its best distance is the tracker's
		// distance for that run; no challenge is made because no friend was picked.
		Assert.Equal(new[] { 1, Tracker.TrackerInstance.GetDistance() }, new[] { me.Runs, me.BestDistance });
		Assert.Empty(ScoreServer.Local.Challenges);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// Facebook ids of the signed-in player and three friends, used both on the server and in
	/// FacebookAndroid so that rows on either side match up.
	/// </summary>
	const string Me = "1", Bob = "2", Cat = "3", Dan = "4";

	/// <summary>A fresh start, with Bob and Cat on the score server.</summary>
	static ScoreServer Start()
	{
		Scene.Reset();
		ScoreServer s = ScoreServer.Local;
		// RecordRun takes the runner's id, distance, votes, the id challenged and the id of the
		// challenge answered; with both nulls these are plain runs, giving Bob a best of 500 and
		// Cat a best of 1500.
		s.RecordRun(Bob, 500, 40, null, null);
		s.RecordRun(Cat, 1500, 90, null, null);
		return s;
	}

	/// <summary>The main menu of a player with a character, who signs in to Facebook as Mia (unless the
	/// login fails), with three friends: Bob and Cat play, Dan has no game. Facebook is on when enabled
	/// says so.</summary>
	static void MainMenuWithFacebook(bool enabled, GameScene.Options game = null, bool loginFails = false)
	{
		SaveData.EquipItem(SaveData.EquipType.Character, 0);
		SaveData.SaveTutorialShown();
		// Saved before loading: when true, the menu signs in on its own (OpenLobby waits for the
		// saved name); when false, the Facebook button asks first (see J28).
		SaveData.SaveFacebookEnabled(enabled);
		MainMenuScene.Load();
		// Registered after Load, so a later race or challenge press builds the game scene with
		// these options, or with the defaults when none are given.
		Host.RegisterLevel("Game", () => GameScene.Build(game ?? new GameScene.Options()));
		// The user and friends are set before any frame has run; Dan is a friend with no runs on
		// the server, which is what marks him as not playing.
		FacebookAndroid.SetUser(Me, "Mia Moss", "mia@example.org", "en_US");
		FacebookAndroid.AddFriend(Bob, "Bob Brown");
		FacebookAndroid.AddFriend(Cat, "Cat Cole");
		FacebookAndroid.AddFriend(Dan, "Dan Dee");
		// When true, sign-in fails, leaving Facebook enabled in SaveData but signed out.
		FacebookAndroid.LoginFails = loginFails;
		Host.RunFrames(1);
	}

	/// <summary>The lobby, opened from the main menu once Facebook is signed in; runs until its lists are made.</summary>
	static FacebookMenu OpenLobby(GameScene.Options game = null)
	{
		MainMenuWithFacebook(true, game);
		// The saved name becomes non-empty once sign-in has finished.
		Assert.True(Host.RunUntil(() => SaveData.GetFacebookName() != "", 2));
		Assert.True(MainMenuScene.Press("Facebook"));
		// The loading icon hides once the lobby's requests have all come back, failed or not (see
		// the failed-request test).
		Assert.True(Host.RunUntil(() => !FacebookMenu.Instance.m_LoadingIcon.active, 5));
		return FacebookMenu.Instance;
	}

	/// <summary>
	/// Reads component T from row i of a scroll list; the rows are instances of the prefabs
	/// MainMenuScene builds.
	/// </summary>
	static T Row<T>(UIScrollList list, int i) where T : Component { return list.GetItem(i).GetComponent<T>(); }

	/// <summary>
	/// Renders a list as one string with rows joined by " | ". Race rows give name, banner and
	/// score; friend-picker rows give name and challenge text; any other row is taken as a
	/// high-score row. An empty score leaves a trailing space, as in "YOU WON ".
	/// </summary>
	static string Rows(UIScrollList list)
	{
		return string.Join(" | ", Enumerable.Range(0, list.Count).Select(i => {
			FriendButton f = Row<FriendButton>(list, i);
			CurrentRaceButton r = f as CurrentRaceButton;
			ChallengerButton c = f as ChallengerButton;
			return f.m_FriendName.Text + " " + (r != null ? r.m_StatusBannerText.Text + " " + r.m_Score.Text : c != null ? c.m_ChallengeText.Text : ((HighScoreButton)f).m_Score.Text);
		}));
	}

	[Fact]
	public void TheServersRowsAreReadIntoFriendsScoresAndChallenges()
	{
		// Seeds one challenge of each kind: received from Bob, sent to Cat, sent to Bob and
		// answered, sent to Cat and forfeited, one answered and then cleared by the player, and
		// one between Cat and Bob alone. The last two must appear nowhere.
		ScoreServer s = Start();
		s.RecordRun(Me, 800, 50, null, null);
		int received = s.RecordRun(Bob, 300, 20, Me, null).Id;
		int sent = s.RecordRun(Me, 600, 25, Cat, null).Id;
		int answered = s.RecordRun(Me, 700, 35, Bob, null).Id;
		s.RecordRun(Bob, 650, 30, null, answered.ToString());
		int forfeited = s.RecordRun(Me, 750, 45, Cat, null).Id;
		s.Forfeit(Cat, forfeited.ToString());
		int cleared = s.RecordRun(Me, 100, 5, Bob, null).Id;
		s.RecordRun(Bob, 50, 5, null, cleared.ToString());
		s.ClearFinished(Me, cleared.ToString());
		s.RecordRun(Cat, 10, 1, Bob, null);
		OpenLobby();

		// Bob reads 650 because his answer run counts as a run and beats his 500. Cat's challenge
		// run of 10 leaves her 1500. Dan, with no runs, reads -1.
		Assert.Equal(new[] { "Bob Brown 650", "Cat Cole 1500", "Dan Dee -1" },
			Enumerable.Range(0, FacebookFriends.GetFriendCount()).Select(i => FacebookFriends.GetFriendName(i) + " " + FacebookFriends.GetFriendScore(i)));
		// 800 stays the player's best because the challenge runs of 600, 700, 750 and 100 are all
		// lower.
		Assert.Equal(800, FacebookFriends.m_MyHighScore);
		// Field order: id, challenger, challenged, the challenger's distance and votes, then the
		// answer's distance and votes.
		Func<FacebookFriends.FBChallenge, string> text = c => string.Join(",", c.ChallengeID, c.ChallengerFBID, c.AgainstFBID, c.ChallengerDistance, c.ChallengerVotes, c.AgainstDistance, c.AgainstVotes);
		// An unanswered challenge carries 0 in both answer fields.
		Assert.Equal(new[] { received + ",2,1,300,20,0,0" }, FacebookFriends.receivedChallenges.Select(text));
		Assert.Equal(new[] { sent + ",1,3,600,25,0,0" }, FacebookFriends.sentChallenges.Select(text));
		// A forfeit reads -1 in both answer fields, unlike the 0 of an unanswered challenge.
		Assert.Equal(new[] { answered + ",1,2,700,35,650,30", forfeited + ",1,3,750,45,-1,-1" }, FacebookFriends.respondedChallenges.Select(text));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheHighScoresListFriendsWhoPlayInScoreOrderWithThePlayersOwnRow()
	{
		// The player's best: first, between, tied (after the friend), last, last with every friend
		// scored, none.
		foreach (var (mine, danPlays, rows) in new[] {
			(2000, false, "* Me * 2,000 | Cat C. 1,500 | Bob B. 500"),
			(800, false, "Cat C. 1,500 | * Me * 800 | Bob B. 500"),
			(500, false, "Cat C. 1,500 | Bob B. 500 | * Me * 500"),
			(100, false, "Cat C. 1,500 | Bob B. 500 | * Me * 100"),
			(100, true, "Cat C. 1,500 | Bob B. 500 | Dan D. 200 | * Me * 100"),
			(-1, false, "Cat C. 1,500 | Bob B. 500") })
		{
			// Each pass starts over with Start and a new lobby, so no case sees another's runs.
			ScoreServer s = Start();
			// -1 stands for no run: the player then has no score and no row of their own.
			if (mine >= 0) s.RecordRun(Me, mine, 10, null, null);
			if (danPlays) s.RecordRun(Dan, 200, 10, null, null);
			FacebookMenu lobby = OpenLobby();
			// High-score rows show first name and initial, scores with thousand separators, and
			// the player's row as "* Me *"; Dan appears only in the pass where he has a run.
			Assert.Equal(rows, Rows(lobby.m_HighScoreList));
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AFailedRequestStillMakesTheLobbyAndTheNextVisitReadsItAllAnew()
	{
		// races lists the received, sent and responded rows in that order; scores puts the
		// player's 800 between Cat and Bob.
		const string races = "Bob B. CHALLENGED 300 | Cat C. PENDING 600 | Bob B. YOU WON ", scores = "Cat C. 1,500 | * Me * 800 | Bob B. 500";
		// Each pass breaks one request and states which race rows and high-score rows must survive
		// it.
		foreach (var (failing, racesLeft, scoresLeft) in new[] {
			("friendScoresURL", races, ""),
			("receivedChallengesURL", "Cat C. PENDING 600 | Bob B. YOU WON ", scores),
			("sentChallengesURL", "Bob B. CHALLENGED 300 | Bob B. YOU WON ", scores),
			("respondedChallengesURL", "Bob B. CHALLENGED 300 | Cat C. PENDING 600", scores),
			("friends", "", "* Me * 800") })
		{
			ScoreServer s = Start();
			s.RecordRun(Me, 800, 50, null, null);
			s.RecordRun(Bob, 300, 20, Me, null);
			s.RecordRun(Me, 600, 25, Cat, null);
			// The inner call sends the player's 700 challenge to Bob first; its id is then used
			// for Bob's answer of 400, which makes the YOU WON row.
			s.RecordRun(Bob, 400, 30, null, s.RecordRun(Me, 700, 35, Bob, null).Id.ToString());
			MainMenuWithFacebook(true);
			// Every name except "friends" is a public URL field of FacebookHelper. For "friends",
			// GetField returns null and the Facebook friend request is made to fail through
			// GraphRequestsFail instead.
			var url = typeof(FacebookHelper).GetField(failing);
			// The working URL is kept so the second visit can put it back.
			string working = (string)url?.GetValue(FacebookHelper.Instance);
			// The replacement address can't be reached, so only that one request fails.
			url?.SetValue(FacebookHelper.Instance, "http://score-host.invalid/list.php?");
			Assert.True(Host.RunUntil(() => SaveData.GetFacebookName() != "", 2));
			// Set only after sign-in has finished, so that sign-in itself still succeeds.
			FacebookAndroid.GraphRequestsFail = url == null;
			Assert.True(MainMenuScene.Press("Facebook"));
			FacebookMenu lobby = FacebookMenu.Instance;
			// The failing name serves as the assertion message, showing which pass broke.
			Assert.True(Host.RunUntil(() => !lobby.m_LoadingIcon.active, 5), failing);
			// A failed score request empties the high-score list, a failed challenge request drops
			// only its own rows, and a failed friend request empties the races and keeps only the
			// player's row.
			Assert.Equal(racesLeft, Rows(lobby.m_ScrollList));
			Assert.Equal(scoresLeft, Rows(lobby.m_HighScoreList));
			// The friend-request failure is not undone, so that pass stops here.
			if (url == null) continue;

			url.SetValue(FacebookHelper.Instance, working);
			// Leaving and reopening the lobby requests everything again; the wait below also needs
			// three race rows, so it can't pass on the first visit's state.
			Assert.True(MainMenuScene.Press("FacebookBack"));
			Assert.True(MainMenuScene.Press("Facebook"));
			Assert.True(Host.RunUntil(() => !lobby.m_LoadingIcon.active && lobby.m_ScrollList.Count == 3, 5), failing);
			Assert.Equal(races, Rows(lobby.m_ScrollList));
			Assert.Equal(scores, Rows(lobby.m_HighScoreList));
			Assert.Empty(Host.Exceptions);
		}
	}

	/// <summary>
	/// Finds a UIButton below root by name, inactive ones included, and is used to tap it directly
	/// without the AcceptsInput check that MainMenuScene.Press makes.
	/// </summary>
	static UIButton Button(Component root, string name) { return root.GetComponentsInChildren<UIButton>(true).First(b => b.name == name); }

	[Fact]
	public void ARaceIsWonOnlyPastTheFriendsDistanceAndAForfeitPaysNothing()
	{
		ScoreServer s = Start();
		// Mia ran 700 in each; Bob answered 650, then 900; Cat answered 700, then forfeited.
		string[] ids = new[] { Bob, Cat, Bob, Cat }.Select(f => s.RecordRun(Me, 700, 35, f, null).Id.ToString()).ToArray();
		s.RecordRun(Bob, 650, 30, null, ids[0]);
		s.RecordRun(Cat, 700, 60, null, ids[1]);
		s.RecordRun(Bob, 900, 80, null, ids[2]);
		s.Forfeit(Cat, ids[3]);
		FacebookMenu lobby = OpenLobby();
		// Cat's 700 ties the player's 700 and counts as a loss, so a win needs a strictly longer
		// distance. The forfeited race lists as YOU WON, yet its results below say FORFEITED.
		Assert.Equal("Bob B. YOU WON  | Cat C. YOU LOST  | Bob B. YOU LOST  | Cat C. YOU WON ", Rows(lobby.m_ScrollList));

		ResultsPopup results = lobby.m_ResultsPopup;
		// A running total of saved votes; each pass adds what it paid.
		int total = SaveData.LoadTotalVotes();
		// A win pays the votes of the friend's answer (30 for the 650 run). A loss or a forfeit
		// pays nothing, and a forfeit shows --- as the friend's score.
		foreach (var (banner, friend, paid) in new[] { ("YOU WON", "650", 30), ("YOU LOST", "700", 0), ("YOU LOST", "900", 0), ("FORFEITED", "---", 0) })
		{
			// Always row 0: closing the results clears that race, which then leaves the list and
			// brings the next one up.
			string id = Row<CurrentRaceButton>(lobby.m_ScrollList, 0).m_ChallengeID;
			Row<CurrentRaceButton>(lobby.m_ScrollList, 0).m_RaceButton.Press();
			Host.RunSeconds(0.3f);
			// The panel slides to y 0 to show and back to its parked 1500 when closed; 0.3 seconds
			// let each slide finish.
			Assert.Equal(0, results.transform.localPosition.y, 2);
			Assert.Equal(new[] { banner, "700", friend }, new[] { results.m_BannerText.Text, results.m_YourScoreText.Text, results.m_FriendScoreText.Text });
			// The brag button and the win text show together, and only when votes were paid.
			Assert.Equal(paid > 0, results.m_BragButton.active && results.m_WinVotesText.gameObject.active);
			Assert.Equal(total += paid, SaveData.LoadTotalVotes());
			if (paid > 0) Assert.Equal("YOU WIN " + paid, results.m_WinVotesText.Text);

			// Tapping outside the panel closes it, and closing is what clears the challenge on the
			// server.
			Button(results, "InputBlocker").Press();
			Host.RunSeconds(0.3f);
			Assert.Equal(1500, results.transform.localPosition.y, 2);
			Assert.True(ScoreServer.Local.Challenges.Single(c => c.Id.ToString() == id).Cleared);
		}
		Assert.Equal(0, lobby.m_ScrollList.Count);
		Assert.Empty(FacebookFriends.respondedChallenges);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void J28_ConnectingFromTheMainMenuFillsTheLobbyAndLoggingOutClearsIt()
	{
		ScoreServer s = Start();
		s.RecordRun(Me, 800, 50, null, null);
		s.RecordRun(Bob, 300, 20, Me, null);
		s.RecordRun(Me, 600, 25, Cat, null);
		s.RecordRun(Bob, 400, 30, null, s.RecordRun(Me, 700, 35, Bob, null).Id.ToString());
		s.RecordRun(Cat, 900, 60, null, s.RecordRun(Me, 750, 45, Cat, null).Id.ToString());
		// With Facebook disabled, pressing its button asks first and signs in only after Yes.
		MainMenuWithFacebook(false);
		Assert.True(MainMenuScene.Press("Facebook"));
		Assert.False(FacebookAndroid.LoggedIn);
		Assert.True(MainMenuScene.Press("Yes"));
		FacebookMenu lobby = FacebookMenu.Instance;
		Assert.True(Host.RunUntil(() => !lobby.m_LoadingIcon.active, 5));

		Assert.True(SaveData.GetFacebookEnabled());
		Assert.Equal(new[] { Me, "Mia Moss" }, new[] { SaveData.GetFacebookID(), SaveData.GetFacebookName() });
		ScoreServer.Player me = s.GetPlayer(Me);
		// Signing in records the user's name, email and locale on the score server.
		Assert.Equal(new[] { "Mia Moss", "mia@example.org", "en_US" }, new[] { me.Name, me.Email, me.Country });
		// One row of each kind: the received 300, the pending 600 sent, a win (700 against 400)
		// and a loss (750 against 900).
		Assert.Equal("Bob B. CHALLENGED 300 | Cat C. PENDING 600 | Bob B. YOU WON  | Cat C. YOU LOST ", Rows(lobby.m_ScrollList));
		Assert.Equal("Cat C. 1,500 | * Me * 800 | Bob B. 500", Rows(lobby.m_HighScoreList));
		Assert.True(lobby.m_ScrollList.gameObject.active && lobby.m_HighScoreList.gameObject.active);

		// Log out from the options menu: the lists are emptied and the lobby closes.
		Assert.True(MainMenuScene.Press("Options"));
		Assert.True(MainMenuScene.Press("FacebookLogout"));
		Assert.True(MainMenuScene.Press("Yes"));
		Host.RunFrames(2);
		Assert.False(FacebookAndroid.LoggedIn || SaveData.GetFacebookEnabled());
		// The two are concatenated, so both the id and the name must be empty.
		Assert.Equal("", SaveData.GetFacebookID() + SaveData.GetFacebookName());
		Assert.Equal(0, FacebookFriends.GetFriendCount());
		Assert.False(lobby.m_ScrollList.gameObject.active || lobby.m_HighScoreList.gameObject.active);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>Runs on pit chunks, with missions out of reach, in a Game scene reached from the menu.</summary>
	static readonly GameScene.Options Pits = new GameScene.Options {
		Chunks = new[] { GameScene.Piece.Votes | GameScene.Piece.Pit },
		Missions = new[] { (MissionTracker.MissionTypes.JumpMission, 100, 0), (MissionTracker.MissionTypes.CollectVotes, 1000, 0), (MissionTracker.MissionTypes.RunMiles, 5000, 0) } };

	/// <summary>Runs the game scene's run to its end, the results shown.</summary>
	static void RunToTheEnd()
	{
		// Player is read only once the Game level is loaded.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Game" && Player.IsDead, 30));
		// Four more seconds let the end-of-run screens appear.
		Host.RunSeconds(4f);
	}

	[Fact]
	public void J29_ChallengeAFriendWhoPlaysAndInviteOneWithoutTheGame()
	{
		ScoreServer s = Start();
		FacebookMenu lobby = OpenLobby(Pits);
		// The friend picker has one list, filled differently by Invite and by Challenge.
		UIScrollList friends = lobby.m_ChallengePopup.m_ScrollList;
		Assert.True(MainMenuScene.Press("InviteFriends"));
		Host.RunSeconds(0.5f);
		// Invite lists every friend: those with runs on the server read PLAY, and Dan, without
		// any, reads Invite.
		Assert.Equal("Bob B. PLAY | Cat C. PLAY | Dan D. Invite", Rows(friends));
		// Tapping Dan's row opens a feed dialog addressed to his id and logs the invite event.
		Row<UIListButton>(friends, 2).Press();
		Host.RunFrames(2);
		Assert.Equal(new[] { "feed", Dan }, new[] { FacebookAndroid.Dialogs.Single().Type, FacebookAndroid.Dialogs.Single().Parameters["to"] });
		Assert.Contains(FlurryAgent.Instance.Events, e => e.Name == "Facebook Invite Success");

		Assert.True(MainMenuScene.Press("ChallengeFriends"));
		Host.RunSeconds(0.5f);
		// Challenge lists only friends who play.
		Assert.Equal("Bob B. PLAY | Cat C. PLAY", Rows(friends));
		// Picking a friend starts a run in the Game scene registered with Pits.
		Row<UIListButton>(friends, 0).Press();
		RunToTheEnd();
		Assert.Equal("A challenge has been sent to Bob Brown", EndGameMenu.endGameMenu.m_StoreNotification.m_SpriteText.Text);
		// After a challenge run, the end menu offers the lobby instead of Play.
		Assert.True(EndGameMenu.endGameMenu.m_LobbyButton.active && !EndGameMenu.endGameMenu.m_PlayButton.active);
		ScoreServer.Challenge c = s.Challenges.Single();
		Assert.Equal(new[] { Me, Bob }, new[] { c.Challenger, c.Against });
		// The challenge carries the distance and votes of the run just made, read from its
		// tracker.
		Assert.Equal(new[] { Tracker.TrackerInstance.GetDistance(), Tracker.TrackerInstance.CurrentVotes }, new[] { c.Distance, c.Votes });
		// The challenge stays unanswered, and the active-challenge state is off once it has been
		// sent.
		Assert.False(c.Answered || FacebookFriends.IsChallengeActive);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void J29_AnswerARaceWinItsVotesBragAndChallengeAgain()
	{
		ScoreServer s = Start();
		// Bob's 10 is so short that the run beats it, so the result is a win paying his 20 votes.
		s.RecordRun(Bob, 10, 20, Me, null);
		FacebookMenu lobby = OpenLobby(Pits);
		int total = SaveData.LoadTotalVotes();
		Assert.Equal("Bob B. CHALLENGED 10", Rows(lobby.m_ScrollList));
		Row<CurrentRaceButton>(lobby.m_ScrollList, 0).m_RaceButton.Press();
		RunToTheEnd();

		int distance = Tracker.TrackerInstance.GetDistance();
		ResultsPopup results = UnityEngine.Object.FindObjectOfType<ResultsPopup>();
		Assert.Equal(0, results.transform.localPosition.y, 2);
		// Your score uses the "#,#" format, so a distance of 1234 reads "1,234".
		Assert.Equal(new[] { "YOU WON", distance.ToString("#,#"), "10", "YOU WIN 20" },
			new[] { results.m_BannerText.Text, results.m_YourScoreText.Text, results.m_FriendScoreText.Text, results.m_WinVotesText.Text });
		// Saved votes grow by the votes collected in the run plus the 20 won.
		Assert.Equal(total + Tracker.TrackerInstance.CurrentVotes + 20, SaveData.LoadTotalVotes());
		ScoreServer.Challenge c = s.Challenges.Single();
		// Answering stores the run's distance and votes on the server's challenge.
		Assert.True(c.Answered && c.AgainstDistance == distance && c.AgainstVotes == Tracker.TrackerInstance.CurrentVotes);

		Assert.True(MainMenuScene.Press("Brag"));
		Assert.True(MainMenuScene.Press("Yes"));
		Host.RunFrames(2);
		// The brag is the last Graph request made, a post to the player's feed.
		FacebookAndroid.GraphRequest post = FacebookAndroid.Requests.Last();
		Assert.Equal("me/feed", post.Path);
		Assert.StartsWith("I just beat Bob Brown in ", post.Parameters["message"]);
		Assert.Equal("FACEBOOK BRAG WAS SUCCESSFUL.\n", results.GetComponentInChildren<PopUp>().m_MainText.Text);
		Assert.True(MainMenuScene.Press("OK"));

		Assert.True(MainMenuScene.Press("ChallengeAgain"));
		Assert.Equal(Bob, FacebookFriends.GetChallengee());
		// !results uses Unity's destroyed-object check, which holds once the popup has gone with
		// the old scene.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Game" && !results, 2));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void J29_ForfeitARaceAndClearAFinishedOneToChallengeAgain()
	{
		ScoreServer s = Start();
		string received = s.RecordRun(Bob, 300, 20, Me, null).Id.ToString();
		string finished = s.RecordRun(Me, 700, 35, Cat, null).Id.ToString();
		s.RecordRun(Cat, 650, 30, null, finished);
		FacebookMenu lobby = OpenLobby(Pits);
		UIScrollList races = lobby.m_ScrollList;
		// Row 0 is the received challenge, so the forfeits below act on it.
		Assert.Equal("Bob B. CHALLENGED 300 | Cat C. YOU WON ", Rows(races));

		// Forfeit asks first: No keeps the race, Yes gives it up on the server.
		foreach (string answer in new[] { "No", "Yes" })
		{
			// Row 0 both times, because after No the received race is still first.
			Row<CurrentRaceButton>(races, 0).m_ForfeitButton.Press();
			Assert.Equal("Really forfeit?", UnityEngine.Object.FindObjectOfType<PopUp>().m_MainText.Text);
			Assert.True(MainMenuScene.Press(answer));
		}
		// After Yes and two frames, only the finished race is left in the list.
		Host.RunFrames(2);
		Assert.Equal("Cat C. YOU WON ", Rows(races));
		Assert.True(s.Challenges.Single(c => c.Id.ToString() == received).Forfeited);
		Assert.False(UnityEngine.Object.FindObjectOfType<PopUp>());

		// The finished race shows its results; Challenge again clears it and races Cat anew.
		Row<CurrentRaceButton>(races, 0).m_RaceButton.Press();
		Host.RunSeconds(0.3f);
		// The finished race opens the lobby's own results panel, with no run in between.
		ResultsPopup results = lobby.m_ResultsPopup;
		Assert.Equal(new[] { "YOU WON", "700", "650" }, new[] { results.m_BannerText.Text, results.m_YourScoreText.Text, results.m_FriendScoreText.Text });
		Assert.True(MainMenuScene.Press("ChallengeAgain"));
		// Challenge again picks the same friend, then clears the old race and starts a run.
		Assert.Equal(Cat, FacebookFriends.GetChallengee());
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Game", 2));
		Assert.True(s.Challenges.Single(c => c.Id.ToString() == finished).Cleared);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void WithFacebookOnButSignedOutTheFacebookButtonSignsInAnew()
	{
		Start();
		// Facebook is enabled but the sign-in made on load fails.
		MainMenuWithFacebook(true, null, true);
		Host.RunFrames(2);
		Assert.False(FacebookAndroid.LoggedIn);

		// With login allowed again, the Facebook button signs in and fills the lobby.
		FacebookAndroid.LoginFails = false;
		Assert.True(MainMenuScene.Press("Facebook"));
		// The wait also needs a high-score row, so the lists read below come from after the new
		// sign-in.
		Assert.True(Host.RunUntil(() => !FacebookMenu.Instance.m_LoadingIcon.active && FacebookMenu.Instance.m_HighScoreList.Count > 0, 5));
		// No own row, because the player has no run on the server.
		Assert.Equal("Cat C. 1,500 | Bob B. 500", Rows(FacebookMenu.Instance.m_HighScoreList));
		Assert.True(FacebookMenu.Instance.m_ScrollList.gameObject.active);
		Assert.Empty(Host.Exceptions);
	}
}
