/*
 * Plays the "Game" scene built by GameScene.Load and a small "MainMenu" registered through
 * Host.RegisterLevel, then checks what a player would see and hear. That covers pausing, replay,
 * the best-distance sign, fireworks, the Escape key, music and effects, input recording, friend
 * score markers and scene behaviours. Helpers add scene parts through the level Transform passed
 * to Options.Extra. Add, Obj and Particles come through the static import of GameScene. Static
 * fields keep the parts a test inspects after the load. Tests move time with Host.RunFrames,
 * RunSeconds and RunUntil, listen through the AudioSource OneShots log, and finish by requiring an
 * empty Host.Exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using M = MissionTracker.MissionTypes;
using static GameScene;

/// <summary>J09-J17 in the scene "Game" (GameScene) and a lean "MainMenu".</summary>
public class RunFlowTests
{
	/// <summary>
	/// These properties read the singletons on every access, so they follow the new instances after
	/// a replay or a reload.
	/// </summary>
	static PresidentPlayer Player { get { return PresidentPlayer.Instance; } }
	static AudioManager Audio { get { return AudioManager.AudioManagerInstance; } }
	static Tracker Track { get { return Tracker.TrackerInstance; } }
	static float X { get { return Player.transform.position.x; } }

	/// <summary>
	/// Waits until the player has left the limo and can be controlled: enabled, OverrideInput off,
	/// grounded, and the pause button shown. Then 0.2 s more gets the run under way.
	/// </summary>
	static void UntilRunning()
	{
		Assert.True(Host.RunUntil(() => Player.enabled && !Player.OverrideInput && Player.IsGrounded && PauseButton.pauseButton.gameObject.active, 10));
		Host.RunSeconds(0.2f);
	}

	static void Press(POINTER_INFO.INPUT_EVENT e) { GameScene.JumpButton.SendInput(e, Vector3.zero); }

	static UIButton ButtonNamed(string name) { return GameObject.Find(name).GetComponent<UIButton>(); }

	/// <summary>
	/// OneShots only grows, so the entries past the count taken before the action are exactly the
	/// clips played during it.
	/// </summary>
	static List<string> SoundsDuring(Action action)
	{
		int before = Audio.SoundEffectSource.OneShots.Count;
		action();
		return Audio.SoundEffectSource.OneShots.Skip(before).Select(c => c.name).ToList();
	}


	// ---- the host's part added to the scene "Game" for these jobs ----

	static HighscoreSign s_Sign;
	static HighscorePopup s_Popup;
	static FireworksTrigger s_Fireworks;

	/// <summary>The best-distance sign and its smash trigger, fireworks on the player, an eagle cycle; the banner on the HUD.</summary>
	static void RunExtras(Transform level)
	{
		// Parked at x -1000 until a best distance places it; the tests assert this spot whenever
		// no sign should show.
		s_Sign = Add<HighscoreSign>("HighscoreSign", level, -1000, 2);
		s_Sign.Text = Add<SpriteText>("Text", s_Sign.transform);
		s_Sign.Marker = s_Sign.gameObject.AddComponent<MeshRenderer>();
		s_Sign.Marker.sharedMaterial = new Material { name = "Sign" };
		s_Sign.SmashMaterial = new Material { name = "SignSmashed" };
		s_Sign.SmashParticles = new[] { Particles("Smash1", s_Sign.transform), Particles("Smash2", s_Sign.transform) };
		s_Sign.BulletTimeSpeed = 2;
		BoxCollider smash = Add<BoxCollider>("Smash", s_Sign.transform);
		// A thin, tall trigger that the running player cannot miss.
		smash.isTrigger = true; smash.size = new Vector3(0.5f, 10, 4);
		smash.gameObject.AddComponent<HighscoreSmash>().Sign = s_Sign;
		// Hidden at y 400 on the HUD and slid to ShowPosition 200 while shown.
		s_Popup = Add<HighscorePopup>("HighscorePopup", GameScene.Hud.transform, 0, 400);
		s_Popup.ShowPosition = 200;

		// Parented to the player so they travel with the run. J13 expects one show per 20 units of
		// distance.
		s_Fireworks = Add<FireworksTrigger>("Fireworks", level.GetComponentInChildren<PresidentPlayer>().transform);
		s_Fireworks.Interval = 20;
		s_Fireworks.Particles = Particles("FireworksParticles", s_Fireworks.transform);

		EagleCycle eagles = Add<EagleCycle>("EagleCycle", level);
		eagles.MinTime = 1; eagles.MaxTime = 2;
		// J10 counts the clones of this prefab to see eagles spawn in both runs.
		eagles.EaglePrefab = Host.CreatePrefab("EagleAttack");
	}

	/// <summary>
	/// Both music loops are 60 s clips that loop between 5 and 55 s. Reflection gives every public
	/// AudioClip field a 0.5 s clip named after the field, so OneShots entries carry field names
	/// such as "MenuClickSound".
	/// </summary>
	static void AudioObject(float minRepeatTime)
	{
		AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		audio.MusicSource = audio.gameObject.AddComponent<AudioSource>();
		audio.SoundEffectSource = audio.gameObject.AddComponent<AudioSource>();
		audio.MusicSource.playOnAwake = audio.SoundEffectSource.playOnAwake = false;
		audio.MenuMusic = new MusicLoop { Clip = new AudioClip("menu", 60f), Loop = true, LoopStart = 5f, LoopEnd = 55f };
		audio.GameMusic = new MusicLoop { Clip = new AudioClip("game", 60f), Loop = true, LoopStart = 5f, LoopEnd = 55f };
		foreach (System.Reflection.FieldInfo f in typeof(AudioManager).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(audio, new AudioClip(f.Name, 0.5f));
		audio.MinRepeatTime = minRepeatTime;
	}

	/// <summary>A lean "MainMenu": audio, camera, the MainMenu with what it touches, its confirm popup prefab.</summary>
	static void RegisterMenu(Action<Transform> extra = null)
	{
		// The helper levels build nothing. "LoadMainMenuScene" leaves only a "Loading" object, so
		// tests can check that level loaded without a real menu behind it.
		Host.RegisterLevel("DoNotDestroy", () => { });
		Host.RegisterLevel("MainMenuBackground", () => { });
		Host.RegisterLevel("LoadMainMenuScene", () => new GameObject("Loading"));
		Host.RegisterLevel("MainMenu", () => {
			AudioObject(0.5f);
			Add<Camera>("Camera", null, 0, 0).tag = "MainCamera";
			MainMenu menu = Add<MainMenu>("MainMenu", null);
			Transform t = menu.transform;
			menu.m_Transparent = Obj("Transparent", t); menu.m_HelpScreens = Obj("Help", t); menu.m_LoadingScreen = Obj("Loading", t);
			menu.m_RateThisButton = Obj("Rate", t); menu.m_RateThisBackground = Obj("RateBG", t);
			menu.m_Logo = Obj("Logo", t); menu.m_MenuBG = Obj("MenuBG", t); menu.m_StoreParent = Obj("Store", t);
			// The toggles call ToggleMusic and ToggleSFX on the menu by name.
			menu.m_MusicBtn = Add<UIStateToggleBtn>("Music", t); menu.m_MusicBtn.scriptWithMethodToInvoke = menu; menu.m_MusicBtn.methodToInvoke = "ToggleMusic";
			menu.m_SFXBtn = Add<UIStateToggleBtn>("SFX", t); menu.m_SFXBtn.scriptWithMethodToInvoke = menu; menu.m_SFXBtn.methodToInvoke = "ToggleSFX";
			PopUp popup = Host.CreatePrefab("ConfirmPopup").AddComponent<PopUp>();
			popup.m_MainText = Add<SpriteText>("Text", popup.transform);
			foreach (string h in new[] { "YesClicked", "NoClicked" })
			{
				// The buttons are named "Yes" and "No" after their handlers, which is the name
				// Answer looks them up by.
				UIButton b = Add<UIButton>(h.Replace("Clicked", ""), popup.transform);
				b.scriptWithMethodToInvoke = popup; b.methodToInvoke = h;
			}
			menu.m_ConfirmPopupPrefab = popup;
			if (extra != null) extra(t);
		});
	}

	/// <summary>
	/// Presses a button on the first PopUp found in the scene.
	/// </summary>
	static void Answer(string button) { Object.FindObjectOfType<PopUp>().transform.Find(button).GetComponent<UIButton>().Press(); }

	/// <summary>
	/// The key is held for one frame and released for another, so the press and the release fall on
	/// separate frames.
	/// </summary>
	static void PressKey(KeyCode key)
	{
		Input.PressKey(key);
		Host.RunFrames(1);
		Input.ReleaseKey(key);
		Host.RunFrames(1);
	}

	static void Load(Action<Transform> extra) { GameScene.Load(new GameScene.Options { Chunks = new[] { GameScene.Piece.Votes }, Extra = extra }); }

	/// <summary>
	/// Counts objects by exact name, for example every "EagleAttack(Clone)".
	/// </summary>
	static int Count(string n) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == n); }

	[Fact]
	public void J09_PauseStopsTimeAndMusicShowsGoalsAndResumesRetriesOrLeaves()
	{
		Scene.Reset();
		Host.RegisterLevel("LoadMainMenuScene", () => new GameObject("Loading"));
		GameScene.Load();
		UntilRunning();
		PauseMenu menu = Object.FindObjectOfType<PauseMenu>();
		UIButton pause = PauseButton.pauseButton.GetComponent<UIButton>();
		Assert.True(Audio.MusicSource.isPlaying);

		pause.Press();
		// 0.6 s lets the pause menu slide in. After a further 0.5 s the player has not moved,
		// because the time scale is 0.
		Host.RunSeconds(0.6f);
		float x = X;
		Host.RunSeconds(0.5f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(x, X);
		Assert.False(Audio.MusicSource.isPlaying);
		// The goals panel shows during pause, but without its Back button. The pause menu rests at
		// y 0 when shown and at y 900 when hidden.
		Assert.True(menu.GoalsBackground.gameObject.active && !menu.GoalsBackground.backButton.active);
		Assert.Equal(0f, menu.transform.localPosition.y, 2);
		Assert.StartsWith("Collect 25 votes", menu.GoalsBackground.label1.GetComponent<SpriteText>().Text);

		// A second press on the pause button resumes the run, just as the Resume button does
		// further on.
		pause.Press();
		Host.RunSeconds(0.6f);
		Assert.True(Time.timeScale == 1f && Audio.MusicSource.isPlaying && X > x);
		Assert.Equal(900f, menu.transform.localPosition.y, 2);

		pause.Press();
		Host.RunSeconds(0.6f);
		ButtonNamed("OnResumeButtonPressed").Press();
		Host.RunSeconds(0.6f);
		Assert.True(Time.timeScale == 1f && Audio.MusicSource.isPlaying);
		Assert.Equal(900f, menu.transform.localPosition.y, 2);

		// Retry: the run starts over from the limo.
		Host.RunSeconds(1f);
		// The run has covered more than 10 units, so the retry's reset to 0 can be seen.
		Assert.True(Track.GetDistance() > 10);
		pause.Press();
		Host.RunSeconds(0.6f);
		ButtonNamed("OnRetryButtonPressed").Press();
		Host.RunFrames(2);
		// Retry puts the player back in the limo with the time scale restored and the pause button
		// hidden until the run starts again.
		Assert.True(Time.timeScale == 1f && Player.transform.parent.name == "Limo" && !PauseButton.pauseButton.gameObject.active);
		Assert.Equal(0, Track.GetDistance());
		UntilRunning();

		pause.Press();
		Host.RunSeconds(0.6f);
		// Leaving for the main menu from a paused run also sets the time scale back to 1.
		ButtonNamed("OnMainMenuButtonPressed").Press();
		Host.RunFrames(1);
		Assert.Equal("LoadMainMenuScene", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void J10_ReplayRestartsTheLevelInPlaceAndASecondRunScoresOnItsOwn()
	{
		Scene.Reset();
		GameScene.Load(new GameScene.Options {
			Chunks = new[] { GameScene.Piece.Votes | GameScene.Piece.Pit }, StartChunk = GameScene.Piece.Votes | GameScene.Piece.Picketer,
			Missions = new[] { (M.JumpMissionSingleGame, 3, 0), (M.CollectVotes, 1000, 0), (M.RunMiles, 5000, 0) },
			Extra = RunExtras });
		Assert.True(Host.RunUntil(() => Player.IsDead, 20));
		Assert.False(Player.HasShoes); // the start chunk's picketer took them
		Host.RunSeconds(1.5f);
		// The eagle count is taken now, so the second run can be shown to spawn more.
		int firstDistance = Track.GetDistance(), firstVotes = Track.CurrentVotes, eagles = Count("EagleAttack(Clone)");
		Assert.True(firstVotes > 0 && firstDistance > 40 && eagles > 0);

		ButtonNamed("Replay").Press();
		Host.RunFrames(2);
		DistanceLevelGenerator generator = DistanceLevelGenerator.LevelGenInstance;
		Assert.Equal("Limo", Player.transform.parent.name);
		Assert.Equal(new[] { 0, 0 }, new[] { Track.CurrentVotes, Track.GetDistance() });
		// Replay rebuilds from the start chunk at x 0. Every other pooled chunk is marked
		// available and parked at -1000.
		Assert.Equal("StartChunk(Clone)", generator.CurrentChunks[0].name);
		Assert.Equal(0f, generator.CurrentChunks[0].transform.position.x);
		Assert.True(generator.AllChunks.SelectMany(p => p.InstantiatedChunks).Where(c => !generator.CurrentChunks.Contains(c)).All(c => c.IsAvailable && c.transform.position.x == -1000));
		// The camera does not follow and the sign stays parked until the player leaves the limo.
		Assert.False(Camera.main.GetComponent<RunnerCameraController>().enabled);
		Assert.True(Camera.main.GetComponent<BackgroundStitcher>().Layers[0].CurrentBackgrounds[0].transform.position.x < 30);
		Assert.Equal(-1000f, s_Sign.transform.position.x);
		Assert.False(EndGameMenu.endGameMenu.ResultsMenu.active);

		// Over the first pit, past the sign at the first run's distance, into the next.
		UntilRunning();
		// Once the run starts, the sign stands at the first run's distance plus StartX, which is
		// cut to an int.
		Assert.Equal(firstDistance + (int)Track.StartX, s_Sign.transform.position.x);
		// Holding jump for 40 frames from x 45.5 carries the player over the first pit, so the
		// second run goes further than the first.
		Assert.True(Host.RunUntil(() => X > 45.5f, 10));
		Press(POINTER_INFO.INPUT_EVENT.PRESS);
		Host.RunFrames(40);
		Press(POINTER_INFO.INPUT_EVENT.RELEASE);
		Assert.True(Host.RunUntil(() => Player.IsDead, 20));
		Assert.False(Player.HasShoes); // a new picketer stood at the same spot
		Host.RunSeconds(1.5f);
		Assert.Equal(s_Sign.SmashMaterial, s_Sign.Marker.sharedMaterial);
		int distance = Track.GetDistance(), votes = Track.CurrentVotes;
		Assert.True(distance > firstDistance + 10 && votes > 0);
		Assert.True(Count("EagleAttack(Clone)") > eagles);
		// The best distance is this run's, since it is longer. Votes and distance are summed over
		// both runs, and two games are counted.
		Assert.Equal(new[] { distance, firstVotes + votes, firstDistance + distance, 2 }, new[] { SaveData.GetLocalBestDistance(), SaveData.GetTotalVotesCollected(), SaveData.GetTotalDistanceRun(), SaveData.GetTotalGames() });
		// The results show only this run's votes.
		Assert.Equal(votes.ToString(), EndGameMenu.endGameMenu.resultsVoteLabel.GetComponent<SpriteText>().Text);
		// Two jumps in each run (out of the limo, over the pit): the one-game mission of 3 is not done.
		Assert.False(MissionTracker.missionTracker.currentMissions[0].missionFinished);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void J11_TheSignStandsAtTheBestDistanceAndPassingItSmashesItWithTheHighScorePopup()
	{
		Scene.Reset();
		// Saves a best distance of 49, so the sign goes up at 49 + StartX and shows "49".
		SaveData.LocalStatUpdate(49, 5);
		Load(RunExtras);
		UntilRunning();
		Assert.True(Host.RunUntil(() => s_Sign.transform.position.x > 0, 3));
		float signX = 49 + (int)Track.StartX;
		Assert.Equal(signX, s_Sign.transform.position.x);
		Assert.True(s_Sign.Text.Text == "49" && !s_Popup.gameObject.active && s_Sign.Marker.sharedMaterial.name == "Sign");

		// Running 0.5 past the sign smashes it: the break-record sound plays, the material is
		// swapped and the particles start.
		List<string> sounds = SoundsDuring(() => Assert.True(Host.RunUntil(() => X > signX + 0.5f, 10)));
		Assert.Contains("BreakRecordSound", sounds);
		Assert.Equal(s_Sign.SmashMaterial, s_Sign.Marker.sharedMaterial);
		Assert.True(s_Sign.SmashParticles.All(p => p.isPlaying));
		Assert.True(s_Popup.gameObject.active);
		// The popup stays at its shown position 200 for about 2.4 s, and by 3.1 s it is hidden
		// again at 400.
		Host.RunSeconds(2.4f);
		Assert.True(s_Popup.gameObject.active);
		Assert.Equal(200f, s_Popup.transform.localPosition.y, 2);
		Host.RunSeconds(0.7f);
		Assert.False(s_Popup.gameObject.active);
		Assert.Equal(400f, s_Popup.transform.localPosition.y, 2);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void J13_FireworksGoOffEveryIntervalWithSoundsButSilentlyInTheMainMenu()
	{
		Scene.Reset();
		Load(RunExtras);
		UntilRunning();
		// The first show goes off at distance 20, which is the Interval.
		List<string> sounds = SoundsDuring(() => Assert.True(Host.RunUntil(() => Audio.SoundEffectSource.OneShots.Any(c => c.name == "FireworksSound"), 5)));
		Assert.Equal(20, Track.GetDistance());
		Assert.True(s_Fireworks.Particles.isPlaying);
		sounds.AddRange(SoundsDuring(() => Assert.True(Host.RunUntil(() => Track.GetDistance() >= 41, 5))));
		sounds.AddRange(SoundsDuring(() => Host.RunSeconds(5)));
		// One show per full 20 units run; 61 units, for example, gives 3.
		int shows = Track.GetDistance() / 20;
		Assert.Equal(shows, sounds.Count(n => n == "FireworksSound"));
		// Each show produces between 12 and 12 × shows launch and burst sounds over the whole run.
		Assert.InRange(sounds.Count(n => n == "FireworksLaunchSound"), 12, 12 * shows);
		Assert.InRange(sounds.Count(n => n == "FireworksBurstSound"), 12, 12 * shows);

		// In the main menu's background the fireworks are silent.
		RegisterMenu(menu => {
			FireworksTrigger f = Add<FireworksTrigger>("MenuFireworks", menu);
			f.Interval = 10;
			f.Particles = Particles("Particles", f.transform);
			f.gameObject.AddComponent<ConstantMove>().Velocity = new Vector3(20, 0, 0);
		});
		Application.LoadLevel("MainMenu");
		Host.RunFrames(1);
		FireworksTrigger menuFireworks = Object.FindObjectOfType<FireworksTrigger>();
		Assert.DoesNotContain("FireworksSound", SoundsDuring(() => Host.RunSeconds(5))); // the run's late bursts may still sound
		sounds = SoundsDuring(() => Assert.True(Host.RunUntil(() => menuFireworks.Particles.isPlaying, 1)));
		sounds.AddRange(SoundsDuring(() => Host.RunSeconds(3)));
		Assert.DoesNotContain(sounds, n => n.StartsWith("Fireworks"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void J14_EscapeAsksToLeaveTheRunOrToQuitInTheMainMenu()
	{
		Scene.Reset();
		RegisterMenu();
		// The main menu is loaded before the game, so the Escape popups can be checked in both
		// scenes.
		Host.LoadLevel("MainMenu");
		Host.RunSeconds(1);
		GameScene.Load();
		UntilRunning();

		// Escape on the pause menu un-pauses.
		PauseButton.pauseButton.GetComponent<UIButton>().Press();
		Host.RunSeconds(0.6f);
		Assert.Equal(0f, Time.timeScale);
		// Escape on the pause menu resumes the run instead of asking to leave.
		PressKey(KeyCode.Escape);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.Exceptions);

		// While running, Escape opens the confirm popup under the camera and freezes time until it
		// is answered.
		PressKey(KeyCode.Escape);
		PopUp popup = Object.FindObjectOfType<PopUp>();
		Assert.Equal("Return to Main Menu?", popup.m_MainText.Text);
		Assert.Equal(Camera.main.transform, popup.transform.parent);
		Assert.Equal(0f, Time.timeScale);
		float x = X;
		Host.RunSeconds(0.5f);
		Assert.Equal(x, X);
		Answer("No");
		Host.RunSeconds(0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(popup);
		Assert.True(X > x);

		PressKey(KeyCode.Escape);
		// "Yes" leaves for the main menu with the time scale back at 1.
		Answer("Yes");
		Host.RunFrames(1);
		Assert.Equal("LoadMainMenuScene", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);

		Application.LoadLevel("MainMenu");
		Host.RunSeconds(1);
		// In the menu, Escape asks to quit instead. Application.QuitCalled stays false on "No" and
		// is set once "Yes" is pressed.
		PressKey(KeyCode.Escape);
		popup = Object.FindObjectOfType<PopUp>();
		Assert.Equal("Exit Game?", popup.m_MainText.Text);
		Answer("No");
		Host.RunFrames(1);
		Assert.False(popup || Application.QuitCalled);
		PressKey(KeyCode.Escape);
		Answer("Yes");
		Assert.True(Application.QuitCalled);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void J15_MusicPerSceneLoopsAndDucksEffectsThrottleAndTogglesAreSaved()
	{
		// Ducked from the fatal bump until the player stops.
		Scene.Reset();
		GameScene.Load(new GameScene.Options { Chunks = new[] { GameScene.Piece.Votes | GameScene.Piece.Obstacle } });
		Host.RunFrames(1);
		Assert.True(Audio.MusicSource.isPlaying && Audio.MusicSource.clip.name == "game");
		Assert.True(Host.RunUntil(() => Player.IsDead, 20));
		// The fatal hit drops the music to 0.25 while the player still slides. Full volume returns
		// the frame after the player is disabled.
		Assert.True(Audio.MusicSource.volume == 0.25f && Player.enabled);
		Assert.True(Host.RunUntil(() => !Player.enabled, 5));
		Host.RunFrames(1);
		Assert.Equal(1f, Audio.MusicSource.volume);

		// The menu's music loops between its points; a click within MinRepeatTime (0.5 s) of the last is not heard.
		Scene.Reset();
		RegisterMenu();
		Host.LoadLevel("MainMenu");
		Host.RunSeconds(0.6f);
		Assert.True(Audio.MusicSource.isPlaying && Audio.MusicSource.clip.name == "menu");
		// About 55.6 s of playback passes LoopEnd 55 and wraps to LoopStart 5, so the clip time
		// lands between 5 and 6.
		Host.RunSeconds(55);
		Assert.True(Audio.MusicSource.isPlaying && Audio.MusicSource.time > 5 && Audio.MusicSource.time < 6);
		MainMenu menu = MainMenu.MenuInstance;
		// Music presses go off, on, off, and so do the SFX presses. Only three clicks are heard,
		// and the second music press, one frame after the first, is inside MinRepeatTime.
		List<string> clicks = SoundsDuring(() => {
			menu.m_MusicBtn.Press();
			Host.RunFrames(1);
			Assert.False(Audio.MusicSource.isPlaying);
			menu.m_MusicBtn.Press();
			Host.RunSeconds(0.6f);
			Assert.True(Audio.MusicSource.isPlaying);
			menu.m_MusicBtn.Press();
			Host.RunSeconds(0.6f);
			menu.m_SFXBtn.Press();
			Host.RunSeconds(0.6f);
			menu.m_SFXBtn.Press();
			menu.m_SFXBtn.Press();
		});
		Assert.Equal(new[] { "MenuClickSound", "MenuClickSound", "MenuClickSound" }, clicks);
		// Both toggles are saved as disabled.
		Assert.False(SaveData.GetMusicEnabled() || SaveData.GetSoundEnabled());

		// After a restart of the game the next AudioManager reads both back: no music, no effects, toggles off.
		Host.Reset();
		// The static mute flags are cleared by hand after the host reset, so only the saved
		// settings can mute the next AudioManager.
		AudioManager.MusicMuted = AudioManager.SFXMuted = false;
		RegisterMenu();
		Host.LoadLevel("MainMenu");
		Host.RunSeconds(1);
		Assert.False(Audio.MusicSource.isPlaying);
		// State 1 is how each toggle shows that it is off.
		Assert.Equal(new[] { 1, 1 }, new[] { MainMenu.MenuInstance.m_MusicBtn.StateNum, MainMenu.MenuInstance.m_SFXBtn.StateNum });
		GameScene.Load();
		Assert.Empty(SoundsDuring(() => UntilRunning()));
		Assert.False(Audio.MusicSource.isPlaying);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>Runs frames, noting the fixed step since the load at which the player's jump changed.</summary>
	static List<(int, bool)> JumpChanges(float seconds, float loadedAt, Action<int> perFrame = null)
	{
		List<(int, bool)> changes = new List<(int, bool)>();
		bool last = false;
		// Runs seconds × 60 frames. Each change in IsJumpPressed is logged as the fixed step since
		// loadedAt, and the assignment inside the tuple also updates last.
		for (int frame = 0; frame < seconds * 60; frame++)
		{
			if (perFrame != null) perFrame(frame);
			Host.RunFrames(1);
			if (Player.IsJumpPressed != last)
				changes.Add((Mathf.RoundToInt((Time.fixedTime - loadedAt) / Time.fixedDeltaTime), last = Player.IsJumpPressed));
		}
		return changes;
	}

	static RunnerInputRecorder WithRecorder(Transform level) { return level.GetComponentInChildren<PresidentPlayer>().gameObject.AddComponent<RunnerInputRecorder>(); }

	[Fact]
	public void J16_RKeyReplaysTheRecordedJumpsAtTheSameTicksWithTheSameSeed()
	{
		Scene.Reset();
		// Clears any recording held in memory, so this run records afresh.
		RunnerInputRecorder.RecordedEvents = null;
		Load(l => WithRecorder(l));
		float loadedAt = Time.fixedTime;
		int seed = Random.seed;
		List<(int, bool)> recorded = null;
		List<string> sounds = SoundsDuring(() => recorded = JumpChanges(8, loadedAt, frame => {
			// Two presses, at frames 300 to 310 and 400 to 440. With the limo's own leap this
			// gives six changes of the jump state.
			if (frame == 300 || frame == 400) Press(POINTER_INFO.INPUT_EVENT.PRESS);
			if (frame == 310 || frame == 440) Press(POINTER_INFO.INPUT_EVENT.RELEASE);
		}));
		Assert.Equal(new[] { true, false, true, false, true, false }, recorded.Select(c => c.Item2));
		// The recorder stores the seed the run was loaded with.
		Assert.Equal(seed, RunnerInputRecorder.RecordedSeed);
		float x = X;

		PresidentPlayer first = Player;
		// R reloads the level, and the old player is gone within 0.1 s.
		Input.PressKey(KeyCode.R);
		Assert.True(Host.RunUntil(() => !first, 0.1f));
		Input.ReleaseKey(KeyCode.R);
		loadedAt = Time.fixedTime;
		// The replay restores the recorded seed and feeds back the jump changes at the same fixed
		// steps, with the same jump sounds and the same end position to one decimal.
		Assert.Equal(seed, Random.seed);
		List<(int, bool)> replayed = null;
		List<string> replayedSounds = SoundsDuring(() => replayed = JumpChanges(8, loadedAt));
		Assert.Equal(recorded, replayed);
		Assert.Equal(sounds.Where(n => n.StartsWith("Jump")), replayedSounds.Where(n => n.StartsWith("Jump")));
		Assert.Equal(x, X, 1);

		// A saved recording wins over the one in memory: its jumps (after the limo's own) and its seed.
		RunnerInputSave save = ScriptableObject.CreateInstance<RunnerInputSave>();
		save.Seed = 12345;
		save.InputEvents = new List<InputEventClass> { new InputEventClass(299, true), new InputEventClass(349, false) };
		Scene.Reset();
		Load(level => WithRecorder(level).SaveFile = save);
		Assert.Equal(12345, Random.seed);
		Assert.Equal(recorded.Take(2).Concat(new[] { (300, true), (350, false) }), JumpChanges(8, Time.fixedTime));
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>FriendScoreSetup and its marker prefab, growing from 15 units away to full size at 5.</summary>
	static void WithFriendMarkers(Transform level)
	{
		// The marker prefab has a name text, a line, and a ShowDistance and FullSizeDistance that
		// drive how it appears and grows.
		GameObject prefab = Host.CreatePrefab("ScoreMarker");
		FriendScoreMarker marker = Add<FriendScoreMarker>("Marker", prefab.transform);
		marker.gameObject.AddComponent<MeshRenderer>();
		marker.NameText = new[] { Add<SpriteText>("Name", marker.transform) };
		marker.Line = Obj("Line", marker.transform);
		marker.ShowDistance = 10; marker.FullSizeDistance = 5;
		Add<FriendScoreSetup>("FriendScores", level).ScoreMarker = prefab;
	}

	static void Friends(params (string id, string name, int score)[] friends)
	{
		// Initialize starts from an empty friend list. A negative score sets no score, so that
		// friend gets no marker.
		FacebookFriends.Initialize();
		foreach (var f in friends) FacebookFriends.AddFriendEntry(f.id, f.name);
		foreach (var f in friends) if (f.score >= 0) FacebookFriends.SetFriendScoreByID(f.id, f.score);
	}

	[Fact]
	public void J12_FriendMarkersAppearAndGrowNearTheirScoresAndOnlyTheChallengersInAChallenge()
	{
		Scene.Reset();
		Friends(("1", "Zoe", 60), ("2", "Al", 90), ("3", "Bo", -1));
		Load(WithFriendMarkers);
		UntilRunning();
		FriendScoreMarker[] markers = Object.FindObjectsOfType<FriendScoreMarker>().OrderBy(m => m.Score).ToArray();
		// Only friends with a score get a marker, named and scored as registered.
		Assert.Equal(new[] { "Zoe 60", "Al 90" }, markers.Select(m => m.NameText[0].Text + " " + m.Score));
		Assert.True(markers.All(m => !m.renderer.enabled && !m.NameText[0].gameObject.active));

		float zoe = Track.StartX + 60;
		Assert.True(Host.RunUntil(() => markers[0].renderer.enabled, 10));
		// Zoe's marker, at StartX + 60, shows once the player is 14 to 15 units away.
		Assert.InRange(zoe - X, 14, 15);
		Assert.True(markers[0].NameText[0].gameObject.active && !markers[1].renderer.enabled);
		// It starts below 0.2 scale, reaches about half size at 10 units away and full size at 5.
		// Its line appears shortly after full size.
		Assert.True(markers[0].transform.localScale.x < 0.2f && Host.RunUntil(() => X > zoe - 10, 2));
		Assert.InRange(markers[0].transform.localScale.x, 0.45f, 0.6f);
		Assert.True(Host.RunUntil(() => X > zoe - 5, 2));
		Host.RunFrames(1);
		Assert.True(markers[0].transform.localScale.x == 1 && !markers[0].Line.active);
		Assert.True(Host.RunUntil(() => markers[0].Line.active, 2));
		Assert.Equal(zoe, markers[0].transform.parent.position.x);

		// Answering a challenge: the challenger's marker only, at its distance.
		Scene.Reset();
		Friends(("1", "Zoe", 60), ("2", "Al", 90));
		// Answering Al's challenge: the only marker is Al's, at the challenge's 45 instead of his
		// saved 90.
		FacebookFriends.AddReceivedChallenge("c7", "2", "me", 45, 12);
		FacebookFriends.RespondingToChallenge("c7");
		Load(WithFriendMarkers);
		Host.RunFrames(2);
		// The response is completed only after the load, so the markers are built while the
		// challenge is still being answered.
		FacebookFriends.ResponseComplete();
		Assert.Equal(new[] { "Al 45" }, Object.FindObjectsOfType<FriendScoreMarker>().Select(m => m.NameText[0].Text + " " + m.Score));
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>The scene behaviours, above the run (y 100 and up) unless they need the player.</summary>
	static void WithBehaviours(Transform level)
	{
		PresidentPlayer player = level.GetComponentInChildren<PresidentPlayer>();
		// A mover runs through three triggers into a wall.
		ObstacleMover mover = Add<ObstacleMover>("Mover", level, 0, 100);
		mover.gameObject.AddComponent<CharacterController>();
		mover.Velocity = new Vector3(5, 0, 0);
		BoxCollider Trigger(string name, float x, float y)
		{
			BoxCollider b = Add<BoxCollider>(name, level, x, y);
			b.isTrigger = true; b.size = new Vector3(0.5f, 3, 4);
			return b;
		}
		Trigger("Untouched", 2, 100).gameObject.AddComponent<DestroyOnTouch>();
		// The only DestroyOnTouch trigger on the run's path, at x 25, which the player reaches.
		Trigger("Touched", 25, 1).gameObject.AddComponent<DestroyOnTouch>();
		Animation flag = Add<Animation>("Flag", level, 0, 150);
		flag.AddClip(new AnimationClip("wave", 5f), "wave");
		flag.playAutomatically = false;
		Trigger("AnimationTrigger", 4, 100).gameObject.AddComponent<TriggerAnimation>().animationToTrigger = flag;
		TriggerEffect effect = Trigger("EffectTrigger", 6, 100).gameObject.AddComponent<TriggerEffect>();
		effect.Effect = Particles("Effect", effect.transform);
		effect.Effect.duration = 5;
		effect.Sound = AudioManager.SoundEffect.Cheering;
		Add<BoxCollider>("Wall", level, 10, 100).size = new Vector3(1, 4, 4);

		// Free movers placed above the run: a drifting cloud, scrolling UVs, and a pointer aimed
		// at a target straight above it.
		Add<ConstantMove>("Cloud", level, 0, 110).Velocity = new Vector3(2, 1, 0);
		AnimatedUVs uvs = Add<AnimatedUVs>("River", level, 0, 115);
		uvs.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Water" };
		uvs.uvAnimationRate = new Vector2(0.5f, 0.25f);
		Add<RotateToward>("Pointer", level, 0, 120).target = Obj("Target", level, 0, 125).transform;
		Rigidbody Body(string name, float x)
		{
			Rigidbody r = Add<Rigidbody>(name, level, x, 130);
			r.useGravity = false;
			return r;
		}
		Body("Balloon", 50).gameObject.AddComponent<Drifter>();
		foreach (string name in new[] { "Barrel", "Prop" })
		{
			// Both bodies are set up alike, but only the Barrel is an active prop.
			Rolling rolling = Body(name, name == "Barrel" ? 100 : 110).gameObject.AddComponent<Rolling>();
			rolling.moveForce = 10; rolling.gravity = 5;
			rolling.gameObject.AddComponent<Prop>().activeProp = name == "Barrel";
		}
		// Targets for the click explosion; the test moves them before clicking.
		Body("NearCrate", 200); Body("FarCrate", 220);
		ExplotionAtMouseclick explosion = Add<ExplotionAtMouseclick>("Explosion", level);
		explosion.force = 100; explosion.radius = 5;

		ScoreCounter score = Add<ScoreCounter>("Score", level);
		score.guitext = score.gameObject.AddComponent<GUIText>();
		score.guitext.material = new Material { name = "Font" };
		score.hero = player.gameObject;
		RageSpline spline = Add<RageSpline>("Spline", level, 0, 140);
		foreach (float x in new[] { 0f, 1f, 2f }) spline.AddPoint(new Vector3(x, 0, 0));
		spline.gameObject.AddComponent<Shake>().shakeSize = new Vector2(0.2f, 0.4f);
		Ticker ticker = Add<Ticker>("Ticker", level, 0, 160);
		ticker.m_Text1 = Add<SpriteText>("Text", ticker.transform);
		// The ticker shows its message at 600 units a second.
		ticker.m_Message = "Vote early"; ticker.m_Speed = 600;

		// The model's run clip sends step events to PassEventsToPlayer.
		PresidentAnimator model = player.PresidentPrefabs[0];
		model.gameObject.AddComponent<PassEventsToPlayer>();
		// The run clip's events reach the player through PassEventsToPlayer, which the step sounds
		// rely on.
		model.animation["run"].clip.AddEvent(new AnimationEvent { functionName = "PlayStepSoundA", time = 0.1f });
		model.animation["run"].clip.AddEvent(new AnimationEvent { functionName = "PlaySetpSoundB", time = 0.35f });
	}

	static Transform Named(string name) { return GameObject.Find(name).transform; }

	[Fact]
	public void J17_SceneBehavioursDoWhatTheirCodeSays()
	{
		Scene.Reset();
		Load(WithBehaviours);
		Ticker ticker = Object.FindObjectOfType<Ticker>();
		// The ticker upper-cases its message and starts at x 800.
		Assert.Equal("VOTE EARLY", ticker.m_Text1.Text);
		Assert.Equal(800f, ticker.m_Text1.transform.localPosition.x);
		RageSpline spline = Object.FindObjectOfType<RageSpline>();
		Host.RunFrames(1);
		Assert.Equal("Score: 0", Object.FindObjectOfType<ScoreCounter>().guitext.text);
		Assert.Equal(1, spline.refreshCount);
		// The shake keeps each spline point within 0.1 of its x and within 0.2 of y 0.
		Func<int, bool> nearItsPlace = i => Mathf.Abs(spline.GetPosition(i).x - i) <= 0.1f && Mathf.Abs(spline.GetPosition(i).y) <= 0.2f;
		for (int i = 0; i < 3; i++) Assert.True(nearItsPlace(i));
		Host.RunSeconds(0.5f);
		// 0.5 s at speed 600 moves the text 300, from 800 to 500.
		Assert.Equal(800f - 300f, ticker.m_Text1.transform.localPosition.x, 0);
		Host.RunSeconds(0.5f);
		// A second of frames later the points still jitter around the shape.
		for (int i = 0; i < 3; i++) Assert.True(nearItsPlace(i));

		// At (2, 1, 0) per second, one second of fixed steps takes the cloud from (0, 110) to (2,
		// 111).
		Assert.True(Vector3.Distance(new Vector3(2, 111, 0), Named("Cloud").position) < 1e-3f); // 50 fixed steps
		// The texture offset is the rate times Time.time.
		Assert.True(Vector2.Distance(new Vector2(0.5f, 0.25f) * Time.time, Named("River").renderer.materials[0].GetTextureOffset("_MainTex")) < 1e-3f);
		Assert.True(Vector3.Angle(Vector3.up, Named("Pointer").rotation * Vector3.left) < 0.1f);
		// From the pointer at (0, 120), the target at (5, 115) lies along (5, -5), so the
		// pointer's left axis turns to (1, -1).
		Named("Target").position = new Vector3(5, 115, 0);
		Host.RunFrames(2);
		Assert.True(Vector3.Angle(Named("Pointer").rotation * Vector3.left, new Vector3(1, -1, 0)) < 0.1f);
		Assert.InRange(ticker.m_Text1.transform.localPosition.x, 0f, 800f);

		Rigidbody balloon = Named("Balloon").rigidbody;
		Vector3 v = balloon.velocity, w = balloon.angularVelocity;
		// The balloon drifts with random velocity up to 5 in x and y, none in z, and spins only
		// about z, at up to 2.5.
		Assert.True(v != Vector3.zero && Mathf.Abs(v.x) <= 5 && Mathf.Abs(v.y) <= 5 && v.z == 0 && w.x == 0 && w.y == 0 && Mathf.Abs(w.z) <= 2.5f);
		Rigidbody barrel = Named("Barrel").rigidbody, prop = Named("Prop").rigidbody;
		// The active Barrel falls and rolls with positive z spin, while the inactive Prop stays
		// still.
		Assert.True(barrel.velocity.y < 0 && barrel.angularVelocity.z > 0);
		Assert.True(prop.velocity == Vector3.zero && prop.angularVelocity == Vector3.zero);

		// The mover: through the triggers (only the player destroys on touch), into the wall.
		Host.RunSeconds(1);
		// The mover sets off both trigger effects, but "Untouched" survives because only the
		// player destroys on touch.
		Assert.True(GameObject.Find("Untouched") && Named("Flag").animation.IsPlaying("wave"));
		Assert.True(Object.FindObjectOfType<TriggerEffect>().Effect.isPlaying);
		Assert.Contains(Audio.SoundEffectSource.OneShots, c => c.name == "CheeringSound");
		float stop = Named("Mover").position.x;
		Host.RunSeconds(0.5f);
		Assert.Equal(stop, Named("Mover").position.x);
		// The mover stops against the wall at x 10 with its position between 8.5 and 9.5, and does
		// not move further.
		Assert.InRange(stop, 8.5f, 9.5f);

		// A click pushes bodies within the radius away.
		Input.mousePosition = new Vector3(400, 240, 0);
		// The world point under the click at depth 1. NearCrate, 2 units to its right, lies inside
		// radius 5 and is pushed in +x; FarCrate, 8 above, is outside and stays still.
		Vector3 at = Camera.main.ScreenToWorldPoint(new Vector3(400, 240, 1));
		Named("NearCrate").position = at + new Vector3(2, 0, 0);
		Named("FarCrate").position = at + new Vector3(0, 8, 0);
		Input.PressMouseButton(0);
		Host.RunFrames(1);
		Input.ReleaseMouseButton(0);
		Assert.True(Named("NearCrate").rigidbody.velocity.x > 0 && Named("FarCrate").rigidbody.velocity == Vector3.zero);

		// In the run: steps sound, the score counts past 10, the player destroys what it touches.
		List<string> sounds = SoundsDuring(() => UntilRunning());
		sounds.AddRange(SoundsDuring(() => Host.RunSeconds(1)));
		// The step events on the run clip play both step sounds.
		Assert.True(sounds.Contains("RunStep1Sound") && sounds.Contains("RunStep2Sound"));
		Assert.True(Host.RunUntil(() => X > 26, 5));
		// The player passed x 25 and destroyed "Touched".
		Assert.False(GameObject.Find("Touched"));
		// The score is the floor of x plus one; at x 26.4, for example, it reads "Score: 27".
		Assert.Equal("Score: " + (Mathf.FloorToInt(X) + 1), Object.FindObjectOfType<ScoreCounter>().guitext.text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RunFlowRules_NoBestNoSignMove_SentChallengeNoMarkers_PausedClicksUnthrottled()
	{
		Scene.Reset();
		Friends(("1", "Zoe", 60));
		// A challenge being sent to Zoe suppresses all friend markers during the run.
		FacebookFriends.RegisterIntentToChallenge("1");
		Load(l => { RunExtras(l); WithFriendMarkers(l); });
		UntilRunning();
		Host.RunSeconds(2);
		FacebookFriends.ChallengeComplete();
		// After Scene.Reset there is no best distance, so the sign stays parked with "0".
		Assert.True(s_Sign.transform.position.x == -1000 && s_Sign.Text.Text == "0");
		Assert.Empty(Object.FindObjectsOfType<FriendScoreMarker>());
		// Two clicks in one frame: the second is dropped while running, heard while paused.
		UIButton pause = PauseButton.pauseButton.GetComponent<UIButton>();
		// The first press pauses, so the second press happens during pause and resumes the run.
		Assert.Single(SoundsDuring(() => pause.Press()));
		Assert.Equal(2, SoundsDuring(() => pause.Press()).Count);
		Assert.Empty(Host.Exceptions);
	}
}
