using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static GameScene;

/// <summary>The host's part of the scene "MainMenu", shared by the tests: the menu with its buttons,
/// popups and panels, the store under MainMenu.m_StoreParent (a tab per category: Tab + FrontButton +
/// UIStateToggleBtn holding the category's item prefabs; the DescriptionScreen, the TabManager, the
/// on-sale banner), the character select list, the Facebook menu and the mission tracker, wired as the
/// scene would wire them. Every control is found by its object name (Control, Press). Art is blank.
/// Load registers the builder as the level "MainMenu" (with the levels it loads additively, and a bare
/// "LoadGameScene"; a test registers "Game" if it goes on) and loads it.</summary>
public static class MainMenuScene
{
	public class Options
	{
		/// <summary>Missions, three to a set, as in GameScene.Options.</summary>
		public (MissionTracker.MissionTypes, int, int)[] Missions = new GameScene.Options().Missions;
		/// <summary>Builds more of the scene (under the scene root "MainMenuScene") with the rest.</summary>
		public Action<Transform> Extra;
	}

	/// <summary>Item costs by category, in list order (the ids are the indices).</summary>
	public static readonly int[] CharacterCosts = { 0, 5000, 10000, 15000, 20000, 25000, 30000, 100000 };
	public static readonly int[] HatCosts = { 1000, 2000, 3000, 40000 };
	public static readonly int[] ShoeUpgradeCosts = { 1000, 2000, 4000, 8000 };
	public static readonly int[] ConsumableCosts = { 500, 500, 500, 500, 1000, 2500, 1500 };
	/// <summary>The BuyVotes tab: double votes (id 0) and the vote bundles (ids 1 to 5) with their votes.</summary>
	public static readonly int[] BundleVotes = { 0, 10000, 25000, 60000, 150000, 400000 };
	/// <summary>The on-sale item: the hat with this id, shown under OnSale.</summary>
	public const int SaleHat = 3;
	public static readonly string[] CharacterNames = { "Obama", "Gingrich", "Paul", "Romney", "Santorum", "Zombie Washington", "Franken Lincoln", "Hillary Clinton" };

	public static CharacterSelectMenu CharacterSelect;

	/// <summary>Points the score server at this machine, resets the plugins, then loads "MainMenu".</summary>
	public static void Load(Options options = null)
	{
		WebDB.sendScoreURL = ScoreServer.Local.Url("send_score");
		FlurryAgent.Reset();
		IABAndroid.Reset();
		StoreKitBinding.Reset();
		FacebookAndroid.Reset();
		Host.RegisterLevel("DoNotDestroy", Persistent);
		Host.RegisterLevel("MainMenuBackground", () => Obj("MainMenuBackground", null));
		Host.RegisterLevel("LoadGameScene", () => Add<LoadGameScene>("LoadGameScene", null).m_TutorialScreens = Obj("Tutorial", null));
		Host.RegisterLevel("MainMenu", () => Build(options ?? new Options()));
		Host.LoadLevel("MainMenu");
	}

	/// <summary>What the scene "DoNotDestroy" holds (loaded once a process, so built here when missing):
	/// the audio manager and the Facebook helper, its URLs on the score server stand-in (ScoreServer).</summary>
	static void Persistent()
	{
		if (!AudioManager.AudioManagerInstance)
		{
			AudioManager audio = Add<AudioManager>("AudioManager", null);
			audio.MusicSource = audio.gameObject.AddComponent<AudioSource>();
			audio.SoundEffectSource = audio.gameObject.AddComponent<AudioSource>();
			audio.MusicSource.playOnAwake = audio.SoundEffectSource.playOnAwake = false;
			audio.MenuMusic = new MusicLoop { Clip = new AudioClip("menu", 60f), Loop = true, LoopStart = 5f, LoopEnd = 55f };
			audio.GameMusic = new MusicLoop { Clip = new AudioClip("game", 60f), Loop = true, LoopStart = 5f, LoopEnd = 55f };
			foreach (var f in typeof(AudioManager).GetFields())
				if (f.FieldType == typeof(AudioClip)) f.SetValue(audio, new AudioClip(f.Name, 0.5f));
		}
		if (!FacebookHelper.Instance)
		{
			FacebookHelper fb = Add<FacebookHelper>("FacebookHelper", null);
			ScoreServer server = ScoreServer.Local;
			fb.logFBURL = server.Url("fb_connect"); fb.friendScoresURL = server.Url("friend_scores");
			fb.sentChallengesURL = server.Url("challenges_sent"); fb.receivedChallengesURL = server.Url("challenges_received");
			fb.respondedChallengesURL = server.Url("challenges_responded");
			fb.clearFinishedChallengeURL = server.Url("clear_finished_challenge"); fb.forfeitChallengeURL = server.Url("forfeit_challenge");
		}
	}

	public static void Build(Options o)
	{
		Persistent();
		// The GUI camera hits layer GUI (and untouched objects), not GUIClickThrough or Hidden.
		Add<UIManager>("UIManager", null).rayMask = ~((1 << 9) | (1 << 10));
		Camera cam = Add<Camera>("Camera", null, 0, 0, -500);
		cam.tag = "MainCamera";
		cam.orthographic = true; cam.orthographicSize = 160;
		Transform root = Obj("MainMenuScene", null).transform;
		BuildMissions(o, root);

		MainMenu m = Add<MainMenu>("MainMenu", root);
		Transform t = m.transform;
		m.m_Logo = Obj("Logo", t, 0, 100);
		m.m_MenuBG = Add<SimpleSprite>("MenuBG", t).gameObject;
		foreach (string b in new[] { "Play:OnPlayButtonPressed", "Store:OnStoreButtonPressed", "Options:OptionsClicked", "Stats:StatsClicked",
			"Popout:PopoutMenuClicked", "Missions:OnMissionsButtonPressed", "Facebook:OnFacebookButtonPressed" })
			m.MainMenuButtonsToDisable.Add(Button(b.Split(':')[0], t, m, b.Split(':')[1]).gameObject);
		m.m_RateThisBackground = Add<SimpleSprite>("RateThisBackground", t).gameObject;
		m.m_RateThisButton = Button("RateThis", t, m, "OnRateThisClicked").gameObject;
		m.m_Transparent = Add<UIButton>("Transparent", t, 0, 0, -50).gameObject;

		m.optionsMenu = Obj("OptionsMenu", root, 0, 800);
		m.m_MusicBtn = Toggle("Music", m.optionsMenu.transform, m, "ToggleMusic");
		m.m_SFXBtn = Toggle("SFX", m.optionsMenu.transform, m, "ToggleSFX");
		Button("ReDownloadTransactions", m.optionsMenu.transform, m, "RetransferPurchaseClicked");
		Button("FacebookLogout", m.optionsMenu.transform, m, "OnFacebookLogoutPressed");
		m.popoutMenu = Obj("PopoutMenu", root, -240, 0);
		foreach (string b in new[] { "Help:HelpClicked", "News:OnNewsButtonPressed", "Elected:OnElectedButtonPressed", "Credits:OnCreditsButtonPressed",
			"Awards:OnAwardsButtonPressed", "OpenFeint:OnOpenFeintClicked" })
			Button(b.Split(':')[0], m.popoutMenu.transform, m, b.Split(':')[1]);
		m.MainMenuButtonsToDisable.Add(m.optionsMenu);
		m.MainMenuButtonsToDisable.Add(m.popoutMenu);

		// Stats: off screen to the right until opened.
		m.StatsMenu = Add<UIButton>("StatsMenu", root, 275, 0);
		StatsMenu stats = m.StatsMenu.gameObject.AddComponent<StatsMenu>();
		stats.BestDistanceText = Add<SpriteText>("BestDistance", m.StatsMenu.transform);
		stats.BestVotesText = Add<SpriteText>("BestVotes", m.StatsMenu.transform);
		stats.TotalDistanceText = Add<SpriteText>("TotalDistance", m.StatsMenu.transform);
		stats.TotalVotesText = Add<SpriteText>("TotalVotes", m.StatsMenu.transform);
		stats.TotalGamesPlayed = Add<SpriteText>("TotalGames", m.StatsMenu.transform);
		Button("StatsBack", m.StatsMenu.transform, m, "StatsBackButtonPressed");
		m.StatsMenu.gameObject.SetActiveRecursively(false);

		m.GoalsMenu = Goals("GoalsMenu", root, m, "GoalsBackButtonPressed");
		m.GoalsMenu.transform.localPosition = new Vector3(0, 800, 0);
		m.GoalsMenu.gameObject.SetActiveRecursively(false);

		// Help: two panes, the last one final.
		m.m_HelpScreens = Obj("HelpScreens", root);
		for (int i = 0; i < 2; i++)
		{
			TutorialPane pane = Add<TutorialPane>("HelpPane" + i, m.m_HelpScreens.transform, 0, 0, -i);
			pane.isFinalPane = i == 1;
			Button("HelpNext" + i, pane.transform, pane, "OnPress");
		}
		LoadingScreen loading = Add<LoadingScreen>("LoadingScreen", root);
		loading.m_Text = Add<SpriteText>("Tip", loading.transform);
		loading.m_PotentialTips = new List<string> { "Tip one", "Tip two" };
		m.m_LoadingScreen = loading.gameObject;

		// Credits: the scrolling group and the drag area, shown by the Credits button.
		CreditsGroup group = Add<CreditsGroup>("CreditsGroup", root);
		group.headers = Add<SpriteText>("Headers", group.transform);
		group.names = Add<SpriteText>("Names", group.transform);
		group.website = Add<SpriteText>("Website", group.transform);
		group.credits = Add<Credits>("Credits", group.transform);
		group.credits.CreditsGroup = Obj("Lines", group.credits.transform).transform;
		group.credits.Height = 1200;
		UIButton drag = Add<UIButton>("CreditsDrag", group.transform);
		drag.gameObject.AddComponent<CreditsControl>().creditsParent = group.gameObject;
		Button("CreditsClose", group.transform, m, "CloseCredits");
		m.credits = group.gameObject;
		group.gameObject.SetActiveRecursively(false);

		m.m_ConfirmPopupPrefab = Popup("ConfirmPopup", true);
		m.m_OkPopupPrefab = Popup("OkPopup", false);
		m.m_ConfirmPopup_MoreText_Prefab = Popup("ConfirmPopupMoreText", true);
		m.m_OkPopup_MoreText_Prefab = Popup("OkPopupMoreText", false);
		m.m_StatusPopup_NoButtons_Prefab = Popup("StatusPopup", null);
		m.m_FacebookPopup = Popup("FacebookPopup", true);

		m.m_FacebookMenu = BuildFacebookMenu(root);
		m.m_StoreParent = Obj("StoreParent", root);
		BuildStore(m.m_StoreParent.transform);
		CharacterSelect = BuildCharacterSelect(root, m);
		if (o.Extra != null) o.Extra(root);
	}

	static void BuildMissions(Options o, Transform root)
	{
		MissionTracker missions = Add<MissionTracker>("Missions", root);
		missions.missionLists = new MissionTracker.MissionList[o.Missions.Length / 3];
		for (int i = 0; i < o.Missions.Length; i++)
		{
			var (type, p1, p2) = o.Missions[i];
			MissionEntry e = Add<MissionEntry>("Mission" + i, missions.transform);
			e.missionType = type; e.intParameter1 = p1; e.intParameter2 = p2;
			MissionTracker.MissionList list = missions.missionLists[i / 3] ?? (missions.missionLists[i / 3] = new MissionTracker.MissionList());
			if (i % 3 == 0) list.mission1 = e; else if (i % 3 == 1) list.mission2 = e; else list.mission3 = e;
		}
	}

	/// <summary>The Facebook lobby: its race and high-score lists and their row prefabs, loading icon,
	/// logged-in name and icon, buttons, the friend picker (ChallengePopup) and the results panel.</summary>
	static FacebookMenu BuildFacebookMenu(Transform root)
	{
		FacebookMenu f = Add<FacebookMenu>("FacebookMenu", root);
		f.m_ScrollList = Add<UIScrollList>("RaceList", f.transform);
		f.m_HighScoreList = Add<UIScrollList>("HighScoreList", f.transform);
		f.m_LoadingIcon = Obj("LoadingIcon", f.transform);
		f.m_LoggedInText = Add<SpriteText>("LoggedInName", f.transform);
		f.m_LoggedInTextShadow = Add<SpriteText>("LoggedInNameShadow", f.transform);
		f.m_LoggedInIcon = Add<SimpleSprite>("LoggedInIcon", f.transform);
		Button("FacebookBack", f.transform, f, "BackClicked");
		Button("FacebookStore", f.transform, f, "StoreClicked");
		f.m_CurrentRaceHeader = Obj("RaceHeader", f.transform);
		Button("ChallengeFriends", f.transform, f, "ChallengeFriendsClicked");
		Button("InviteFriends", f.transform, f, "InviteFriendsClicked");
		f.m_CurrentRacePrefab = RaceRow();
		HighScoreButton score = Row<HighScoreButton>("HighScoreRow");
		score.m_Score = Add<SpriteText>("Score", score.transform);
		f.m_HighScorePrefab = score.gameObject;

		// The friend picker and the results panel, parked above the screen.
		ChallengePopup c = Add<ChallengePopup>("ChallengePopup", f.transform, 0, 1500);
		c.m_InputBlocker = Button("ChallengeInputBlocker", c.transform, c, "InputBlockerClicked").gameObject;
		c.m_ScrollList = Add<UIScrollList>("FriendList", c.transform);
		c.m_Title = Add<SpriteText>("Title", c.transform);
		ChallengerButton friend = Row<ChallengerButton>("FriendRow");
		friend.m_ChallengeText = Add<SpriteText>("ChallengeText", friend.transform);
		friend.m_BackgroundSprite = Add<SimpleSprite>("Background", friend.transform);
		c.m_FriendButtonPrefab = friend.gameObject;
		f.m_ChallengePopup = c;
		f.m_ResultsPopup = ResultsPopup(Obj("ResultsPopup", f.transform, 0, 1500));
		return f;
	}

	/// <summary>A race row: the race button (Clicked), the forfeit button, the status banner, texts.</summary>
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

	/// <summary>A lobby list row prefab: its list button (a tap calls Clicked, but on race rows, whose
	/// race button does), friend name and icon.</summary>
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

	// ---- the store ----

	static void BuildStore(Transform parent)
	{
		Store s = Add<Store>("Store", parent);
		Transform t = s.transform;
		s.m_Banner = Obj("Banner", t, 0, 300);
		s.m_BannerText = Add<SpriteText>("BannerText", s.m_Banner.transform);
		s.m_BannerShadowText = Add<SpriteText>("BannerShadowText", s.m_Banner.transform);
		s.m_BannerIcon = Add<SimpleSprite>("BannerIcon", s.m_Banner.transform);
		s.m_BannerIcon.gameObject.AddComponent<MeshFilter>();
		s.m_BannerIcons = Enum.GetNames(typeof(Store.StoreState)).Select((n, i) => new Texture2D(64 + i, 32) { name = n }).ToList();
		s.m_VoteText = Add<SpriteText>("VoteText", t);
		s.m_VoteTextShadow = Add<SpriteText>("VoteTextShadow", t);
		s.m_VotesButton = Button("Votes", t, s, "GoToBuyVotes");
		s.m_ScrollListBackground = Add<UIButton>("ScrollListBackground", t);
		s.m_ScrollList = Add<UIScrollList>("StoreList", t, -100, 100);
		s.m_ItemHighlight = Obj("ItemHighlight", t, 0, 1000);
		s.m_TopLine = Obj("TopLine", t);
		s.m_BackButton = Button("StoreBack", t, s, "BackClicked").gameObject;
		Button("StorePlay", t, s, "PlayClicked");
		s.m_BrownShoesMaterial = Mat("BrownShoes");
		s.m_RightSideBackground = BuildDescriptionScreen(t, s);

		Shoe[] shoes = { MakeShoe<DoubleVote>("DoubleVote", 0), MakeShoe<MagnetShoe>("Magnet", 1), MakeShoe<TripleShield>("TripleShield", 2), MakeShoe<DoubleJumpShoe>("DoubleJump", 3) };
		string[] effects = { "Double Vote", "Magnet", "Triple Shield", "Double Jump" };
		var items = new Dictionary<Store.StoreState, List<StoreItem>> {
			{ Store.StoreState.Characters, CharacterCosts.Select((c, i) => Item<StoreItem>(CharacterNames[i], i, c, SaveData.EquipType.Character, "Run the campaign as " + CharacterNames[i] + ", a candidate with a plan for every voter")).ToList() },
			{ Store.StoreState.Shoes, shoes.Select((sh, i) => (StoreItem)Upgrade(effects[i], sh)).ToList() },
			{ Store.StoreState.Themes, new List<StoreItem>() },
			{ Store.StoreState.Accessories, HatCosts.Select((c, i) => Item<StoreItem>("Hat " + i, i, c, SaveData.EquipType.Hat, "A hat for the trail")).ToList() },
			{ Store.StoreState.BuyVotes, BundleVotes.Select((v, i) => Monetary(i, v)).ToList() },
			{ Store.StoreState.Utilities, ConsumableCosts.Select((c, i) => Item<ConsumableStoreItem>(((Consumable)i).ToString(), i, c, SaveData.EquipType.None, "One " + (Consumable)i + " to use in a run")).ToList<StoreItem>() },
			{ Store.StoreState.OnSale, new List<StoreItem> { Item<StoreItem>("Hat " + SaleHat, SaleHat, HatCosts[SaleHat] / 2, SaveData.EquipType.Hat, "A hat for the trail, on sale") } },
		};

		TabManager tabs = Add<TabManager>("Tabs", t);
		foreach (var kv in items)
		{
			Tab tab = Add<Tab>("Tab" + kv.Key, tabs.transform, 100 * tabs.m_Tabs.Count, 355);
			UIStateToggleBtn toggle = tab.gameObject.AddComponent<UIStateToggleBtn>();
			toggle.scriptWithMethodToInvoke = tab; toggle.methodToInvoke = "TabClicked";
			FrontButton front = tab.gameObject.AddComponent<FrontButton>();
			front.m_Objects = kv.Value;
			tab.m_State = kv.Key;
			tab.m_Connector = Add<UIStateToggleBtn>("Connector", tab.transform);
			tabs.m_Tabs.Add(tab);
			if (kv.Key == Store.StoreState.Characters) s.m_CharacterButton = front;
			if (kv.Key == Store.StoreState.BuyVotes) s.m_BuyVotesButton = front;
		}
		s.m_OnSaleItem = Add<OnSaleItem>("OnSaleBanner", t, 200, 300);
		s.m_OnSaleItem.m_ItemState = Store.StoreState.OnSale;
		s.m_OnSaleItem.m_FrontButton = tabs.m_Tabs.First(b => b.m_State == Store.StoreState.OnSale).GetComponent<FrontButton>();
		Button("OnSaleButton", s.m_OnSaleItem.transform, s.m_OnSaleItem, "BannerClicked");
	}

	static DescriptionScreen BuildDescriptionScreen(Transform parent, Store s)
	{
		DescriptionScreen d = Add<DescriptionScreen>("DescriptionScreen", parent, 150, 0);
		Transform t = d.transform;
		d.m_Player = Obj("StorePlayer", t, 0, -17);
		d.m_CharacterPrefabs = CharacterNames.Select(n => President()).ToArray();
		d.m_BuyButton = Button("Buy", t, s, "PurchaseClicked").gameObject;
		d.m_EquipButton = Button("Equip", t, s, "EquipClicked").gameObject;
		d.m_CostText = Add<SpriteText>("Cost", t);
		d.m_DescText1 = Add<SpriteText>("Desc1", t);
		d.m_DescText2 = Add<SpriteText>("Desc2", t);
		d.m_DescText3 = Add<SpriteText>("Desc3", t);
		d.m_ShoeLevelBar = Bar("ShoeLevelBar", t);
		d.m_Requesting = Obj("Requesting", t);
		d.m_PopularityIncreased = Obj("PopularityIncreased", t);
		d.m_ConfirmPurchaseScreen = Obj("ConfirmPurchaseScreen", t, 0, 0, -60);
		Button("ConfirmPurchaseOK", d.m_ConfirmPurchaseScreen.transform, d, "ConfirmPurchaseOKClicked");
		d.m_NotEnoughVotesScreen = Obj("NotEnoughVotesScreen", t, 0, 0, -60);
		Button("NotEnoughVotesBuy", d.m_NotEnoughVotesScreen.transform, d, "NotEnoughVotesBuyClicked");
		Button("NotEnoughVotesCancel", d.m_NotEnoughVotesScreen.transform, d, "NotEnoughVotesCancelClicked");
		d.m_FirstTimeBlockedScreen = Obj("FirstTimeBlockedScreen", t, 0, 0, -60);
		Button("FirstTimeBlockedOK", d.m_FirstTimeBlockedScreen.transform, d, "FirstTimeBlockedOKClicked");
		return d;
	}

	/// <summary>A list item prefab: the container a tap selects through, and the item's icons and texts.</summary>
	static T Item<T>(string name, int id, int cost, SaveData.EquipType equip, string description) where T : StoreItem
	{
		GameObject go = Host.CreatePrefab("Item " + name);
		UIListItemContainer c = go.AddComponent<UIListItemContainer>();
		T item = go.AddComponent<T>();
		c.scriptWithMethodToInvoke = item; c.methodToInvoke = "ItemClicked";
		item.m_ItemName = name; item.m_ID = id; item.m_Cost = cost; item.m_EquipType = equip; item.m_Description = description;
		item.m_NotPurchasedIcon = Add<UIButton>("NotPurchased", go.transform);
		item.m_PurchasedIcon = Add<UIButton>("Purchased", go.transform);
		item.m_NameText = Add<SpriteText>("Name", go.transform);
		item.m_CostText = Add<SpriteText>("Cost", go.transform);
		item.m_VoteIcon = Obj("VoteIcon", go.transform);
		item.m_NewIcon = Obj("NewIcon", go.transform);
		item.m_EquipIcon = Obj("EquipIcon", go.transform);
		return item;
	}

	static StoreItem Monetary(int id, int votes)
	{
		StoreItem item = Item<StoreItem>(id == 0 ? "Double Votes" : votes.ToString("#,#") + " Votes", id, 0, SaveData.EquipType.None,
			id == 0 ? "Every vote counts twice in every run" : "Add " + votes.ToString("#,#") + " votes");
		item.gameObject.AddComponent<MonetaryItem>().m_Amount = votes;
		return item;
	}

	static UpgradableStoreItem Upgrade(string effect, Shoe shoe)
	{
		UpgradableStoreItem u = Item<UpgradableStoreItem>(effect + " Shoes", shoe.ShoeID, 0, SaveData.EquipType.None, effect);
		u.m_ShoeType = (_Global.ShoeTypes)shoe.ShoeID;
		u.m_ShoePrefab = shoe;
		u.m_UpgradeCosts = ShoeUpgradeCosts.ToArray();
		u.m_LevelBar = Bar("LevelBar", u.transform);
		return u;
	}

	/// <summary>A shoe prefab as the game scene has it (the same durations by level).</summary>
	static Shoe MakeShoe<T>(string name, int id) where T : Shoe
	{
		T s = Host.CreatePrefab(name + "Shoe").AddComponent<T>();
		s.Duration = new[] { 10f, 12f, 14f, 16f, 18f, 20f };
		s.ShoeID = id; s.SwapMaterial = Mat(name); s.DropMaterial = Mat(name + "Drop");
		return s;
	}

	static LevelBar Bar(string name, Transform parent)
	{
		LevelBar bar = Add<LevelBar>(name, parent);
		bar.m_Bars = Enumerable.Range(0, 4).Select(i => Obj("Segment" + i, bar.transform)).ToArray();
		return bar;
	}

	// ---- character select ----

	static CharacterSelectMenu BuildCharacterSelect(Transform root, MainMenu m)
	{
		CharacterSelectMenu c = Add<CharacterSelectMenu>("CharacterSelect", root);
		c.MainMenuObject = m;
		c.CharacterSelectBackground = Add<UIButton>("CharacterSelectBackground", c.transform, 0, -400);
		Slide(c.CharacterSelectBackground.gameObject, "MoveUp", "MoveDown", 0, -400);
		c.CharacterSelectList = Add<UIScrollList>("CharacterSelectList", c.transform, 0, -400);
		c.CharacterSelectList.orientation = UIScrollList.ORIENTATION.HORIZONTAL;
		Slide(c.CharacterSelectList.gameObject, "MoveUp", "MoveDown", 0, -400);
		c.CharacterSelectList.prefabItems = CharacterNames.Select(n => {
			GameObject go = Host.CreatePrefab("CharacterSelect - " + n);
			go.AddComponent<UIListItemContainer>();
			Add<UIListButton>("Bust - Purchased", go.transform);
			Add<UIListButton>("Bust - Not Purchased", go.transform);
			return go;
		}).ToArray();
		c.Lights = Enumerable.Range(0, 2).Select(i => Obj("Light" + i, c.transform)).ToList();
		foreach (GameObject light in c.Lights) Slide(light, "LightOn", "LightOff", 1, 0);
		c.CharacterDescriptionText = Add<SpriteText>("CharacterDescription", c.transform);
		c.m_PlayButton = Button("CharacterPlay", c.transform, c, "PlayPressed").gameObject;
		Button("BuyMoreCandidates", c.transform, c, "BuyMoreCandidatesPressed");
		Button("CharacterSelectBack", c.transform, c, "OnBackClicked");
		m.MainMenuButtonsToDisable.Add(Button("Candidates", m.transform, c, "OnCandidatesClicked").gameObject);
		return c;
	}

	/// <summary>Two tweens on an object: one to local y "on", one back to "off" (lights fade instead).</summary>
	static void Slide(GameObject go, string show, string hide, float on, float off)
	{
		bool fade = show == "LightOn";
		foreach (var (name, v) in new[] { (show, on), (hide, off) })
		{
			iTweenEvent e = go.AddComponent<iTweenEvent>();
			e.tweenName = name;
			e.type = fade ? iTweenEvent.TweenType.FadeTo : iTweenEvent.TweenType.MoveTo;
			e.Values = new Dictionary<string, object> { { fade ? "alpha" : "y", v }, { "time", 0.5f }, { "islocal", true } };
		}
	}

	// ---- small helpers ----

	/// <summary>A popup prefab: its text and its Yes and No buttons (yesNo true), OK button (false) or none (null).</summary>
	static PopUp Popup(string name, bool? yesNo)
	{
		PopUp p = Host.CreatePrefab(name).AddComponent<PopUp>();
		p.m_MainText = Add<SpriteText>("Text", p.transform);
		if (yesNo == true) { Button("Yes", p.transform, p, "YesClicked"); Button("No", p.transform, p, "NoClicked"); }
		if (yesNo == false) Button("OK", p.transform, p, "OkClicked");
		return p;
	}

	static UIStateToggleBtn Toggle(string name, Transform parent, MonoBehaviour target, string handler)
	{
		UIStateToggleBtn b = Add<UIStateToggleBtn>(name, parent);
		b.scriptWithMethodToInvoke = target;
		b.methodToInvoke = handler;
		return b;
	}

	/// <summary>The active control of that name (the last made, where a popup was made more than once).</summary>
	public static EZControl Control(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<EZControl>().LastOrDefault(c => c.name == name);
	}

	/// <summary>Taps the named control, as a finger does (nothing happens where the GUI camera can't
	/// hit it), then runs a frame; false if there was no such active control or it took no input.</summary>
	public static bool Press(string name)
	{
		EZControl c = Control(name);
		if (c == null || !c.SendInput(POINTER_INFO.INPUT_EVENT.PRESS, Vector3.zero)) return false;
		c.SendInput(POINTER_INFO.INPUT_EVENT.RELEASE, Vector3.zero);
		c.SendInput(POINTER_INFO.INPUT_EVENT.TAP, Vector3.zero);
		Host.RunFrames(1);
		return true;
	}

	/// <summary>The active object of that name.</summary>
	public static GameObject Find(string name) { return GameObject.Find(name); }
}
