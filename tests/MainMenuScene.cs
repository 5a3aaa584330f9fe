/*
 * Builds a working main menu scene for tests out of plain GameObjects. Load points the score and
 * Facebook URLs at ScoreServer.Local, resets FlurryAgent, IABAndroid and StoreKitBinding,
 * registers builders for the levels the menu may load, then loads "MainMenu". Its builder, Build,
 * assembles the menus, panels, popup prefabs, store tabs and the Facebook lobby under one root.
 * Controls are wired by setting an EZControl's target script and method name. Fill then gives each
 * still-empty public object, text, sprite or button field a child, so it must run after a
 * component's fields are set by hand. Tests drive the scene through Press and Control, which find
 * active controls by object name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static GameScene;

/// <summary>The host's part of the scene "MainMenu": the menu, its popups and panels, the store (a tab per
/// category: Tab + FrontButton + UIStateToggleBtn with its item prefabs), the character select, the Facebook
/// menu, the missions. Controls are pressed by name. A test going on to the run registers "Game".</summary>
public static class MainMenuScene
{
	/// <summary>
	/// Load substitutes a default instance for null; Build itself needs one.
	/// </summary>
	public class Options
	{
		/// <summary>
		/// Missions come in threes, one triple per mission list; the default is GameScene's own.
		/// </summary>
		public (MissionTracker.MissionTypes, int, int)[] Missions = new GameScene.Options().Missions;
		/// <summary>Builds more of the scene, under its root "MainMenuScene".</summary>
		public Action<Transform> Extra;
	}

	// Item costs by category in list order (ids are the indices); BuyVotes: double votes (id 0), then bundles.
	public static readonly int[] CharacterCosts = { 0, 5000, 10000, 15000, 20000, 25000, 30000, 100000 };
	/// <summary>
	/// Hat 3, the last, is the one put on sale; see SaleHat.
	/// </summary>
	public static readonly int[] HatCosts = { 1000, 2000, 3000, 40000 };
	public static readonly int[] ShoeUpgradeCosts = { 1000, 2000, 4000, 8000 };
	public static readonly int[] ConsumableCosts = { 500, 500, 500, 500, 1000, 2500, 1500 };
	public static readonly int[] BundleVotes = { 0, 10000, 25000, 60000, 150000, 400000 };
	/// <summary>The OnSale tab's item: this hat at half price.</summary>
	public const int SaleHat = 3;
	/// <summary>
	/// Names of the character items in the order of CharacterCosts; their count sets how many store
	/// items, select-list prefabs and store character prefabs are built.
	/// </summary>
	public static readonly string[] CharacterNames = { "Obama", "Gingrich", "Paul", "Romney", "Santorum", "Zombie Washington", "Franken Lincoln", "Hillary Clinton" };

	/// <summary>
	/// Set on every Build, so it always refers to the character select of the latest menu.
	/// </summary>
	public static CharacterSelectMenu CharacterSelect;

	public static void Load(Options options = null)
	{
		// Set before the level loads, so score sends from this menu go to the local server.
		WebDB.sendScoreURL = ScoreServer.Local.Url("send_score");
		FlurryAgent.Reset();
		IABAndroid.Reset();
		StoreKitBinding.Reset();
		// Build also calls Persistent, and the guards in Persistent keep either order from making
		// a second audio manager or helper.
		Host.RegisterLevel("DoNotDestroy", Persistent);
		Host.RegisterLevel("MainMenuBackground", () => Obj("MainMenuBackground", null));
		Host.RegisterLevel("LoadGameScene", () => Add<LoadGameScene>("LoadGameScene", null).m_TutorialScreens = Obj("Tutorial", null));
		// The lambda keeps options, so every later reload of MainMenu rebuilds with the same
		// options.
		Host.RegisterLevel("MainMenu", () => Build(options ?? new Options()));
		Host.LoadLevel("MainMenu");
	}

	/// <summary>The scene "DoNotDestroy" (loaded once a process, so built here when missing): the audio
	/// manager and the Facebook helper, its URLs on the score server stand-in (ScoreServer).</summary>
	static void Persistent()
	{
		// Each singleton is built only when missing, so repeated calls add nothing.
		if (!AudioManager.AudioManagerInstance)
		{
			AudioManager a = Add<AudioManager>("AudioManager", null);
			a.MusicSource = a.gameObject.AddComponent<AudioSource>();
			a.SoundEffectSource = a.gameObject.AddComponent<AudioSource>();
			// Menu and game share one 60-second loop.
			a.MenuMusic = a.GameMusic = new MusicLoop { Clip = new AudioClip("music", 60f) };
			// Every public AudioClip field gets a half-second clip named after the field, so no
			// sound field is left null.
			foreach (var f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip))) f.SetValue(a, new AudioClip(f.Name, 0.5f));
		}
		if (!FacebookHelper.Instance)
		{
			FacebookHelper fb = Add<FacebookHelper>("FacebookHelper", null);
			ScoreServer server = ScoreServer.Local;
			// Each FacebookHelper URL goes to its own endpoint on the local server; tests may swap
			// one out to make that request fail.
			fb.logFBURL = server.Url("fb_connect"); fb.friendScoresURL = server.Url("friend_scores");
			fb.sentChallengesURL = server.Url("challenges_sent"); fb.receivedChallengesURL = server.Url("challenges_received");
			fb.respondedChallengesURL = server.Url("challenges_responded");
			fb.clearFinishedChallengeURL = server.Url("clear_finished_challenge"); fb.forfeitChallengeURL = server.Url("forfeit_challenge");
		}
	}

	public static void Build(Options o)
	{
		// Persistent runs first so the singletons exist even when DoNotDestroy was never loaded.
		Persistent();
		GuiCameraRay();
		Camera cam = Add<Camera>("Camera", null, 0, 0, -500);
		cam.tag = "MainCamera";
		cam.orthographic = true; cam.orthographicSize = 160;
		Transform root = Obj("MainMenuScene", null).transform;
		MissionTracker missions = Add<MissionTracker>("Missions", root);
		// One list per three missions. The count must be a multiple of three: with four missions
		// the array has one list, and the fourth mission would index missionLists[1].
		missions.missionLists = new MissionTracker.MissionList[o.Missions.Length / 3];
		for (int i = 0; i < o.Missions.Length; i++)
		{
			MissionEntry e = Add<MissionEntry>("Mission" + i, missions.transform);
			(e.missionType, e.intParameter1, e.intParameter2) = o.Missions[i];
			// i / 3 picks the list and i % 3 the slot, so i = 4 lands in list 1 as mission2.
			MissionTracker.MissionList list = missions.missionLists[i / 3] ?? (missions.missionLists[i / 3] = new MissionTracker.MissionList());
			if (i % 3 == 0) list.mission1 = e; else if (i % 3 == 1) list.mission2 = e; else list.mission3 = e;
		}

		MainMenu m = Add<MainMenu>("MainMenu", root);
		// Buttons come from "Name:Handler" pairs. They are collected in MainMenuButtonsToDisable
		// together with RateThis, the options and popout menus, and the Candidates button that
		// BuildCharacterSelect adds.
		m.MainMenuButtonsToDisable.AddRange(Buttons(m.transform, m, "Play:OnPlayButtonPressed Store:OnStoreButtonPressed Options:OptionsClicked " +
			"Stats:StatsClicked Popout:PopoutMenuClicked Missions:OnMissionsButtonPressed Facebook:OnFacebookButtonPressed"));
		m.MainMenuButtonsToDisable.Add(m.m_RateThisButton = Button("RateThis", m.transform, m, "OnRateThisClicked").gameObject);
		// The options menu starts at y 800 and the popout menu at x -240.
		m.optionsMenu = Obj("OptionsMenu", root, 0, 800);
		m.m_MusicBtn = Wire(Add<UIStateToggleBtn>("Music", m.optionsMenu.transform), m, "ToggleMusic");
		m.m_SFXBtn = Wire(Add<UIStateToggleBtn>("SFX", m.optionsMenu.transform), m, "ToggleSFX");
		Buttons(m.optionsMenu.transform, m, "ReDownloadTransactions:RetransferPurchaseClicked FacebookLogout:OnFacebookLogoutPressed");
		m.popoutMenu = Obj("PopoutMenu", root, -240, 0);
		Buttons(m.popoutMenu.transform, m, "Help:HelpClicked News:OnNewsButtonPressed Elected:OnElectedButtonPressed Credits:OnCreditsButtonPressed");
		m.MainMenuButtonsToDisable.AddRange(new[] { m.optionsMenu, m.popoutMenu });

		// The stats menu is a UIButton carrying a StatsMenu; it is filled, given its back button,
		// then hidden with its children.
		m.StatsMenu = Add<UIButton>("StatsMenu", root, 275, 0);
		Fill(m.StatsMenu.gameObject.AddComponent<StatsMenu>());
		Button("StatsBack", m.StatsMenu.transform, m, "StatsBackButtonPressed");
		m.StatsMenu.gameObject.SetActiveRecursively(false);
		// Parked at y 800 and hidden, like the stats menu.
		m.GoalsMenu = Goals("GoalsMenu", root, m, "GoalsBackButtonPressed");
		m.GoalsMenu.transform.localPosition = new Vector3(0, 800, 0);
		m.GoalsMenu.gameObject.SetActiveRecursively(false);
		m.m_HelpScreens = Obj("HelpScreens", root);
		for (int i = 0; i < 2; i++)
		{
			// Two help panes stacked by z; only the second is marked final.
			TutorialPane pane = Add<TutorialPane>("HelpPane" + i, m.m_HelpScreens.transform, 0, 0, -i);
			pane.isFinalPane = i == 1;
			Button("HelpNext" + i, pane.transform, pane, "OnPress");
		}
		m.m_LoadingScreen = Fill(Add<LoadingScreen>("LoadingScreen", root)).gameObject;
		m.m_LoadingScreen.GetComponent<LoadingScreen>().m_PotentialTips = new List<string> { "Tip one", "Tip two" };

		// Credits with a scroll height of 1200 and a drag control whose parent is the group; the
		// group starts hidden.
		CreditsGroup group = Fill(Add<CreditsGroup>("CreditsGroup", root));
		group.credits = Add<Credits>("Credits", group.transform);
		group.credits.CreditsGroup = Obj("Lines", group.credits.transform).transform;
		group.credits.Height = 1200;
		Add<UIButton>("CreditsDrag", group.transform).gameObject.AddComponent<CreditsControl>().creditsParent = group.gameObject;
		Button("CreditsClose", group.transform, m, "CloseCredits");
		m.credits = group.gameObject;
		group.gameObject.SetActiveRecursively(false);

		// These are prefabs, not scene objects: yes/no, OK-only or buttonless, as set by Popup's
		// yesNo argument.
		m.m_ConfirmPopupPrefab = Popup("ConfirmPopup", true);
		m.m_OkPopupPrefab = Popup("OkPopup", false);
		m.m_ConfirmPopup_MoreText_Prefab = Popup("ConfirmPopupMoreText", true);
		m.m_OkPopup_MoreText_Prefab = Popup("OkPopupMoreText", false);
		m.m_StatusPopup_NoButtons_Prefab = Popup("StatusPopup", null);
		m.m_FacebookPopup = Popup("FacebookPopup", true);

		FacebookMenu f = m.m_FacebookMenu = Add<FacebookMenu>("FacebookMenu", root);
		f.m_ScrollList = Add<UIScrollList>("RaceList", f.transform);
		f.m_HighScoreList = Add<UIScrollList>("HighScoreList", f.transform);
		f.m_LoadingIcon = Obj("LoadingIcon", f.transform);
		f.m_LoggedInText = Add<SpriteText>("LoggedInName", f.transform);
		f.m_LoggedInTextShadow = Add<SpriteText>("LoggedInNameShadow", f.transform);
		f.m_LoggedInIcon = Add<SimpleSprite>("LoggedInIcon", f.transform);
		Buttons(f.transform, f, "FacebookBack:BackClicked FacebookStore:StoreClicked");
		BuildLobby(f);

		m.m_StoreParent = Obj("StoreParent", root);
		BuildStore(m.m_StoreParent.transform);
		CharacterSelect = BuildCharacterSelect(root, m);
		// Fill(m) comes after every field above is set, so it only adds children for MainMenu
		// fields that are still null.
		Fill(m);
		// Hook for a test to add more objects under the same root.
		if (o.Extra != null) o.Extra(root);
	}

	/// <summary>The rest of the Facebook lobby: the race header, the Challenge and Invite buttons, the
	/// row prefabs, the friend picker (ChallengePopup) and the results panel, parked above the screen.</summary>
	static void BuildLobby(FacebookMenu f)
	{
		f.m_CurrentRaceHeader = Obj("RaceHeader", f.transform);
		Buttons(f.transform, f, "ChallengeFriends:ChallengeFriendsClicked InviteFriends:InviteFriendsClicked");
		// Race row prefab: its list button has no target, so taps go through RaceButton to Clicked
		// and through ForfeitButton to ForfeitClicked.
		CurrentRaceButton r = Row<CurrentRaceButton>("RaceRow");
		r.m_RaceButton = Button("RaceButton", r.transform, r, "Clicked");
		r.m_ForfeitButton = Button("ForfeitButton", r.transform, r, "ForfeitClicked");
		r.m_StatusBanner = Add<UIButton>("StatusBanner", r.transform);
		r.m_RaceButtonBackground = Add<UIStateToggleBtn>("RaceBackground", r.transform);
		// Texts creates the children in this order, which the tuple assignment after it relies on.
		SpriteText[] rt = Texts(r.transform, "RaceText", "ForfeitText", "StatusText", "Score", "ScoreShadow");
		(r.m_RaceButtonText, r.m_ForfeitText, r.m_StatusBannerText, r.m_Score, r.m_ScoreShadow) = (rt[0], rt[1], rt[2], rt[3], rt[4]);
		f.m_CurrentRacePrefab = r.gameObject;
		HighScoreButton score = Row<HighScoreButton>("HighScoreRow");
		score.m_Score = Add<SpriteText>("Score", score.transform);
		f.m_HighScorePrefab = score.gameObject;

		// The friend picker is parked at y 1500 above the screen, like the results panel.
		ChallengePopup c = f.m_ChallengePopup = Add<ChallengePopup>("ChallengePopup", f.transform, 0, 1500);
		c.m_InputBlocker = Button("ChallengeInputBlocker", c.transform, c, "InputBlockerClicked").gameObject;
		c.m_ScrollList = Add<UIScrollList>("FriendList", c.transform);
		c.m_Title = Add<SpriteText>("Title", c.transform);
		ChallengerButton friend = Row<ChallengerButton>("FriendRow");
		friend.m_ChallengeText = Add<SpriteText>("ChallengeText", friend.transform);
		friend.m_BackgroundSprite = Add<SimpleSprite>("Background", friend.transform);
		c.m_FriendButtonPrefab = friend.gameObject;
		// The results panel starts at y 1500; the race tests check that it slides to 0 when shown
		// and back here when closed.
		f.m_ResultsPopup = ResultsPopup(Obj("ResultsPopup", f.transform, 0, 1500));
	}

	/// <summary>A lobby list row prefab: its list button (a tap calls Clicked, but on race rows, whose
	/// race button does), friend name and icon.</summary>
	static T Row<T>(string name) where T : FriendButton
	{
		GameObject go = Host.CreatePrefab(name);
		go.AddComponent<UIListItemContainer>();
		T f = go.AddComponent<T>();
		UIListButton b = go.AddComponent<UIListButton>();
		// Only non-race rows get a target for the whole-row tap.
		if (!(f is CurrentRaceButton)) { b.scriptWithMethodToInvoke = f; b.methodToInvoke = "Clicked"; }
		f.m_FriendName = Add<SpriteText>("Name", go.transform);
		f.m_FriendIcon = Add<SimpleSprite>("Icon", go.transform);
		return f;
	}

	static void BuildStore(Transform parent)
	{
		Store s = Add<Store>("Store", parent);
		Transform t = s.transform;
		s.m_ScrollList = Add<UIScrollList>("StoreList", t, -100, 100);
		// Fill creates the banner icon among Store's empty fields, which then gets a MeshFilter.
		Fill(s).m_BannerIcon.gameObject.AddComponent<MeshFilter>();
		// One texture per StoreState name, each one pixel wider than the last (64, 65, ...), so no
		// two are the same size.
		s.m_BannerIcons = Enum.GetNames(typeof(Store.StoreState)).Select((n, i) => new Texture2D(64 + i, 32) { name = n }).ToList();
		s.m_VotesButton = Button("Votes", t, s, "GoToBuyVotes");
		s.m_BackButton = Button("StoreBack", t, s, "BackClicked").gameObject;
		Button("StorePlay", t, s, "PlayClicked");
		s.m_BrownShoesMaterial = Mat("BrownShoes");

		DescriptionScreen d = s.m_RightSideBackground = Add<DescriptionScreen>("DescriptionScreen", t, 150, 0);
		d.m_Player = Obj("StorePlayer", d.transform, 0, -17);
		d.m_CharacterPrefabs = CharacterNames.Select(n => President()).ToArray();
		d.m_BuyButton = Button("Buy", d.transform, s, "PurchaseClicked").gameObject;
		d.m_EquipButton = Button("Equip", d.transform, s, "EquipClicked").gameObject;
		// Fill(d) also creates the confirm, not-enough-votes and first-time-blocked screens as
		// children, which the Buttons calls below need.
		d.m_ShoeLevelBar = Bar(Fill(d).transform);
		Buttons(d.m_ConfirmPurchaseScreen.transform, d, "ConfirmPurchaseOK:ConfirmPurchaseOKClicked");
		Buttons(d.m_NotEnoughVotesScreen.transform, d, "NotEnoughVotesBuy:NotEnoughVotesBuyClicked NotEnoughVotesCancel:NotEnoughVotesCancelClicked");
		Buttons(d.m_FirstTimeBlockedScreen.transform, d, "FirstTimeBlockedOK:FirstTimeBlockedOKClicked");

		// Their indices become the ShoeIDs that Upgrade sets.
		string[] shoes = { "Double Vote", "Magnet", "Triple Shield", "Double Jump" };
		var items = new Dictionary<Store.StoreState, IEnumerable<StoreItem>> {
			{ Store.StoreState.Characters, CharacterCosts.Select((c, i) => Item<StoreItem>(CharacterNames[i], i, c, SaveData.EquipType.Character, "Run the campaign as " + CharacterNames[i] + ", a candidate with a plan for every voter")) },
			{ Store.StoreState.Shoes, shoes.Select(Upgrade) },
			{ Store.StoreState.Themes, new StoreItem[0] },
			{ Store.StoreState.Accessories, HatCosts.Select((c, i) => Item<StoreItem>("Hat " + i, i, c, SaveData.EquipType.Hat, "A hat for the trail")) },
			{ Store.StoreState.BuyVotes, BundleVotes.Select(Monetary) },
			{ Store.StoreState.Utilities, ConsumableCosts.Select((c, i) => Item<ConsumableStoreItem>("" + (Consumable)i, i, c, SaveData.EquipType.None, "One " + (Consumable)i + " to use in a run")) },
			{ Store.StoreState.OnSale, new[] { Item<StoreItem>("Hat " + SaleHat, SaleHat, HatCosts[SaleHat] / 2, SaveData.EquipType.Hat, "A hat for the trail, on sale") } },
		};
		TabManager tabs = Add<TabManager>("Tabs", t);
		foreach (var kv in items)
		{
			// Tabs sit 100 apart at y 355; Count is read before the Add below, so the first tab is
			// at x 0.
			Tab tab = Add<Tab>("Tab" + kv.Key, tabs.transform, 100 * tabs.m_Tabs.Count, 355);
			tab.m_State = kv.Key;
			Wire(tab.gameObject.AddComponent<UIStateToggleBtn>(), tab, "TabClicked");
			FrontButton front = tab.gameObject.AddComponent<FrontButton>();
			// The category's items are materialized once and held by the tab's FrontButton.
			front.m_Objects = kv.Value.ToList();
			tab.m_Connector = Add<UIStateToggleBtn>("Connector", tab.transform);
			tabs.m_Tabs.Add(tab);
			if (kv.Key == Store.StoreState.Characters) s.m_CharacterButton = front;
			if (kv.Key == Store.StoreState.BuyVotes) s.m_BuyVotesButton = front;
			// Only the OnSale tab also gets a banner, bound to the same FrontButton and state; its
			// single item is hat 3 at 40000 / 2 = 20000.
			if (kv.Key != Store.StoreState.OnSale) continue;
			s.m_OnSaleItem = Add<OnSaleItem>("OnSaleBanner", t, 200, 300);
			s.m_OnSaleItem.m_ItemState = kv.Key;
			s.m_OnSaleItem.m_FrontButton = front;
			Button("OnSaleButton", s.m_OnSaleItem.transform, s.m_OnSaleItem, "BannerClicked");
		}
	}

	/// <summary>
	/// Each item is a prefab whose list container calls the item's ItemClicked.
	/// </summary>
	static T Item<T>(string name, int id, int cost, SaveData.EquipType equip, string description) where T : StoreItem
	{
		GameObject go = Host.CreatePrefab("Item " + name);
		T item = go.AddComponent<T>();
		Wire(go.AddComponent<UIListItemContainer>(), item, "ItemClicked");
		item.m_ItemName = name; item.m_ID = id; item.m_Cost = cost; item.m_EquipType = equip; item.m_Description = description;
		// Fill runs last so the fields set just above are kept.
		return Fill(item);
	}

	static StoreItem Monetary(int votes, int id)
	{
		// Cost 0; the amount sits on an added MonetaryItem. Id 0 gets amount 0 and the
		// double-votes name and description.
		StoreItem item = Item<StoreItem>(id == 0 ? "Double Votes" : votes + " Votes", id, 0, SaveData.EquipType.None, id == 0 ? "Every vote counts twice" : "Add " + votes + " votes");
		item.gameObject.AddComponent<MonetaryItem>().m_Amount = votes;
		return item;
	}

	/// <summary>A shoe's upgrade item (id = ShoeID) with a shoe of the game scene's durations.</summary>
	static StoreItem Upgrade(string effect, int id)
	{
		// The item itself costs 0; its prices are per level, in m_UpgradeCosts.
		UpgradableStoreItem u = Item<UpgradableStoreItem>(effect + " Shoes", id, 0, SaveData.EquipType.None, effect);
		// The shoe has six durations, from 10 to 20 in steps of 2.
		Shoe shoe = u.m_ShoePrefab = Host.CreatePrefab(effect + " Shoe").AddComponent<Shoe>();
		(shoe.Duration, shoe.ShoeID, shoe.SwapMaterial) = (new[] { 10f, 12f, 14f, 16f, 18f, 20f }, id, Mat(effect));
		// ToArray copies, so each item owns its costs and a change to one doesn't reach the others
		// or ShoeUpgradeCosts.
		u.m_UpgradeCosts = ShoeUpgradeCosts.ToArray();
		u.m_LevelBar = Bar(u.transform);
		return u;
	}

	static LevelBar Bar(Transform parent)
	{
		LevelBar bar = Add<LevelBar>("LevelBar", parent);
		// Four segments, one per entry of ShoeUpgradeCosts.
		bar.m_Bars = Enumerable.Range(0, 4).Select(i => Obj("Segment" + i, bar.transform)).ToArray();
		return bar;
	}

	static CharacterSelectMenu BuildCharacterSelect(Transform root, MainMenu m)
	{
		CharacterSelectMenu c = Add<CharacterSelectMenu>("CharacterSelect", root);
		c.MainMenuObject = m;
		// Background and list both start at y -400.
		c.CharacterSelectBackground = Add<UIButton>("CharacterSelectBackground", c.transform, 0, -400);
		Fill(c);
		c.CharacterSelectList = Add<UIScrollList>("CharacterSelectList", c.transform, 0, -400);
		c.CharacterSelectList.orientation = UIScrollList.ORIENTATION.HORIZONTAL;
		// One prefab per character, each with a purchased and a not-purchased bust button.
		c.CharacterSelectList.prefabItems = CharacterNames.Select(n => {
			GameObject go = Host.CreatePrefab("CharacterSelect - " + n);
			go.AddComponent<UIListItemContainer>();
			Add<UIListButton>("Bust - Purchased", go.transform);
			Add<UIListButton>("Bust - Not Purchased", go.transform);
			return go;
		}).ToArray();
		c.Lights = new List<GameObject>();
		// Background and list each get MoveUp to local y 0 and MoveDown back to -400, each taking
		// half a second.
		foreach (GameObject go in new[] { c.CharacterSelectBackground.gameObject, c.CharacterSelectList.gameObject })
			foreach (var (name, y) in new[] { ("MoveUp", 0), ("MoveDown", -400) })
			{
				iTweenEvent e = go.AddComponent<iTweenEvent>();
				e.tweenName = name;
				e.Values = new Dictionary<string, object> { { "y", y }, { "time", 0.5f }, { "islocal", true } };
			}
		c.m_PlayButton = Button("CharacterPlay", c.transform, c, "PlayPressed").gameObject;
		Buttons(c.transform, c, "BuyMoreCandidates:BuyMoreCandidatesPressed CharacterSelectBack:OnBackClicked");
		// The Candidates button sits on the main menu but calls the character select's handler,
		// and joins the buttons to disable.
		m.MainMenuButtonsToDisable.AddRange(Buttons(m.transform, c, "Candidates:OnCandidatesClicked"));
		return c;
	}

	// ---- small helpers ----

	static PopUp Popup(string name, bool? yesNo)
	{
		PopUp p = Fill(Host.CreatePrefab(name).AddComponent<PopUp>());
		// true gives Yes and No, false gives OK only, and null gives an empty spec, which Buttons
		// turns into no buttons.
		Buttons(p.transform, p, yesNo == true ? "Yes:YesClicked No:NoClicked" : yesNo == false ? "OK:OkClicked" : "");
		return p;
	}

	static SpriteText[] Texts(Transform parent, params string[] names) { return names.Select(n => Add<SpriteText>(n, parent)).ToArray(); }

	/// <summary>Gives each empty object, sprite, text and button field a child named after the field.</summary>
	static T Fill<T>(T c) where T : Component
	{
		// GetFields lists only public fields, and only fields that are null are filled. The type
		// must match exactly, so a field of a derived type is skipped.
		foreach (var f in c.GetType().GetFields().Where(f => f.GetValue(c) == null))
			if (f.FieldType == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.transform));
			else if (new[] { typeof(SpriteText), typeof(SimpleSprite), typeof(UIButton) }.Contains(f.FieldType)) f.SetValue(c, Obj(f.Name, c.transform).AddComponent(f.FieldType));
		return c;
	}

	static List<GameObject> Buttons(Transform parent, MonoBehaviour target, string spec)
	{
		// Each space-separated entry must be "Name:Handler"; an entry without a colon throws at
		// [1]. The game objects are returned in spec order.
		return spec.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(b => Button(b.Split(':')[0], parent, target, b.Split(':')[1]).gameObject).ToList();
	}

	static T Wire<T>(T control, MonoBehaviour target, string handler) where T : EZControl
	{
		// When pressed, the control calls the handler on target by name.
		control.scriptWithMethodToInvoke = target;
		control.methodToInvoke = handler;
		return control;
	}

	/// <summary>The active control of that name (the last made).</summary>
	public static EZControl Control(string name)
	{
		// FindObjectsOfType returns only active objects, so a hidden control is never found.
		return UnityEngine.Object.FindObjectsOfType<EZControl>().LastOrDefault(c => c.name == name);
	}

	/// <summary>Taps the named control; false if none is active or the GUI camera can't hit it.</summary>
	public static bool Press(string name)
	{
		EZControl c = Control(name);
		// A control that exists but doesn't accept input is not pressed.
		if (c == null || !c.AcceptsInput) return false;
		c.Press();
		return true;
	}

	/// <summary>
	/// GameObject.Find by name, which also finds only active objects.
	/// </summary>
	public static GameObject Find(string name) { return GameObject.Find(name); }
}
