using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The run's flow in the scene "Game" (GameScene): pause, replay, the best-distance sign, friend
/// markers, fireworks, Escape, audio, the input recorder and the scene behaviours.</summary>
public class RunFlowTests
{
	static PresidentPlayer Player { get { return PresidentPlayer.Instance; } }
	static AudioManager Audio { get { return AudioManager.AudioManagerInstance; } }

	static void UntilRunning()
	{
		Assert.True(Host.RunUntil(() => Player.enabled && !Player.OverrideInput && Player.IsGrounded && PauseButton.pauseButton.gameObject.active, 10));
		Host.RunSeconds(0.2f);
	}

	static UIButton ButtonNamed(string name) { return GameObject.Find(name).GetComponent<UIButton>(); }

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

	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component { return Obj(name, parent, x, y).AddComponent<T>(); }

	static ParticleSystem Particles(string name, Transform parent)
	{
		ParticleSystem p = Add<ParticleSystem>(name, parent);
		p.playOnAwake = p.loop = false;
		p.duration = 1; p.startLifetime = 0.5f;
		return p;
	}

	/// <summary>Under the level root: the best-distance sign (parked far behind until placed) with its smash
	/// trigger, fireworks riding on the player, and an eagle cycle; the high-score banner on the HUD.</summary>
	static void RunExtras(Transform level)
	{
		// The sign waits 3 s for the run's start: the limo drives in faster than GameScene's to be out by then.
		level.GetComponentInChildren<IntroSequence>().MoveSpeed = 24;
		s_Sign = Add<HighscoreSign>("HighscoreSign", level, -1000, 2);
		s_Sign.Text = Add<SpriteText>("Text", s_Sign.transform);
		s_Sign.Marker = s_Sign.gameObject.AddComponent<MeshRenderer>();
		s_Sign.Marker.sharedMaterial = new Material { name = "Sign" };
		s_Sign.SmashMaterial = new Material { name = "SignSmashed" };
		s_Sign.SmashParticles = new[] { Particles("Smash1", s_Sign.transform), Particles("Smash2", s_Sign.transform) };
		s_Sign.BulletTimeSpeed = 2;
		BoxCollider smash = Add<BoxCollider>("Smash", s_Sign.transform);
		smash.isTrigger = true; smash.size = new Vector3(0.5f, 10, 4);
		smash.gameObject.AddComponent<HighscoreSmash>().Sign = s_Sign;
		s_Popup = Add<HighscorePopup>("HighscorePopup", GameScene.Hud.transform, 0, 400);
		s_Popup.ShowPosition = 200;

		s_Fireworks = Add<FireworksTrigger>("Fireworks", level.GetComponentInChildren<PresidentPlayer>().transform);
		s_Fireworks.Interval = 20;
		s_Fireworks.Particles = Particles("FireworksParticles", s_Fireworks.transform);

		EagleCycle eagles = Add<EagleCycle>("EagleCycle", level);
		eagles.MinTime = 1; eagles.MaxTime = 2;
		eagles.EaglePrefab = Host.CreatePrefab("EagleAttack");
	}

	static int Count(string name) { return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

	[Fact]
	public void J09_PauseStopsTimeAndMusicShowsGoalsAndResumesRetriesOrLeaves()
	{
		Scene.Reset();
		Host.RegisterLevel("LoadMainMenuScene", () => new GameObject("Loading"));
		GameScene.Load();
		UntilRunning();
		PauseMenu menu = UnityEngine.Object.FindObjectOfType<PauseMenu>();
		UIButton pause = PauseButton.pauseButton.GetComponent<UIButton>();
		Assert.True(Audio.MusicSource.isPlaying);

		pause.Press();
		Host.RunSeconds(0.6f);
		float x = Player.transform.position.x;
		Host.RunSeconds(0.5f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(x, Player.transform.position.x);
		Assert.False(Audio.MusicSource.isPlaying);
		Assert.True(menu.GoalsBackground.gameObject.active && menu.GoalsBackground.label1.gameObject.active);
		Assert.False(menu.GoalsBackground.backButton.active);
		Assert.Equal(0f, menu.transform.localPosition.y, 2);
		Assert.StartsWith("Collect 25 votes", menu.GoalsBackground.label1.GetComponent<SpriteText>().Text);

		pause.Press();
		Host.RunSeconds(0.6f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Audio.MusicSource.isPlaying && Player.transform.position.x > x);
		Assert.Equal(900f, menu.transform.localPosition.y, 2);

		pause.Press();
		Host.RunSeconds(0.6f);
		ButtonNamed("OnResumeButtonPressed").Press();
		Host.RunSeconds(0.6f);
		Assert.True(Time.timeScale == 1f && Audio.MusicSource.isPlaying);
		Assert.Equal(900f, menu.transform.localPosition.y, 2);

		// Retry: the run starts over from the limo.
		Host.RunSeconds(1f);
		Assert.True(Tracker.TrackerInstance.GetDistance() > 10);
		pause.Press();
		Host.RunSeconds(0.6f);
		ButtonNamed("OnRetryButtonPressed").Press();
		Host.RunFrames(2);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("Limo", Player.transform.parent.name);
		Assert.False(PauseButton.pauseButton.gameObject.active);
		Assert.Equal(0, Tracker.TrackerInstance.GetDistance());
		UntilRunning();
		Assert.Equal("Level", Player.transform.parent.name);

		pause.Press();
		Host.RunSeconds(0.6f);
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
			Chunks = new[] { GameScene.Piece.Votes | GameScene.Piece.Pit },
			Missions = new[] { (MissionTracker.MissionTypes.JumpMissionSingleGame, 3, 0), (MissionTracker.MissionTypes.CollectVotes, 1000, 0), (MissionTracker.MissionTypes.RunMiles, 5000, 0) },
			Extra = RunExtras });
		Assert.True(Host.RunUntil(() => Player.IsDead, 20));
		Host.RunSeconds(1.5f);
		int firstDistance = Tracker.TrackerInstance.GetDistance(), firstVotes = Tracker.TrackerInstance.CurrentVotes, eagles = Count("EagleAttack(Clone)");
		Assert.True(firstVotes > 0 && firstDistance > 40 && eagles > 0);

		ButtonNamed("Replay").Press();
		Host.RunFrames(2);
		DistanceLevelGenerator generator = DistanceLevelGenerator.LevelGenInstance;
		Assert.Equal("Limo", Player.transform.parent.name);
		Assert.Equal(new[] { 0, 0 }, new[] { Tracker.TrackerInstance.CurrentVotes, Tracker.TrackerInstance.GetDistance() });
		Assert.Equal("StartChunk(Clone)", generator.CurrentChunks[0].name);
		Assert.Equal(0f, generator.CurrentChunks[0].transform.position.x);
		Assert.True(generator.AllChunks.SelectMany(p => p.InstantiatedChunks).Where(c => !generator.CurrentChunks.Contains(c)).All(c => c.IsAvailable && c.transform.position.x == -1000));
		Assert.False(Camera.main.GetComponent<RunnerCameraController>().enabled);
		Assert.Equal(-1000f, s_Sign.transform.position.x);
		Assert.False(EndGameMenu.endGameMenu.ResultsMenu.active);

		// The second run: over the first pit, past the sign at the first run's distance, into the next.
		UntilRunning();
		Assert.Equal(firstDistance + (int)Tracker.TrackerInstance.StartX, s_Sign.transform.position.x);
		Assert.True(Host.RunUntil(() => Player.transform.position.x > 45.5f, 10));
		GameScene.JumpButton.SendInput(POINTER_INFO.INPUT_EVENT.PRESS, Vector3.zero);
		Host.RunFrames(40);
		GameScene.JumpButton.SendInput(POINTER_INFO.INPUT_EVENT.RELEASE, Vector3.zero);
		Assert.True(Host.RunUntil(() => Player.IsDead, 20));
		Host.RunSeconds(1.5f);
		Assert.Equal(s_Sign.SmashMaterial, s_Sign.Marker.sharedMaterial);
		int distance = Tracker.TrackerInstance.GetDistance(), votes = Tracker.TrackerInstance.CurrentVotes;
		Assert.True(distance > firstDistance + 10 && votes > 0, distance + " miles, " + votes + " votes");
		Assert.True(Count("EagleAttack(Clone)") > eagles);
		Assert.Equal(new[] { distance, firstVotes + votes, firstDistance + distance, 2 }, new[] { SaveData.GetLocalBestDistance(), SaveData.GetTotalVotesCollected(), SaveData.GetTotalDistanceRun(), SaveData.GetTotalGames() });
		Assert.Equal(votes.ToString(), EndGameMenu.endGameMenu.resultsVoteLabel.GetComponent<SpriteText>().Text);
		// Two jumps in each run (out of the limo, over the pit): the one-game mission of 3 is not done.
		Assert.False(MissionTracker.missionTracker.currentMissions[0].missionFinished);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void J11_TheSignStandsAtTheBestDistanceAndPassingItSmashesItWithTheHighScorePopup()
	{
		Scene.Reset();
		SaveData.LocalStatUpdate(60, 5);
		GameScene.Load(new GameScene.Options { Chunks = new[] { GameScene.Piece.Votes }, Extra = RunExtras });
		UntilRunning();
		Assert.True(Host.RunUntil(() => s_Sign.transform.position.x > 0, 3));
		float signX = 60 + (int)Tracker.TrackerInstance.StartX;
		Assert.Equal(signX, s_Sign.transform.position.x);
		Assert.Equal("60", s_Sign.Text.Text);
		Assert.False(s_Popup.gameObject.active);
		Assert.Equal("Sign", s_Sign.Marker.sharedMaterial.name);

		List<string> sounds = SoundsDuring(() => Assert.True(Host.RunUntil(() => Player.transform.position.x > signX + 0.5f, 10)));
		Assert.Contains("BreakRecordSound", sounds);
		Assert.Equal(s_Sign.SmashMaterial, s_Sign.Marker.sharedMaterial);
		Assert.True(s_Sign.SmashParticles.All(p => p.isPlaying));
		Assert.Equal(Player.ShoeDropParticles.transform, s_Sign.SmashParticles[0].transform.parent);
		Assert.True(s_Popup.gameObject.active);
		Host.RunSeconds(2.4f);
		Assert.True(s_Popup.gameObject.active);
		Assert.Equal(200f, s_Popup.transform.localPosition.y, 2);
		Assert.Equal(s_Sign.transform, s_Sign.SmashParticles[0].transform.parent);
		Host.RunSeconds(0.7f);
		Assert.False(s_Popup.gameObject.active);
		Assert.Equal(400f, s_Popup.transform.localPosition.y, 2);
		Assert.Empty(Host.Exceptions);
	}
}
