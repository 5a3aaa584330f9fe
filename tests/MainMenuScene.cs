using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static GameScene;

/// <summary>The host's part of the scene "MainMenu", shared by the tests: the menu with its buttons, popups
/// and panels, the store under MainMenu.m_StoreParent (a tab per category: Tab + FrontButton +
/// UIStateToggleBtn holding the category's item prefabs; the DescriptionScreen, the TabManager, the on-sale
/// banner), the character select list, the Facebook menu and the missions, wired as the scene would wire
/// them; controls are pressed by object name (Press). Art is blank. Load registers the builder as the level
/// "MainMenu" (with the levels it loads additively, and a bare "LoadGameScene"; a test that goes on to the
/// run registers "Game") and loads it.</summary>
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
	/// <summary>The OnSale tab's item: the hat of this id at half price.</summary>
	public const int SaleHat = 3;
	public static readonly string[] CharacterNames = { "Obama", "Gingrich", "Paul", "Romney", "Santorum", "Zombie Washington", "Franken Lincoln", "Hillary Clinton" };

	public static CharacterSelectMenu CharacterSelect;

	/// <summary>Points the score server at this machine, resets the billing plugins, then loads "MainMenu".</summary>
	public static void Load(Options options = null)
	{
		WebDB.sendScoreURL = "http://127.0.0.1:9/";
		FlurryAgent.Reset();
		IABAndroid.Reset();
		StoreKitBinding.Reset();
		Host.RegisterLevel("DoNotDestroy", Persistent);
		Host.RegisterLevel("MainMenuBackground", () => Obj("MainMenuBackground", null));
		Host.RegisterLevel("LoadGameScene", () => Add<LoadGameScene>("LoadGameScene", null).m_TutorialScreens = Obj("Tutorial", null));
		Host.RegisterLevel("MainMenu", () => Build(options ?? new Options()));
		Host.LoadLevel("MainMenu");
	}

	/// <summary>The scene "DoNotDestroy" (loaded once a process, so built here when missing): the audio
	/// manager and the Facebook helper, its URLs on this machine.</summary>
	static void Persistent()
	{
		if (!AudioManager.AudioManagerInstance)
		{
			AudioManager a = Add<AudioManager>("AudioManager", null);
			a.MusicSource = a.gameObject.AddComponent<AudioSource>();
			a.SoundEffectSource = a.gameObject.AddComponent<AudioSource>();
			a.MusicSource.playOnAwake = a.SoundEffectSource.playOnAwake = false;
			a.MenuMusic = new MusicLoop { Clip = new AudioClip("menu", 60f), Loop = true, LoopStart = 5f, LoopEnd = 55f };
			a.GameMusic = new MusicLoop { Clip = new AudioClip("game", 60f), Loop = true, LoopStart = 5f, LoopEnd = 55f };
			foreach (var f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip))) f.SetValue(a, new AudioClip(f.Name, 0.5f));
		}
		if (!FacebookHelper.Instance)
		{
			FacebookHelper fb = Add<FacebookHelper>("FacebookHelper", null);
			foreach (var f in typeof(FacebookHelper).GetFields().Where(f => f.Name.EndsWith("URL"))) f.SetValue(fb, "http://127.0.0.1:9/" + f.Name + "?");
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
		MissionTracker missions = Add<MissionTracker>("Missions", root);
		missions.missionLists = new MissionTracker.MissionList[o.Missions.Length / 3];
		for (int i = 0; i < o.Missions.Length; i++)
		{
			MissionEntry e = Add<MissionEntry>("Mission" + i, missions.transform);
			(e.missionType, e.intParameter1, e.intParameter2) = o.Missions[i];
			MissionTracker.MissionList list = missions.missionLists[i / 3] ?? (missions.missionLists[i / 3] = new MissionTracker.MissionList());
			if (i % 3 == 0) list.mission1 = e; else if (i % 3 == 1) list.mission2 = e; else list.mission3 = e;
		}

		MainMenu m = Add<MainMenu>("MainMenu", root);
		m.m_Logo = Obj("Logo", m.transform, 0, 100);
		m.m_MenuBG = Add<SimpleSprite>("MenuBG", m.transform).gameObject;
		m.MainMenuButtonsToDisable.AddRange(Buttons(m.transform, m, "Play:OnPlayButtonPressed Store:OnStoreButtonPressed Options:OptionsClicked " +
			"Stats:StatsClicked Popout:PopoutMenuClicked Missions:OnMissionsButtonPressed Facebook:OnFacebookButtonPressed"));
		m.m_RateThisBackground = Add<SimpleSprite>("RateThisBackground", m.transform).gameObject;
		m.m_RateThisButton = Button("RateThis", m.transform, m, "OnRateThisClicked").gameObject;
		m.m_Transparent = Add<UIButton>("Transparent", m.transform, 0, 0, -50).gameObject;
		m.optionsMenu = Obj("OptionsMenu", root, 0, 800);
		m.m_MusicBtn = Control<UIStateToggleBtn>("Music", m.optionsMenu.transform, m, "ToggleMusic");
		m.m_SFXBtn = Control<UIStateToggleBtn>("SFX", m.optionsMenu.transform, m, "ToggleSFX");
		Buttons(m.optionsMenu.transform, m, "ReDownloadTransactions:RetransferPurchaseClicked FacebookLogout:OnFacebookLogoutPressed");
		m.popoutMenu = Obj("PopoutMenu", root, -240, 0);
		Buttons(m.popoutMenu.transform, m, "Help:HelpClicked News:OnNewsButtonPressed Elected:OnElectedButtonPressed Credits:OnCreditsButtonPressed");
		m.MainMenuButtonsToDisable.AddRange(new[] { m.optionsMenu, m.popoutMenu });

		m.StatsMenu = Add<UIButton>("StatsMenu", root, 275, 0);
		StatsMenu stats = m.StatsMenu.gameObject.AddComponent<StatsMenu>();
		SpriteText[] st = Texts(m.StatsMenu.transform, "BestDistance", "BestVotes", "TotalDistance", "TotalVotes", "TotalGames");
		(stats.BestDistanceText, stats.BestVotesText, stats.TotalDistanceText, stats.TotalVotesText, stats.TotalGamesPlayed) = (st[0], st[1], st[2], st[3], st[4]);
		Button("StatsBack", m.StatsMenu.transform, m, "StatsBackButtonPressed");
		m.StatsMenu.gameObject.SetActiveRecursively(false);
		m.GoalsMenu = Goals("GoalsMenu", root, m, "GoalsBackButtonPressed");
		m.GoalsMenu.transform.localPosition = new Vector3(0, 800, 0);
		m.GoalsMenu.gameObject.SetActiveRecursively(false);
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

		// Credits: the group of lines that scrolls, and the drag area over it.
		CreditsGroup group = Add<CreditsGroup>("CreditsGroup", root);
		SpriteText[] ct = Texts(group.transform, "Headers", "Names", "Website");
		(group.headers, group.names, group.website) = (ct[0], ct[1], ct[2]);
		group.credits = Add<Credits>("Credits", group.transform);
		group.credits.CreditsGroup = Obj("Lines", group.credits.transform).transform;
		group.credits.Height = 1200;
		Add<UIButton>("CreditsDrag", group.transform).gameObject.AddComponent<CreditsControl>().creditsParent = group.gameObject;
		Button("CreditsClose", group.transform, m, "CloseCredits");
		m.credits = group.gameObject;
		group.gameObject.SetActiveRecursively(false);

		m.m_ConfirmPopupPrefab = Popup("ConfirmPopup", true);
		m.m_OkPopupPrefab = Popup("OkPopup", false);
		m.m_ConfirmPopup_MoreText_Prefab = Popup("ConfirmPopupMoreText", true);
		m.m_OkPopup_MoreText_Prefab = Popup("OkPopupMoreText", false);
		m.m_StatusPopup_NoButtons_Prefab = Popup("StatusPopup", null);
		m.m_FacebookPopup = Popup("FacebookPopup", true);

		// The Facebook lobby's lean part: its lists, loading icon, and logged-in name and icon.
		FacebookMenu f = m.m_FacebookMenu = Add<FacebookMenu>("FacebookMenu", root);
		f.m_ScrollList = Add<UIScrollList>("RaceList", f.transform);
		f.m_HighScoreList = Add<UIScrollList>("HighScoreList", f.transform);
		f.m_LoadingIcon = Obj("LoadingIcon", f.transform);
		SpriteText[] ft = Texts(f.transform, "LoggedInName", "LoggedInNameShadow");
		(f.m_LoggedInText, f.m_LoggedInTextShadow) = (ft[0], ft[1]);
		f.m_LoggedInIcon = Add<SimpleSprite>("LoggedInIcon", f.transform);
		Buttons(f.transform, f, "FacebookBack:BackClicked FacebookStore:StoreClicked");

		m.m_StoreParent = Obj("StoreParent", root);
		BuildStore(m.m_StoreParent.transform);
		CharacterSelect = BuildCharacterSelect(root, m);
		if (o.Extra != null) o.Extra(root);
	}

	static void BuildStore(Transform parent)
	{
		Store s = Add<Store>("Store", parent);
		Transform t = s.transform;
		s.m_Banner = Obj("Banner", t, 0, 300);
		SpriteText[] texts = Texts(s.m_Banner.transform, "BannerText", "BannerShadowText", "VoteText", "VoteTextShadow");
		(s.m_BannerText, s.m_BannerShadowText, s.m_VoteText, s.m_VoteTextShadow) = (texts[0], texts[1], texts[2], texts[3]);
		s.m_BannerIcon = Add<SimpleSprite>("BannerIcon", s.m_Banner.transform);
		s.m_BannerIcon.gameObject.AddComponent<MeshFilter>();
		s.m_BannerIcons = Enum.GetNames(typeof(Store.StoreState)).Select((n, i) => new Texture2D(64 + i, 32) { name = n }).ToList();
		s.m_VotesButton = Button("Votes", t, s, "GoToBuyVotes");
		s.m_ScrollListBackground = Add<UIButton>("ScrollListBackground", t);
		s.m_ScrollList = Add<UIScrollList>("StoreList", t, -100, 100);
		s.m_ItemHighlight = Obj("ItemHighlight", t, 0, 1000);
		s.m_TopLine = Obj("TopLine", t);
		s.m_BackButton = Button("StoreBack", t, s, "BackClicked").gameObject;
		Button("StorePlay", t, s, "PlayClicked");
		s.m_BrownShoesMaterial = Mat("BrownShoes");

		DescriptionScreen d = s.m_RightSideBackground = Add<DescriptionScreen>("DescriptionScreen", t, 150, 0);
		d.m_Player = Obj("StorePlayer", d.transform, 0, -17);
		d.m_CharacterPrefabs = CharacterNames.Select(n => President()).ToArray();
		d.m_BuyButton = Button("Buy", d.transform, s, "PurchaseClicked").gameObject;
		d.m_EquipButton = Button("Equip", d.transform, s, "EquipClicked").gameObject;
		texts = Texts(d.transform, "Cost", "Desc1", "Desc2", "Desc3");
		(d.m_CostText, d.m_DescText1, d.m_DescText2, d.m_DescText3) = (texts[0], texts[1], texts[2], texts[3]);
		d.m_ShoeLevelBar = Bar(d.transform);
		d.m_Requesting = Obj("Requesting", d.transform);
		d.m_PopularityIncreased = Obj("PopularityIncreased", d.transform);
		d.m_ConfirmPurchaseScreen = Obj("ConfirmPurchaseScreen", d.transform, 0, 0, -60);
		Buttons(d.m_ConfirmPurchaseScreen.transform, d, "ConfirmPurchaseOK:ConfirmPurchaseOKClicked");
		d.m_NotEnoughVotesScreen = Obj("NotEnoughVotesScreen", d.transform, 0, 0, -60);
		Buttons(d.m_NotEnoughVotesScreen.transform, d, "NotEnoughVotesBuy:NotEnoughVotesBuyClicked NotEnoughVotesCancel:NotEnoughVotesCancelClicked");
		d.m_FirstTimeBlockedScreen = Obj("FirstTimeBlockedScreen", d.transform, 0, 0, -60);
		Buttons(d.m_FirstTimeBlockedScreen.transform, d, "FirstTimeBlockedOK:FirstTimeBlockedOKClicked");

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
			Tab tab = Add<Tab>("Tab" + kv.Key, tabs.transform, 100 * tabs.m_Tabs.Count, 355);
			tab.m_State = kv.Key;
			Wire(tab.gameObject.AddComponent<UIStateToggleBtn>(), tab, "TabClicked");
			FrontButton front = tab.gameObject.AddComponent<FrontButton>();
			front.m_Objects = kv.Value.ToList();
			tab.m_Connector = Add<UIStateToggleBtn>("Connector", tab.transform);
			tabs.m_Tabs.Add(tab);
			if (kv.Key == Store.StoreState.Characters) s.m_CharacterButton = front;
			if (kv.Key == Store.StoreState.BuyVotes) s.m_BuyVotesButton = front;
			if (kv.Key != Store.StoreState.OnSale) continue;
			s.m_OnSaleItem = Add<OnSaleItem>("OnSaleBanner", t, 200, 300);
			s.m_OnSaleItem.m_ItemState = kv.Key;
			s.m_OnSaleItem.m_FrontButton = front;
			Button("OnSaleButton", s.m_OnSaleItem.transform, s.m_OnSaleItem, "BannerClicked");
		}
	}

	/// <summary>A list item prefab: the container a tap selects it through, its icons and texts.</summary>
	static T Item<T>(string name, int id, int cost, SaveData.EquipType equip, string description) where T : StoreItem
	{
		GameObject go = Host.CreatePrefab("Item " + name);
		T item = go.AddComponent<T>();
		Wire(go.AddComponent<UIListItemContainer>(), item, "ItemClicked");
		item.m_ItemName = name; item.m_ID = id; item.m_Cost = cost; item.m_EquipType = equip; item.m_Description = description;
		item.m_NotPurchasedIcon = Add<UIButton>("NotPurchased", go.transform);
		item.m_PurchasedIcon = Add<UIButton>("Purchased", go.transform);
		SpriteText[] texts = Texts(go.transform, "Name", "Cost");
		(item.m_NameText, item.m_CostText) = (texts[0], texts[1]);
		item.m_VoteIcon = Obj("VoteIcon", go.transform);
		item.m_NewIcon = Obj("NewIcon", go.transform);
		item.m_EquipIcon = Obj("EquipIcon", go.transform);
		return item;
	}

	static StoreItem Monetary(int votes, int id)
	{
		StoreItem item = Item<StoreItem>(id == 0 ? "Double Votes" : votes + " Votes", id, 0, SaveData.EquipType.None, id == 0 ? "Every vote counts twice" : "Add " + votes + " votes");
		item.gameObject.AddComponent<MonetaryItem>().m_Amount = votes;
		return item;
	}

	/// <summary>A shoe's upgrade item (id = ShoeID), with its shoe prefab: the game scene's durations by level.</summary>
	static StoreItem Upgrade(string effect, int id)
	{
		UpgradableStoreItem u = Item<UpgradableStoreItem>(effect + " Shoes", id, 0, SaveData.EquipType.None, effect);
		u.m_ShoeType = (_Global.ShoeTypes)id;
		u.m_ShoePrefab = Host.CreatePrefab(effect + " Shoe").AddComponent<Shoe>();
		u.m_ShoePrefab.Duration = new[] { 10f, 12f, 14f, 16f, 18f, 20f };
		u.m_ShoePrefab.ShoeID = id;
		u.m_ShoePrefab.SwapMaterial = Mat(effect);
		u.m_UpgradeCosts = ShoeUpgradeCosts.ToArray();
		u.m_LevelBar = Bar(u.transform);
		return u;
	}

	static LevelBar Bar(Transform parent)
	{
		LevelBar bar = Add<LevelBar>("LevelBar", parent);
		bar.m_Bars = Enumerable.Range(0, 4).Select(i => Obj("Segment" + i, bar.transform)).ToArray();
		return bar;
	}

	static CharacterSelectMenu BuildCharacterSelect(Transform root, MainMenu m)
	{
		CharacterSelectMenu c = Add<CharacterSelectMenu>("CharacterSelect", root);
		c.MainMenuObject = m;
		c.CharacterSelectBackground = Add<UIButton>("CharacterSelectBackground", c.transform, 0, -400);
		c.CharacterSelectList = Add<UIScrollList>("CharacterSelectList", c.transform, 0, -400);
		c.CharacterSelectList.orientation = UIScrollList.ORIENTATION.HORIZONTAL;
		c.CharacterSelectList.prefabItems = CharacterNames.Select(n => {
			GameObject go = Host.CreatePrefab("CharacterSelect - " + n);
			go.AddComponent<UIListItemContainer>();
			Add<UIListButton>("Bust - Purchased", go.transform);
			Add<UIListButton>("Bust - Not Purchased", go.transform);
			return go;
		}).ToArray();
		c.Lights = new List<GameObject> { Obj("Light0", c.transform), Obj("Light1", c.transform) };
		foreach (GameObject go in c.Lights.Append(c.CharacterSelectBackground.gameObject).Append(c.CharacterSelectList.gameObject))
		{
			bool light = c.Lights.Contains(go);
			foreach (var (name, v) in new[] { (light ? "LightOn" : "MoveUp", light ? 1 : 0), (light ? "LightOff" : "MoveDown", light ? 0 : -400) })
			{
				iTweenEvent e = go.AddComponent<iTweenEvent>();
				e.tweenName = name;
				e.type = light ? iTweenEvent.TweenType.FadeTo : iTweenEvent.TweenType.MoveTo;
				e.Values = new Dictionary<string, object> { { light ? "alpha" : "y", v }, { "time", 0.5f }, { "islocal", true } };
			}
		}
		c.CharacterDescriptionText = Add<SpriteText>("CharacterDescription", c.transform);
		c.m_PlayButton = Button("CharacterPlay", c.transform, c, "PlayPressed").gameObject;
		Buttons(c.transform, c, "BuyMoreCandidates:BuyMoreCandidatesPressed CharacterSelectBack:OnBackClicked");
		// The main menu's button that opens it.
		m.MainMenuButtonsToDisable.AddRange(Buttons(m.transform, c, "Candidates:OnCandidatesClicked"));
		return c;
	}

	// ---- small helpers ----

	/// <summary>A popup prefab: its text and its Yes and No buttons (yesNo true), OK button (false) or none.</summary>
	static PopUp Popup(string name, bool? yesNo)
	{
		PopUp p = Host.CreatePrefab(name).AddComponent<PopUp>();
		p.m_MainText = Add<SpriteText>("Text", p.transform);
		Buttons(p.transform, p, yesNo == true ? "Yes:YesClicked No:NoClicked" : yesNo == false ? "OK:OkClicked" : "");
		return p;
	}

	static SpriteText[] Texts(Transform parent, params string[] names) { return names.Select(n => Add<SpriteText>(n, parent)).ToArray(); }

	/// <summary>Buttons from "Name:Handler Name:Handler", wired to the target.</summary>
	static List<GameObject> Buttons(Transform parent, MonoBehaviour target, string spec)
	{
		return spec.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(b => Button(b.Split(':')[0], parent, target, b.Split(':')[1]).gameObject).ToList();
	}

	static T Control<T>(string name, Transform parent, MonoBehaviour target, string handler) where T : EZControl
	{
		return Wire(Add<T>(name, parent), target, handler);
	}

	static T Wire<T>(T control, MonoBehaviour target, string handler) where T : EZControl
	{
		control.scriptWithMethodToInvoke = target;
		control.methodToInvoke = handler;
		return control;
	}

	/// <summary>The active control of that name (the last made, where a popup was made more than once).</summary>
	public static EZControl Control(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<EZControl>().LastOrDefault(c => c.name == name);
	}

	/// <summary>Taps the named control as a finger does (nothing happens where the GUI camera can't hit
	/// it); false if there was no such active control or it took no input.</summary>
	public static bool Press(string name)
	{
		EZControl c = Control(name);
		if (c == null || !c.AcceptsInput) return false;
		c.Press();
		return true;
	}

	/// <summary>The active object of that name.</summary>
	public static GameObject Find(string name) { return GameObject.Find(name); }
}
