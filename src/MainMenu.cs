/*
 * Runs the main menu scene. Awake loads the shared scenes, hides overlays, grants the first-run
 * votes and prepares the rate button. Start syncs the audio toggles, opens the store or friends
 * screen when a static flag asks for it, and subscribes to the StoreKit restore events that
 * OnDestroy removes. Button handlers slide panels with iTween and use named oncomplete callbacks
 * to deactivate them afterward. EnableMainMenu switches the layer of the main buttons so they stop
 * taking clicks while another panel is up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MainMenu : MonoBehaviour
{
	static private MainMenu m_MenuInstance;
	/// <summary>
	/// Set in Awake, so it is usable from other objects' Start methods.
	/// </summary>
	static public MainMenu MenuInstance
	{
		get { return m_MenuInstance; }
		private set { m_MenuInstance = value; }
	}

	/// <summary>
	/// Static, so it survives scene reloads and the DoNotDestroy scene is loaded only once per run.
	/// </summary>
	private static bool LoadDoNotDestroy = true;
	
	/// <summary>
	/// Read and cleared in Start. If both LoadStore and LoadLobby are set, only the store branch
	/// runs.
	/// </summary>
	public static bool LoadStore;
	public static bool LoadLobby;
	/// <summary>
	/// Read by BringInStore to open the vote-buying tab instead of the sale tab; it is cleared only
	/// in Start's store branch.
	/// </summary>
	public static bool LoadBuyVotes;
	public GoalsBG GoalsMenu;
	public UIButton StatsMenu;
	
	public GameObject m_StoreParent;
	public GameObject m_Logo, m_MenuBG, m_RateThisButton, m_RateThisBackground, m_LoadingScreen;
	
	public PopUp m_ConfirmPopupPrefab;
	public PopUp m_OkPopupPrefab;
	public PopUp m_ConfirmPopup_MoreText_Prefab;
	public PopUp m_OkPopup_MoreText_Prefab;
	public PopUp m_StatusPopup_NoButtons_Prefab;
	public PopUp m_FacebookPopup;

	public GameObject credits, optionsMenu, popoutMenu, m_HelpScreens, m_Transparent;
	public UIStateToggleBtn m_MusicBtn, m_SFXBtn;
	public FacebookMenu m_FacebookMenu;

	private Store m_Store;
	/// <summary>
	/// Tracks whether the stats panel is out; most handlers close it before doing their own work.
	/// </summary>
	private bool m_StatsMenuOpen = false;
	
	/// <summary>
	/// These flags flip as soon as a slide starts, not when its tween ends.
	/// </summary>
	private bool optionsOut = false;
	private bool popoutMenuOut = false;
	
	/// <summary>
	/// confirmPopup holds the restore and Facebook opt-in prompts and popMessage holds the logout
	/// prompts, so the delegate handlers can destroy them; creating a new popup overwrites the
	/// reference.
	/// </summary>
	private PopUp confirmPopup;
	private PopUp popMessage;
	
	public List<GameObject> MainMenuObjectsToHide = new List<GameObject>();
	public List<GameObject> MainMenuButtonsToDisable = new List<GameObject>();	// these all went from active = false to layer = GUI/Hidden
	
	/// <summary>
	/// Editor reset clears only these references; the other fields keep their values.
	/// </summary>
	private void Reset()
	{
		GoalsMenu = null;
		
		m_StoreParent = null;
		m_Logo = null;
		m_MenuBG = null;
		m_RateThisBackground = null;
		m_LoadingScreen = null;

		m_HelpScreens = null;
		m_Transparent = null;
		
		m_FacebookMenu = null;
		
		popoutMenu = null;
		m_FacebookPopup = null;
	}

	public void ShowLoadingScreen()
	{
		m_LoadingScreen.SetActiveRecursively(true);
	}
	
	public void ShowTransparent(bool show)
	{
		if(show)
		{
			m_Transparent.SetActiveRecursively(true);
		}
		else
		{
			m_Transparent.SetActiveRecursively(false);	
		}
	}
	
	private void Awake()
	{
		// The additive load happens before any other setup and never repeats while the static flag
		// stays false.
		if(LoadDoNotDestroy)
		{
			Application.LoadLevelAdditive("DoNotDestroy");
			LoadDoNotDestroy = false;
		}
		
		ShowTransparent(false);
		
		m_MenuInstance = this;

		m_HelpScreens.SetActiveRecursively(false);
		m_LoadingScreen.SetActiveRecursively(false);
		
		//Give the player some initial money for the first time they run the menu
		if(!SaveData.InitialMoneyGiven())
		{
			// The grant depends only on what SaveData.InitialMoneyGiven reports.
			SaveData.IncreaseTotalVotes(36500);
		}
		
		if(SaveData.GetRateButtonClicked())
		{
			m_RateThisButton.SetActiveRecursively(false);
			m_RateThisBackground.SetActiveRecursively(false);
		}
		else
		{
			// Sets alpha to zero at once so RateThisButton can fade the button in later.
			iTween.FadeTo(m_RateThisButton, 0.0f, 0.0f);
			m_RateThisButton.SetActiveRecursively(true);
		}
		
		// The Store must already be in the scene; BringInStore and the restore handlers use
		// m_Store.
		m_Store = FindObjectOfType(typeof(Store)) as Store;
		Application.LoadLevelAdditive("MainMenuBackground");
	}
	
	void Start()
	{
		// Toggle state 0 means the setting is on and 1 means it is off.
		m_MusicBtn.SetToggleState(SaveData.GetMusicEnabled() ? 0 : 1);
		m_SFXBtn.SetToggleState(SaveData.GetSoundEnabled() ? 0 : 1);
		if(SaveData.GetTotalGames() < 1)
		{
		}
		
		// The store is hidden and the main buttons re-enabled first; the flags below can then open
		// the store or the friends screen.
		m_StoreParent.SetActiveRecursively(false);
		EnableMainMenu(true);
		if(!LoadStore && !LoadLobby)
		{
			m_StoreParent.SetActiveRecursively(false);
		}
		else if(LoadStore)
		{
			// Puts the menu on the click-through layer so taps reach the store above it.
			Utilities.SetLayerRecursively(gameObject, Utilities.Layers.GUIClickThrough, false);
			m_StoreParent.SetActiveRecursively(true);
			BringInStore();
			// The flags are cleared so the next load of this scene opens the plain menu.
			LoadStore = false;
			LoadBuyVotes = false;
		}
		else if(LoadLobby)
		{
			m_StoreParent.SetActiveRecursively(false);
			GoToFacebook();
			LoadLobby = false;
		}
		
		// Menu music starts 0.5 seconds later through the StartMusic coroutine.
		StartCoroutine(StartMusic());
		
		if(!SaveData.GetRateButtonClicked())
			RateThisButton();
			
		// These handlers are attached to static events, so OnDestroy removes them to stop calls
		// into a destroyed menu.
		StoreKitManager.restoreTransactionsFailed += RestoreFailed;
		StoreKitManager.restoreTransactionsFinished += RestoreFinished;
	}
	
	private void OnDestroy()
	{
		StoreKitManager.restoreTransactionsFailed -= RestoreFailed;
		StoreKitManager.restoreTransactionsFinished -= RestoreFinished;
	}
	
	private IEnumerator StartMusic()
	{
		yield return new WaitForSeconds(0.5f);
		
		AudioManager.AudioManagerInstance.PlayMusic(AudioManager.Music.Menu);
	}
	
	#region Menu Functions
	
	public void RateThisButton()
	{
		if(SaveData.GetRateButtonClicked())
		{
			Utilities.SetLayerRecursively(m_RateThisButton, Utilities.Layers.Hidden);
		}
		// After a 2.2 second delay the button fades to full alpha and gets a punch-scale pulse,
		// while its background turns 360 degrees every 30 seconds in an endless linear loop.
		iTween.FadeTo(m_RateThisButton, iTween.Hash("alpha", 1.0f, "time", 0.5f, "delay", 2.2f));
		iTween.PunchScale(m_RateThisButton, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0.5f), "time", 0.5f, "delay", 2.2f));
		iTween.RotateAdd(m_RateThisBackground, iTween.Hash("amount", new Vector3(0.0f, 0.0f, 360.0f), "time", 30.0f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
	}
	
	private void SlideMenuUp(string callback)
	{
		// The logo rises to local y 500 over 1 second and then calls the named callback on this
		// object; the menu background leaves to y 800 over 0.3 seconds.
		iTween.MoveTo(m_Logo, iTween.Hash("y", 500, "time", 1, "islocal", true, "easetype", iTween.EaseType.easeInBounce, 
				"oncomplete", callback, "oncompletetarget", gameObject));
		iTween.MoveTo(m_MenuBG, iTween.Hash("y", 800, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
	}

	private void BringInStore()
	{
		m_StoreParent.SetActiveRecursively(true);
		if(LoadBuyVotes)
		{
			m_Store.StartWithState(Store.StoreState.BuyVotes);
		}
		else
		{
			m_Store.StartWithState(Store.StoreState.OnSale);
		}
	}
	
	private void BringInCharacterStore()
	{
		// Sets every background sprite's alpha to zero so the character store shows without the
		// menu behind it.
		SimpleSprite[] sprites = m_MenuBG.GetComponentsInChildren<SimpleSprite>();
		foreach(SimpleSprite s in sprites)
			s.SetColor(new Color(255.0f, 255.0f, 255.0f, 0.0f));
		
		m_StoreParent.SetActiveRecursively(true);
		m_Store.StartWithState(Store.StoreState.Characters);
	}
	
	private void HelpClicked()
	{
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		EnableMainMenu(false);
		FlurryManager.LogEvent("ButtonPressed_MainMenu_Help");
		m_HelpScreens.SetActiveRecursively(true);
	}
	
	private void OptionsClicked()
	{
		// Opening the options panel also sends the popout menu away.
		if(!optionsOut)	// open it up
		{
			AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
			OptionsMenuDown();
			PopoutMenuLeave();
		}
		else	// close all menus
		{
			AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClickBack);
			OptionsMenuUp();
		}		
	}
	
	// Don't play sound
	private void OptionsMenuDown()
	{
		optionsOut = true;
		// Local y 0 is the shown position of the options panel and 800 is the hidden one.
		iTween.MoveTo(optionsMenu, iTween.Hash("y", 0.0f, "time", 0.15f, "islocal", true, "easetype", iTween.EaseType.easeInBounce));
	}
	
	// Don't play sound
	private void OptionsMenuUp()
	{
		optionsOut = false;
		iTween.MoveTo(optionsMenu, iTween.Hash("y", 800.0f, "time", 0.15f, "islocal", true, "easetype", iTween.EaseType.easeInBounce));

	}
	
	private void StatsClicked()
	{
		// Options always close first; when stats are already open, this press acts as a close
		// toggle.
		OptionsMenuUp();
		if(m_StatsMenuOpen)
		{
			StatsBackButtonPressed();
			return;	
		}
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		FlurryManager.LogEvent("ButtonPressed_MainMenu_Stats");
		StatsMenu.gameObject.SetActiveRecursively(true);
		// The stats panel slides in to local x -170; CloseStatsMenu sends it to 275 and
		// deactivates it when the tween ends.
		iTween.MoveTo(StatsMenu.gameObject, iTween.Hash("x", -170f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInBounce));
		
		m_StatsMenuOpen = true;
	}
	
	private void PopoutMenuClicked()
	{
		if(!popoutMenuOut)	// open it up
		{
			AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
			PopoutMenuEnter();
		}
		else	// close all menus
		{
			AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClickBack);
			PopoutMenuLeave();
		}		
	}
	
	// Don't play sound
	private void PopoutMenuEnter()
	{
		popoutMenuOut = true;
		// The popout menu sits at local x 125 when shown and -240 when hidden.
		iTween.MoveTo(popoutMenu, iTween.Hash("x", 125.0f, "time", 0.15f, "islocal", true, "easetype", iTween.EaseType.easeInBounce));
	}
	
	// Don't play sound
	private void PopoutMenuLeave()
	{
		popoutMenuOut = false;
		iTween.MoveTo(popoutMenu, iTween.Hash("x", -240.0f, "time", 0.15f, "islocal", true, "easetype", iTween.EaseType.easeInBounce));
	}

	

	private void OnPlayButtonPressed()
	{
		if(m_StatsMenuOpen)
			CloseStatsMenu();
			
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		EnableMainMenu(false);
		
		// An equipped character index of -1 sends the player to the store with the first-time flag
		// instead of loading the game.
		if(SaveData.GetEquipItem(SaveData.EquipType.Character) == -1)
		{
			FlurryManager.LogEvent("FirstTime_PlayPressed");
			BringInStore();
			// The flag is set after StartWithState has already run inside BringInStore.
			Store.StoreInstance.m_FirstTimeInStore = true;
		}
		else
		{
			FlurryManager.LogEvent("ButtonPressed_MainMenu_Play");
			MenuInstance.ShowLoadingScreen();
			// The friend scroll list is cleared before the game scene loads.
			FacebookMenu.Instance.m_ScrollList.ClearList(true);
			Application.LoadLevel("LoadGameScene");
		}
	}
	
	private void OnRateThisClicked()
	{
		// Once rating has been recorded, further presses do nothing.
		if(SaveData.GetRateButtonClicked())
		{
			return;
		}
		
		FlurryManager.LogEvent("ButtonPressed_MainMenu_RateThis");
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		// Opens the app's rating page, records the click and hides the button by moving it to the
		// Hidden layer.
		Application.OpenURL("market://details?id=com.example.campaigndash");
		SaveData.RateButtonClicked();
		Utilities.SetLayerRecursively(m_RateThisButton, Utilities.Layers.Hidden);
	}
	
	public void OnStoreButtonPressed()
	{
		PopoutMenuLeave();
		if(m_StatsMenuOpen)
			CloseStatsMenu();
			
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		EnableMainMenu(false);
		// Puts the store's player at y -17 and keeps its x and z.
		Store.StoreInstance.m_RightSideBackground.m_Player.transform.position = new Vector3(Store.StoreInstance.m_RightSideBackground.m_Player.transform.position.x, -17, Store.StoreInstance.m_RightSideBackground.m_Player.transform.position.z);
		
		if(SaveData.GetEquipItem(SaveData.EquipType.Character) == -1)
		{
			FlurryManager.LogEvent("FirstTime_StorePressed");
			BringInStore();
			Store.StoreInstance.m_FirstTimeInStore = true;
		}
		else
		{
			FlurryManager.LogEvent("ButtonPressed_MainMenu_Store");
			// Only this branch sets the menu to click-through before opening the store.
			Utilities.SetLayerRecursively(gameObject, Utilities.Layers.GUIClickThrough, false);
			
			BringInStore();
		}
	}
	
	private void OnMissionsButtonPressed()
	{
		PopoutMenuLeave();
		if(m_StatsMenuOpen)
			CloseStatsMenu();

		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		
		EnableMainMenu(false);
		FlurryManager.LogEvent("ButtonPressed_MainMenu_Missions");
		
		GoalsMenu.gameObject.SetActiveRecursively(true);
		// The goals panel is activated first and then slides down to local y 192.5.
		iTween.MoveTo(GoalsMenu.gameObject, iTween.Hash("y", 192.5f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInBounce));
	}
	
	private void OnElectedButtonPressed()
	{
		if(m_StatsMenuOpen)
			CloseStatsMenu();
		
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		
		FlurryManager.LogEvent("ButtonPressed_MainMenu_Elected");
		Application.OpenURL("http://www.polls.example/polls.html");	
	}
	
	private void OnAwardsButtonPressed()
	{
		if(m_StatsMenuOpen)
			CloseStatsMenu();

		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		FlurryManager.LogEvent("ButtonPressed_MainMenu_Awards");
	}
	
	private void OnNewsButtonPressed()
	{
		if(m_StatsMenuOpen)
			CloseStatsMenu();

		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		
		FlurryManager.LogEvent("ButtonPressed_MainMenu_News");
		Application.OpenURL("http://www.studio.example");	
	}
	 
	private void OnCreditsButtonPressed()
	{
		if(m_StatsMenuOpen)
			CloseStatsMenu();
		
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		EnableMainMenu(false);
		FlurryManager.LogEvent("ButtonPressed_MainMenu_Credits");
		
		// CloseCredits turns the main buttons back on when the credits end.
		credits.GetComponent<CreditsGroup>().Activate();
	}

	#endregion
	
	#region Goals menu functions

	private void GoalsBackButtonPressed()
	{
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClickBack);
		// With the set complete, back fetches the next mission set, refreshes the labels and
		// leaves the panel open. Otherwise the panel slides to y 800, and DeactivateGoalsMenu
		// re-enables the main buttons when the slide ends.
		if(MissionTracker.missionTracker.CurrentMissionSetComplete())
		{
			MissionTracker.missionTracker.GetSetOfMissions();
			GoalsMenu.GetComponent<GoalsBG>().UpdateLabels();
		}
		else
		{
			iTween.MoveTo(GoalsMenu.gameObject, iTween.Hash("y", 800f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInQuad, 
					"oncomplete", "DeactivateGoalsMenu", "oncompletetarget", gameObject));
		
		}
	}

	#endregion
	
	#region Stats menu functions
	
	private void StatsBackButtonPressed()
	{
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClickBack);
		CloseStatsMenu();
	}
	
	private void CloseStatsMenu()
	{
		iTween.MoveTo(StatsMenu.gameObject, iTween.Hash("x", 275f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInQuad, 
				"oncomplete", "DeactivateStatsMenu", "oncompletetarget", gameObject));
		// The flag clears at once, while deactivation waits for the tween's oncomplete.
		m_StatsMenuOpen = false;
	}
	
	public void ToggleMusic()
	{
		FlurryManager.LogEvent("ButtonPressed_MainMenu_ToggleMusic");
		
		AudioManager.AudioManagerInstance.ToggleMusic();
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
	}
	
	public void ToggleSFX()
	{
		FlurryManager.LogEvent("ButtonPressed_MainMenu_ToggleSFX");
		
		AudioManager.AudioManagerInstance.ToggleSFX();
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
	}
	#endregion
	#region Other menu stuff
	
	//slide done callbacks
	void DeactivateGoalsMenu()
	{
		// Called by name from the goals panel's slide-out tween.
		GoalsMenu.gameObject.SetActiveRecursively(false);
		EnableMainMenu(true);
	}
	
	void DeactivateStatsMenu()
	{
		StatsMenu.gameObject.SetActiveRecursively(false);
	}
	
	private void RetransferPurchaseClicked()
	{
		// Popup is kept in confirmPopup so the yes and no handlers can destroy it.
		confirmPopup = UnityEngine.Object.Instantiate(m_ConfirmPopupPrefab, new Vector3(0, 0, -100), Quaternion.identity) as PopUp;
		// The No button only destroys the popup; the Yes button also starts the restore.
		confirmPopup.Initialize("Re-Download Transactions");
		confirmPopup.m_YesDelegate = RetransferYes;
		confirmPopup.m_NoDelegate = RetransferNo;
	}
	
	private void RetransferYes()
	{
		// The overlay and requesting indicator stay up until RestoreFailed or RestoreFinished
		// hides them.
		StoreKitBinding.restoreCompletedTransactions();
		Destroy(confirmPopup.gameObject);
		ShowTransparent(true);
		m_Store.m_RightSideBackground.m_Requesting.SetActiveRecursively(true);
	}
	
	private void RetransferNo()
	{
		Destroy(confirmPopup.gameObject);
	}
	
	/// <summary>
	/// The failure message is ignored; failure cleans up the same way success does.
	/// </summary>
	private void RestoreFailed(string s)
	{
		ShowTransparent(false);
		m_Store.m_RightSideBackground.m_Requesting.SetActiveRecursively(false);
	}
	
	private void RestoreFinished()
	{
		ShowTransparent(false);
		m_Store.m_RightSideBackground.m_Requesting.SetActiveRecursively(false);
	}
	
	void OnOpenFeintClicked()
	{
		FlurryManager.LogEvent("ButtonPressed_MainMenu_OpenFeint");
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		Debug.Log("OF");
	}
	
	private void CloseCredits()
	{
		EnableMainMenu(true);
		CreditsControl.creditsControl.CloseCredits();
	}
	
	public void EnableMainMenu(bool enabled)
	{
		//sets the main menu to be 'enabled' or not
		//also sets the controls enabled/disabled to collisions are still there
		//inactive objects do not return a hit when you check ScreenPointToRay()
		if(enabled)
		{
			// true puts the listed objects on the GUI layer and false on GUIClickThrough; only
			// MainMenuButtonsToDisable is affected.
			foreach(GameObject g in MainMenuButtonsToDisable)
				Utilities.SetLayerRecursively(g, Utilities.Layers.GUI, false);
		}
		else
		{
			foreach(GameObject g in MainMenuButtonsToDisable)
				Utilities.SetLayerRecursively(g, Utilities.Layers.GUIClickThrough, false);
		}
	}

	private void OnFacebookLogoutPressed()
	{
		Debug.Log("Facebook logout");
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		
		// A logged-in player gets a yes/no logout prompt; otherwise an OK popup says where to
		// connect.
		if (SocialManager.IsFacebookLoggedIn())
		{
			FlurryManager.LogEvent("Facebook Logout Clicked");
			popMessage = (PopUp)GameObject.Instantiate(MainMenu.MenuInstance.m_ConfirmPopup_MoreText_Prefab);
			popMessage.Initialize("DO YOU WANT LOG OUT OF FACEBOOK?");
			popMessage.transform.parent = transform;
			// The popup is parented to the menu and placed at local z -1800.
			popMessage.transform.localPosition = new Vector3(0, 0, -1800);
			popMessage.m_YesDelegate = FacebookLogoutYes;
			popMessage.m_NoDelegate = FacebookLogoutNo;
		}
		else
		{
			FlurryManager.LogEvent("Facebook Already Logged Out");
			
			popMessage = (PopUp)GameObject.Instantiate(MainMenu.MenuInstance.m_OkPopup_MoreText_Prefab);
			popMessage.Initialize("YOU ARE NOT LOGGED IN TO FACEBOOK\nTO CONNECT, GO TO \"CHALLENGE FRIENDS\"");
			popMessage.transform.parent = transform;
			popMessage.transform.localPosition = new Vector3(0, 0, -1800);
			// The OK button only destroys the popup through ResultDone.
			popMessage.m_OKDelegate = ResultDone;
		}
	}
	
	public void ResultDone()
	{
		Destroy(popMessage.gameObject);
		popMessage = null;
	}
	
	public void FacebookLogoutYes()
	{
		Destroy(popMessage.gameObject);
		popMessage = null;
		FlurryManager.LogEvent("Facebook Logout Yes");
		
		// FacebookLogoutDone is passed as the logout callback and is also called right away, so
		// the stored Facebook data is cleared without waiting.
		SocialManager.FacebookLogout(FacebookLogoutDone);
		FacebookLogoutDone();
	}
	
	public void FacebookLogoutDone()
	{
		FlurryManager.LogEvent("Facebook Logout Done");
		
		SocialManager.FacebookLogoutComplete(FacebookLogoutDone);
		// Clears the saved Facebook info, turns the saved Facebook flag off and uninitialises the
		// helper.
		SaveData.SetFacebookInfo(string.Empty, string.Empty);
		SaveData.SaveFacebookEnabled(false);
		FacebookHelper.UninitFacebook();
	}
	
	public void FacebookLogoutNo()
	{
		Destroy(popMessage.gameObject);
		popMessage = null;
		FlurryManager.LogEvent("Facebook Logout Cancel");
	}

	private void OnFacebookButtonPressed() 
	{		
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
		
		// The checks run in order: no character sends the player to the store, then Facebook
		// disabled shows the opt-in popup, then a logged-in player goes straight to the friends
		// screen, and otherwise Facebook is re-initialised first.
		if(SaveData.GetEquipItem(SaveData.EquipType.Character) == -1)
		{
			FlurryManager.LogEvent("Challenge Friend Clicked Before Character Purchased");
			BringInStore();
			Store.StoreInstance.m_FirstTimeInStore = true;
		}
		else if(!SaveData.GetFacebookEnabled())
		{
			// This popup is not given a message through Initialize, so it keeps the prefab's text.
			confirmPopup = UnityEngine.Object.Instantiate(m_FacebookPopup, new Vector3(0, 0, -1500), Quaternion.identity) as PopUp;
			confirmPopup.m_YesDelegate = FacebookYes;
			confirmPopup.m_NoDelegate = FacebookNo;
		}
		else if (SocialManager.IsFacebookLoggedIn())
		{
			GoToFacebook();
		}
		else
		{
			FacebookHelper.UninitFacebook();
			FacebookHelper.InitFacebook();
			GoToFacebook();
		}
	}
	
	private void GoToFacebook()
	{
		// The friend lists are refreshed before the menu is activated.
		FacebookHelper.RefreshLists();
		m_FacebookMenu.Activate();
	}
	
	private void FacebookYes()
	{
		Destroy(confirmPopup.gameObject);
		// The enabled flag is saved before initialisation so later presses skip the opt-in popup.
		SaveData.SaveFacebookEnabled(true);
		FacebookHelper.InitFacebook();
		GoToFacebook();
	}
	
	private void FacebookNo()
	{
		Destroy(confirmPopup.gameObject);
	}
	#endregion

}
