/*
 * Exercises the main menu, the store and the character select by pressing named controls through
 * MainMenuScene's helpers, stepping the host, then reading saved data and on-screen text. Start
 * resets the scene and, given a character, unlocks and equips it before loading the menu and
 * opening the store and a tab. Purchases with votes go through Buy and ConfirmPurchaseOK and are
 * checked against the saved vote total; paid products go through billing, which cancels until the
 * test marks the requested product as paid. Each test ends by checking that no exception reached
 * the host.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MainMenuScene;

/// <summary>The main menu, the store and the character select (MainMenuScene), by presses.</summary>
public class StoreTests
{
	/// <summary>
	/// These accessors read the current singletons on every use, so they follow the store rebuilt
	/// by each load.
	/// </summary>
	static Store S { get { return Store.StoreInstance; } }
	static DescriptionScreen D { get { return S.m_RightSideBackground; } }
	/// <summary>
	/// Joins the three description lines with bars, so a whole description is compared as one
	/// string and empty lines show as adjacent bars.
	/// </summary>
	static string Desc { get { return D.m_DescText1.Text + "|" + D.m_DescText2.Text + "|" + D.m_DescText3.Text; } }
	static int Votes { get { return SaveData.LoadTotalVotes(); } }
	/// <summary>
	/// True while the menu's transparent overlay is shown behind a popup or blocking screen.
	/// </summary>
	static bool Dim { get { return MainMenu.MenuInstance.m_Transparent.active; } }

	/// <summary>
	/// Fails with the control's name when Press returns false, which also happens for a blocked
	/// control, then runs one frame so the press takes effect.
	/// </summary>
	static void Tap(string name) { Assert.True(Press(name), name); Host.RunFrames(1); }
	/// <summary>
	/// Presses the list item at the index and returns whatever item the store then holds as
	/// current.
	/// </summary>
	static StoreItem Select(int i) { S.m_ScrollList.GetItem(i).Press(); Host.RunFrames(1); return S.CurrentItem; }
	/// <summary>
	/// Writes one digit per bar, 1 when shown, so two lit bars out of four read "1100".
	/// </summary>
	static string Lit(LevelBar bar) { return string.Concat(bar.m_Bars.Select(b => b.active ? 1 : 0)); }
	/// <summary>
	/// Finds a spawned popup by its clone name and returns its main text.
	/// </summary>
	static string Text(string popup) { return Find(popup + "(Clone)").GetComponent<PopUp>().m_MainText.Text; }

	/// <summary>Buy is pressed unpaid (cancelled); the test marks the product the game asked for paid and buys again.</summary>
	static void BuyPaid() { Tap("Buy"); Tap("OK"); IABAndroid.MarkPaid(IABAndroid.Purchases.Last()); Tap("Buy"); }

	/// <summary>
	/// Tap("Store") only runs when a character was set up; callers without one reach the store
	/// through Play, in first-visit mode.
	/// </summary>
	static void Start(int character = -1, string tab = null)
	{
		Scene.Reset();
		if (character >= 0) { SaveData.UnlockItem(Store.StoreState.Characters, character); SaveData.EquipItem(SaveData.EquipType.Character, character); }
		Load();
		Host.RunFrames(2);
		if (character >= 0) Tap("Store");
		if (tab != null) Tap("Tab" + tab);
	}

	/// <summary>
	/// Seeds 1,234 miles and 56 votes of stats, three completed missions and a logged-in Facebook
	/// user, then loads the menu twice; the second load must not add the grant again.
	/// </summary>
	[Fact]
	public void J22_MainMenuGrantsVotesOnceAndItsButtonsWork()
	{
		Scene.Reset();
		SaveData.LocalStatUpdate(1234, 56);
		for (int i = 0; i < 3; i++) PlayerPrefs.SetInt("MissionComplete" + i, 1);
		FacebookAndroid.SetUser("1001", "Sam Tester", "sam@example.com", "en_US");
		SaveData.SaveFacebookEnabled(true);
		Load();
		Host.RunFrames(5);
		Application.LoadLevel("MainMenu");
		Host.RunFrames(2);
		Assert.Equal(36500 + 300, Votes); // the grant once, and the complete mission set claimed as the menu loads
		MainMenu m = MainMenu.MenuInstance;

		Tap("Play");
		// The first Play opens the store in first-visit mode, where Options cannot be pressed, so
		// the menu is loaded anew.
		Assert.True(m.m_StoreParent.active && S.m_FirstTimeInStore && !Press("Options"));
		Application.LoadLevel("MainMenu");
		Host.RunFrames(2);
		m = MainMenu.MenuInstance;

		// After 0.3 seconds the options and popout panels reach their positions, and music and
		// sound are both saved as off.
		Tap("Options"); Tap("Music"); Tap("SFX"); Tap("Popout");
		Host.RunSeconds(0.3f);
		Assert.Equal(new[] { 0f, 125f }, new[] { m.optionsMenu.transform.localPosition.y, m.popoutMenu.transform.localPosition.x });
		Assert.False(SaveData.GetMusicEnabled() || SaveData.GetSoundEnabled());
		Tap("Stats");
		Host.RunSeconds(0.4f);
		StatsMenu stats = m.StatsMenu.GetComponent<StatsMenu>();
		// Stats show the seeded best distance with a thousands separator, the seeded votes and one
		// game played.
		Assert.Equal((-170f, "1,234", "56", "1"), (m.StatsMenu.transform.localPosition.x, stats.BestDistanceText.Text, stats.TotalVotesText.Text, stats.TotalGamesPlayed.Text));
		Tap("StatsBack");
		Host.RunSeconds(0.4f);
		Assert.False(m.StatsMenu.gameObject.active);

		Tap("Help");
		// While help is open Play cannot be pressed; two Next presses, 0.6 seconds apart, close
		// it.
		Assert.True(m.m_HelpScreens.active && !Press("Play"));
		Tap("HelpNext0"); Host.RunSeconds(0.6f);
		Tap("HelpNext1"); Host.RunSeconds(0.6f);
		Assert.False(m.m_HelpScreens.active);
		Tap("RateThis"); Tap("News"); Tap("Elected");
		Assert.False(Press("RateThis"));
		// Only the scheme of each opened link is compared: one market link for rating, then two
		// http links.
		Assert.Equal(new[] { "market:", "http:", "http:" }, Application.OpenedURLs.Select(u => u.Split('/')[0]));

		Tap("Credits");
		Transform lines = Find("Lines").transform;
		float y = lines.localPosition.y;
		Host.RunSeconds(1);
		// Credits scroll up 20 units in a second, and a drag of -100 moves them at once, from y +
		// 20 to y - 80.
		Assert.Equal(y + 20, lines.localPosition.y, 1);
		Control("CreditsDrag").Drag(Vector3.zero, new Vector3(0, -100, 0));
		Assert.Equal(y - 80, lines.localPosition.y, 1);
		Tap("CreditsClose");
		Assert.False(m.credits.active);

		Tap("Missions");
		Host.RunSeconds(0.4f);
		Assert.Equal((192.5f, "Complete set to earn 400 votes!"), (m.GoalsMenu.transform.localPosition.y, m.GoalsMenu.descriptionLabel.Text));
		Tap("Back");
		Host.RunSeconds(0.4f);
		Assert.False(m.GoalsMenu.gameObject.active);

		Tap("ReDownloadTransactions");
		Assert.Equal("Re-Download Transactions", Text("ConfirmPopup"));
		// Confirming the restore dims the menu and shows the requesting mark for a single frame,
		// after which exactly one restore request was sent.
		Assert.True(Press("Yes") && Dim && D.m_Requesting.active);
		Host.RunFrames(1);
		Assert.False(Dim || D.m_Requesting.active);
		Assert.Equal(1, StoreKitBinding.RestoreRequests);

		Tap("FacebookLogout");
		Assert.Equal("DO YOU WANT LOG OUT OF FACEBOOK?", Text("ConfirmPopupMoreText"));
		Tap("Yes");
		// Logging out clears both the service login and the saved flag, so the next logout press
		// shows the not-logged-in popup.
		Assert.False(FacebookAndroid.LoggedIn || SaveData.GetFacebookEnabled());
		Tap("FacebookLogout");
		Assert.StartsWith("YOU ARE NOT LOGGED IN TO FACEBOOK\nTO CONNECT", Text("OkPopupMoreText"));
		Tap("OK");

		// With a character equipped, Play skips the store and loads the loading scene.
		SaveData.EquipItem(SaveData.EquipType.Character, 2);
		Tap("Play");
		Assert.Equal("LoadGameScene", Application.loadedLevelName);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// Each tab shows its banner, item count and an icon texture named after the tab; Accessories,
	/// tapped last, stays open for the hat checks.
	/// </summary>
	[Fact]
	public void J23_StoreTabsSelectBuyEquipBackAndPlay()
	{
		Start(1);
		var tabs = new[] { ("Shoes", "SHOES", 4), ("Themes", "THEMES", 0), ("BuyVotes", "BUY VOTES", 6), ("Utilities", "ITEMS", 7), ("OnSale", "ON SALE", 1), ("Characters", "CHARACTERS", 8), ("Accessories", "ACCESSORIES", 4) };
		foreach (var (tab, banner, count) in tabs)
		{
			Tap("Tab" + tab);
			Assert.Equal((banner, count, tab), (S.m_BannerText.Text, S.m_ScrollList.Count, S.m_BannerIcon.texture.name));
		}
		StoreItem hat = Select(0);
		Assert.Same(hat.transform, S.m_ItemHighlight.transform.parent);
		// Selecting the item saves its new mark as clicked.
		Assert.True(hat.m_NewIcon.layer == 10 && SaveData.CheckNewItemClicked(Store.StoreState.Accessories, 0));
		Assert.Equal(("Cost   1,000", "A hat for the trail ||", "Hat0"), (D.m_CostText.Text, Desc, D.GetCurPlayerAnimator().HatRenderer.sharedMaterial.name));
		Tap("Buy");
		Assert.True(D.m_ConfirmPurchaseScreen.active && SaveData.IsItemPurchased(Store.StoreState.Accessories, 0));
		// The 1,000-vote hat leaves 35,500 of the 36,500 votes and is equipped at once; the second
		// hat bought next takes its place until Equip puts hat 0 back.
		Assert.Equal((35500, "35,500", 0), (Votes, S.m_VoteText.Text, SaveData.GetEquipItem(SaveData.EquipType.Hat)));
		Tap("ConfirmPurchaseOK");
		Select(1);
		Tap("Buy"); Tap("ConfirmPurchaseOK");
		Assert.Equal(1, SaveData.GetEquipItem(SaveData.EquipType.Hat));
		Select(0);
		// An owned item shows no Buy button, only Equip.
		Assert.False(D.m_BuyButton.active);
		Tap("Equip");
		Assert.Equal(0, SaveData.GetEquipItem(SaveData.EquipType.Hat));
		Tap("TabShoes");
		Select(1);
		// Selecting a shoe dresses the preview character in it.
		Assert.Equal("Magnet", D.GetCurPlayerAnimator().ShoeRenderers[0].sharedMaterial.name);

		Tap("StoreBack");
		Assert.False(MainMenu.MenuInstance.m_StoreParent.active);
		Tap("Store"); Tap("StorePlay");
		Assert.Equal("LoadGameScene", Application.loadedLevelName);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// Buys shoe 3 up four levels, checking before each buy the cost from ShoeUpgradeCosts, the
	/// duration text and the lit bars: at level 2 the bars read "1100" and the text goes from 14 to
	/// 16 seconds.
	/// </summary>
	[Fact]
	public void J24_ShoeUpgradesLevelByLevelToTheTopAndTheRunUsesTheLevel()
	{
		Start(1, "Shoes");
		float[] durations = { 10, 12, 14, 16, 18 };
		for (int level = 0; level < 4; level++)
		{
			StoreItem shoe = Select(3);
			Assert.Equal("Cost   " + ShoeUpgradeCosts[level].ToString("#,#"), D.m_CostText.Text);
			Assert.Equal("Increase Double Jump |duration from " + durations[level] + " to " + durations[level + 1] + " |seconds ", Desc);
			Assert.Equal(new string('1', level).PadRight(4, '0'), Lit(D.m_ShoeLevelBar));
			int votes = Votes;
			Tap("Buy"); Tap("ConfirmPurchaseOK");
			Assert.Equal((votes - ShoeUpgradeCosts[level], level + 1), (Votes, SaveData.GetShoeLevel(3)));
			Assert.Equal(new string('1', level + 1).PadRight(4, '0'), Lit(((UpgradableStoreItem)shoe).m_LevelBar));
		}
		// At the top level neither Buy nor the cost shows, and the description is blank.
		Assert.False(D.m_BuyButton.active || D.m_CostText.gameObject.active);
		Assert.Equal(" ||", Desc);

		// Opened again, the list shows each shoe's saved level, this one bought out.
		Tap("StoreBack"); Tap("Store"); Tap("TabShoes");
		// Only the fourth shoe's bar reads "1111" in the rebuilt list.
		Assert.Equal(new[] { "0000", "0000", "0000", "1111" }, Enumerable.Range(0, 4).Select(i => Lit(S.m_ScrollList.GetItem(i).GetComponent<UpgradableStoreItem>().m_LevelBar)));
		Select(3);
		Assert.False(D.m_BuyButton.active);

		// With the tutorial saved as shown, Play leads straight into the game, whose level is
		// rebuilt with vote chunks.
		SaveData.SaveTutorialShown();
		Host.RegisterLevel("Game", () => GameScene.Build(new GameScene.Options { Chunks = new[] { GameScene.Piece.Votes } }));
		Tap("StorePlay");
		Assert.True(Host.RunUntil(() => PresidentPlayer.Instance && PresidentPlayer.Instance.enabled && !PresidentPlayer.Instance.OverrideInput && PresidentPlayer.Instance.IsGrounded, 10));
		Object.Instantiate(GameScene.DoubleJumpShoe, PresidentPlayer.Instance.transform.position, Quaternion.identity);
		Host.RunFrames(3);
		// The shoe's double jump is still on 17.5 seconds after pickup and gone a second later.
		Host.RunSeconds(17.5f); // level 4 lasts Duration[4], 18 s
		Assert.Equal(PlayerModifiers.Modifiers.DoubleJump, PlayerModifiers.ModifiersInstance.GetCurrentModifier());
		Host.RunSeconds(1);
		Assert.Equal(PlayerModifiers.Modifiers.None, PlayerModifiers.ModifiersInstance.GetCurrentModifier());
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// The head start stays buyable after each purchase: the count rises to 1 and then 2 while
	/// votes fall from 36,500 to 35,500 and then 34,500.
	/// </summary>
	[Fact]
	public void J25_ItemsTabSellsAConsumableAgainAndAgain()
	{
		Start(1, "Utilities");
		for (int n = 1; n <= 2; n++)
		{
			Select((int)Consumable.HeadStart);
			Assert.True(D.m_BuyButton.active);
			Assert.Equal("Cost   1,000", D.m_CostText.Text);
			Tap("Buy"); Tap("ConfirmPurchaseOK");
			Assert.Equal((n, 36500 - 1000 * n), (SaveData.GetNumConsumables(Consumable.HeadStart), Votes));
		}
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// Once paid, bundle 2 adds 25,000 votes, 61,500 in all, and shows the confirm screen; item 0,
	/// once paid, unlocks counterfeit votes.
	/// </summary>
	[Fact]
	public void J26_PaidVoteBundleAddsItsVotesAndPaidDoubleVotesUnlockCounterfeitVotes()
	{
		Start(1, "BuyVotes");
		Select(2);
		BuyPaid();
		Assert.Equal((36500 + 25000, "61,500"), (Votes, S.m_VoteText.Text));
		Assert.True(D.m_ConfirmPurchaseScreen.active && D.m_PopularityIncreased.active && !D.m_Requesting.active);
		Tap("ConfirmPurchaseOK");
		Select(0);
		BuyPaid();
		Assert.True(SaveData.HasCounterfeitVotes());
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// Starts with character 3 equipped and character 1 also unlocked, so the list holds one other
	/// owned candidate.
	/// </summary>
	[Fact]
	public void J27_CharacterSelectOpensOnTheEquippedOneAndPlaysOrGoesToTheStore()
	{
		Start(3);
		SaveData.UnlockItem(Store.StoreState.Characters, 1);
		Tap("StoreBack");
		UIScrollList list = CharacterSelect.CharacterSelectList;
		Transform background = CharacterSelect.CharacterSelectBackground.transform;
		System.Action<string> open = back => { Tap(back); Tap("Candidates"); Host.RunSeconds(2); };
		Tap("Candidates");
		Tap("CharacterSelectBack");
		Host.RunSeconds(1.5f);
		// 1.5 seconds after opening and pressing back, the panel sits at y 0 with the equipped
		// candidate snapped and described, and Play cannot be pressed.
		Assert.Equal((0f, "CharacterSelect - Romney(Clone)"), (background.localPosition.y, list.SnappedItem.name));
		Assert.StartsWith("Run the campaign as Romney", CharacterSelect.CharacterDescriptionText.Text);
		Assert.False(Press("Play"));
		Host.RunSeconds(0.5f);
		Tap("CharacterSelectBack");
		Host.RunSeconds(0.6f);
		// Back after the panel settles moves it down to y -400.
		Assert.Equal(-400f, background.localPosition.y);
		Tap("Candidates");
		Host.RunSeconds(2);

		// A drag of -100 snaps to a candidate not owned; pressing its bust opens the store on the
		// characters tab.
		list.Drag(Vector3.zero, new Vector3(-100, 0, 0));
		Host.RunSeconds(0.5f);
		Assert.Equal("Santorum not unlocked.  Go to the store to purchase!", CharacterSelect.CharacterDescriptionText.Text);
		list.SnappedItem.transform.FindChild("Bust - Not Purchased").GetComponent<UIListButton>().Press();
		Assert.True(S.m_CurrentStoreState == Store.StoreState.Characters && MainMenu.MenuInstance.m_StoreParent.active);
		open("StoreBack");
		Tap("BuyMoreCandidates");
		Assert.True(MainMenu.MenuInstance.m_StoreParent.active);
		open("StoreBack");
		// A drag of 200 snaps to an owned candidate; pressing its bust equips character 1 and
		// loads the loading scene.
		list.Drag(Vector3.zero, new Vector3(200, 0, 0));
		Host.RunSeconds(0.5f);
		list.SnappedItem.transform.FindChild("Bust - Purchased").GetComponent<UIListButton>().Press();
		Host.RunFrames(1);
		Assert.Equal((1, "LoadGameScene"), (SaveData.GetEquipItem(SaveData.EquipType.Character), Application.loadedLevelName));
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// From a reset with no character, Play opens the store in first-visit mode, where shoes,
	/// items, back and play each show the blocked screen and keep the banner on CHARACTERS.
	/// </summary>
	[Fact]
	public void Store_FirstVisitBlocksAllButCharactersBuyVotesAndOnSaleUntilACharacterIsBought()
	{
		Start();
		Tap("Play");
		foreach (string blocked in new[] { "TabShoes", "TabUtilities", "StoreBack", "StorePlay" })
		{
			Tap(blocked);
			Assert.True(D.m_FirstTimeBlockedScreen.active && Dim, blocked);
			Assert.Equal("CHARACTERS", S.m_BannerText.Text);
			Tap("FirstTimeBlockedOK");
			Assert.False(D.m_FirstTimeBlockedScreen.active || Dim);
		}
		Tap("TabBuyVotes"); Tap("TabCharacters");
		Host.RunSeconds(0.5f);
		Assert.True(S.m_BannerText.Text == "CHARACTERS" && !D.m_FirstTimeBlockedScreen.active);
		// Back lowered CHARACTERS, and it is raised again like any other tab.
		Assert.Equal(new Vector3(-5, 345), Find("TabCharacters").transform.localPosition);
		// Buying a character equips it, and confirming loads the loading scene at once.
		Select(2);
		Tap("Buy");
		Assert.Equal(2, SaveData.GetEquipItem(SaveData.EquipType.Character));
		Tap("ConfirmPurchaseOK");
		Assert.Equal("LoadGameScene", Application.loadedLevelName);

		// A fresh start checks that buy votes and on sale open without the blocked screen.
		Start();
		Tap("Play");
		foreach (var (tab, banner) in new[] { ("BuyVotes", "BUY VOTES"), ("OnSale", "ON SALE") })
		{
			Tap("Tab" + tab);
			Assert.Equal(banner, S.m_BannerText.Text);
			Assert.False(D.m_FirstTimeBlockedScreen.active);
		}
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Store_NotEnoughVotesOrAnUnpaidPurchaseGrantNothing()
	{
		// Accessory 3 is priced above the votes held, so Buy shows the not-enough screen and
		// nothing is bought.
		Start(1, "Accessories");
		Select(3);
		Tap("Buy");
		Assert.True(D.m_NotEnoughVotesScreen.active && Dim);
		Assert.False(SaveData.IsItemPurchased(Store.StoreState.Accessories, 3));
		Tap("NotEnoughVotesCancel");
		Assert.False(D.m_NotEnoughVotesScreen.active || Dim);
		Tap("Buy"); Tap("NotEnoughVotesBuy");
		// Buy on that screen switches to the buy votes tab with its six items.
		Assert.Equal(("BUY VOTES", 6, Store.StoreState.BuyVotes), (S.m_BannerText.Text, S.m_ScrollList.Count, TabManager.Instance.CurrentTab.m_State));

		// Billing answers unpaid: double votes and a bundle fail.
		foreach (int item in new[] { 0, 5 })
		{
			Select(item);
			Tap("Buy");
			Assert.Equal("TRANSACTION CANCELLED", Text("OkPopup"));
			// After each cancel the requesting mark, the confirm screen and the dimming are all
			// off, and OK removes the popup.
			Assert.False(D.m_Requesting.active || D.m_ConfirmPurchaseScreen.active || Dim);
			Tap("OK");
			Assert.Null(Find("OkPopup(Clone)"));
		}
		// Both requests reached billing, yet neither unlocked counterfeit votes nor added votes.
		Assert.Equal((2, false, 36500), (IABAndroid.Purchases.Count, SaveData.HasCounterfeitVotes(), Votes));
		Tap("TabAccessories");
		Assert.Equal(("ACCESSORIES", 4), (S.m_BannerText.Text, S.m_ScrollList.Count));
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// Gives character 2 a long description and reloads the tab, so words fill lines of at most 27
	/// characters, each keeping its trailing space, and the words after the third line are dropped.
	/// </summary>
	[Fact]
	public void Store_DescriptionWrapsOverThreeLinesOfAtMost27AndDropsTheRest()
	{
		Start(1, "Characters");
		S.m_CharacterButton.m_Objects[2].m_Description = "Run the campaign in the finest hat that money can buy, and then wear it on every stage of the long trail";
		Tap("TabAccessories"); Tap("TabCharacters");
		Select(2);
		Assert.Equal("Run the campaign in the |finest hat that money can |buy, and then wear it on ", Desc);
		Assert.Empty(Host.Exceptions);
	}
}
