using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Piece = GameScene.Piece;
using M = PlayerModifiers.Modifiers;
using MT = MissionTracker.MissionTypes;
using Obj = UnityEngine.Object;

/// <summary>Votes, shoes, obstacles, the revive and the start-of-run consumables, in the scene "Game".</summary>
public class PickupTests
{
	static PresidentPlayer Player { get { return PresidentPlayer.Instance; } }
	static M Modifier { get { return PlayerModifiers.ModifiersInstance.GetCurrentModifier(); } }
	static Tracker Track { get { return Tracker.TrackerInstance; } }
	static float PX { get { return Player.transform.position.x; } }
	static List<AudioClip> Sounds { get { return AudioManager.AudioManagerInstance.SoundEffectSource.OneShots; } }

	static readonly (MissionTracker.MissionTypes, int, int)[] VoteMissions = {
		(MT.CollectVotes, 1000, 0), (MT.CollectShoe, 1000, 0), (MT.RunMiles, 5000, 0) };

	/// <summary>Votes above the runner's reach (at height 4) that are in the scene now.</summary>
	static List<Vote> HighVotes() { return Obj.FindObjectsOfType<Vote>().Where(v => v.gameObject.active && v.transform.position.y > 3).ToList(); }

	[Fact]
	public void J03_VotesCountOneOrTwoUnderDoubleVotesAndTheMagnetPullsThemIn()
	{
		Scene.Reset();
		GameScene.Load(new GameScene.Options { Chunks = new[] { Piece.Votes | Piece.DoubleVoteShoe }, Missions = VoteMissions });
		RunTests.UntilRunning();
		List<(int, M)> gains = new List<(int, M)>();
		for (int last = 0, i = 0; i < 12 * 60; i++)
		{
			Host.RunFrames(1);
			int votes = Track.CurrentVotes;
			if (votes != last) gains.Add((votes - last, Modifier));
			last = votes;
		}
		Assert.Equal(new[] { 1 }, gains.Where(g => g.Item2 == M.None).Select(g => g.Item1).Distinct());
		Assert.Equal(new[] { 2 }, gains.Where(g => g.Item2 == M.DoubleVotes).Select(g => g.Item1).Distinct());
		Assert.True(gains.Count(g => g.Item2 == M.DoubleVotes) >= 6);
		Assert.Equal(Track.CurrentVotes.ToString(), GameScene.Hud.m_VotesText.Text);
		Assert.Equal(Track.CurrentVotes, PlayerPrefs.GetInt("CollectedVotes0"));
		Assert.Empty(Host.Exceptions);

		// Votes up high stay out of reach until the magnet shoe pulls them in.
		Scene.Reset();
		GameScene.Load(new GameScene.Options { StartChunk = Piece.Votes | Piece.HighVotes, Chunks = new[] { Piece.Votes | Piece.HighVotes | Piece.MagnetShoe }, Missions = VoteMissions });
		RunTests.UntilRunning();
		List<Vote> passed = HighVotes();
		Assert.True(passed.Count >= 3);
		Assert.True(Host.RunUntil(() => Modifier == M.Magnet, 15));
		Assert.True(passed.All(v => v != null && v.transform.position.x < PX));
		List<Vote> near = HighVotes().Where(v => Math.Abs(v.transform.position.x - PX) < 6).ToList();
		int before = Track.CurrentVotes;
		HashSet<Vote> pulled = new HashSet<Vote>();
		for (int i = 0; i < 60; i++)
		{
			pulled.UnionWith(near.Where(v => v != null && v.transform.parent == Player.MagnetCollider.transform));
			Host.RunFrames(1);
		}
		Assert.Equal(3, pulled.Count);
		Assert.True(near.All(v => v == null));
		Assert.True(Track.CurrentVotes >= before + 3);
		Assert.Equal(Track.CurrentVotes.ToString(), GameScene.Hud.m_VotesText.Text);
		Assert.Equal(Track.CurrentVotes, PlayerPrefs.GetInt("CollectedVotes0"));
		Assert.Empty(Host.Exceptions);

		// Past speed 15 a vote's pickup particles are shortened from their own lifetime at each pickup.
		Scene.Reset();
		GameScene.Load(new GameScene.Options { Chunks = new[] { Piece.Votes }, Missions = VoteMissions });
		ParticleSystem sparkle = Host.CreatePrefab("Sparkle").AddComponent<ParticleSystem>();
		sparkle.startLifetime = 1;
		DistanceLevelGenerator.LevelGenInstance.VoteSpawnable.GetComponent<Vote>().PickupParticles = new[] { sparkle };
		SpeedStart();
		float speed = 0;
		for (int picked = 0, i = 0; i < 4 * 60; i++)
		{
			Host.RunFrames(1);
			if (sparkle.startLifetime != 1 && Track.CurrentVotes != picked) { picked = Track.CurrentVotes; speed = Player.Speed; }
		}
		Assert.True(speed > 15);
		Assert.Equal(225 / (speed * speed), sparkle.startLifetime, 2);
		Assert.Empty(Host.Exceptions);
	}

	static readonly Piece[] ShoePieces = { Piece.DoubleVoteShoe, Piece.MagnetShoe, Piece.ShieldShoe, Piece.Shoe };
	static readonly M[] ShoeModifiers = { M.DoubleVotes, M.Magnet,
		M.TripleShield, M.DoubleJump };
	static Shoe ShoePrefab(int id) { return new[] { GameScene.DoubleVoteShoe, GameScene.MagnetShoe, GameScene.TripleShieldShoe, GameScene.DoubleJumpShoe }[id]; }

	[Fact]
	public void J04_EachShoeLastsItsLevelsDurationWarnsThenDrops()
	{
		for (int id = 0; id < 4; id++)
		{
			Scene.Reset();
			SaveData.SaveShoeLevel(id, id + 1);
			GameScene.Load(new GameScene.Options { Chunks = new[] { Piece.Votes | ShoePieces[id] }, Missions = VoteMissions });
			RunTests.UntilRunning();
			M shoe = ShoeModifiers[id];
			Assert.True(Host.RunUntil(() => Modifier == shoe, 15));
			float start = Time.time, duration = ShoePrefab(id).Duration[id + 1];
			Assert.Same(ShoePrefab(id).SwapMaterial, Player.Animator.GetShoeMaterial());
			Assert.Equal(new[] { shoe }, NotificationManager.Instance.Notifications.Where(n => n.Notification.gameObject.active).Select(n => n.Modifier));
			Assert.Equal(1, PlayerPrefs.GetInt("CollectedShoe1"));
			Assert.Equal(shoe == M.Magnet, Player.MagnetCollider.gameObject.active);
			Assert.Equal(shoe == M.TripleShield ? 3 : 0, Player.NumExtraShoes);

			// The last second warns; then the shoes drop and the power ends.
			Assert.True(Host.RunUntil(() => Player.Animator.animation["shoeWarn"].enabled, duration));
			Assert.InRange(Time.time - start, duration - 1.05f, duration - 0.95f);
			Assert.True(Host.RunUntil(() => Modifier == M.None, 1.1f));
			Assert.InRange(Time.time - start, duration - 0.05f, duration + 0.05f);
			Host.RunFrames(2);
			Assert.Same(Player.Animator.BasicShoeMaterial, Player.Animator.GetShoeMaterial());
			Assert.True(Player.ShoeDropParticles.isPlaying);
			Assert.Same(ShoePrefab(id).DropMaterial, Player.ShoeDropParticles.renderer.sharedMaterial);
			Assert.Equal("ShoesOffSound", Sounds.Last().name);
			Assert.False(Player.MagnetCollider.gameObject.active);
			Assert.Equal(0, Player.NumExtraShoes);

			// Shoes spawned within 20 s of the pickup remove themselves; a later one is picked up again.
			Assert.False(Host.RunUntil(() => Modifier != M.None, start + 19.8f - Time.time));
			Assert.True(Host.RunUntil(() => Modifier == shoe, 10));
			Assert.True(Time.time - start > 20);
			Assert.Empty(Host.Exceptions);
		}
	}

	/// <summary>Runs frames, holding the jump button while an obstacle at the runner's height comes within
	/// lead seconds of it (at the speed it closes in).</summary>
	static void RunJumping(float seconds, Action each = null, float lead = 0.25f)
	{
		bool held = false;
		Dictionary<Obstacle, float> last = new Dictionary<Obstacle, float>();
		for (int i = 0; i < seconds * 60; i++)
		{
			bool near = false;
			foreach (Obstacle o in Obj.FindObjectsOfType<Obstacle>())
			{
				if (!o.gameObject.active || !o.collider.enabled || o.transform.position.y > 2.5f) continue;
				float dx = o.transform.position.x - PX, before;
				float closing = last.TryGetValue(o, out before) && before > dx ? (before - dx) / Time.deltaTime : Player.Speed;
				near |= dx > -1 && dx < closing * lead + 1;
				last[o] = dx;
			}
			if (near != held) GameScene.JumpButton.SendInput(near ? POINTER_INFO.INPUT_EVENT.PRESS : POINTER_INFO.INPUT_EVENT.RELEASE, Vector3.zero);
			held = near;
			Host.RunFrames(1);
			if (each != null) each();
		}
		if (held) GameScene.JumpButton.SendInput(POINTER_INFO.INPUT_EVENT.RELEASE, Vector3.zero);
	}

	/// <summary>Runs until the player dies: the hit bumps it up, then it slides to a stop and the run ends.</summary>
	static void HitInSocksKills()
	{
		Assert.True(Host.RunUntil(() => Player.IsDead, 10));
		Assert.True(Player.enabled && Player.Velocity.y > 0);
		Assert.True(Host.RunUntil(() => !Player.enabled, 5));
		Host.RunSeconds(1.5f);
		Assert.Equal(new Vector3(0, 0, -10), EndGameMenu.endGameMenu.transform.position);
	}

	[Fact]
	public void J05_ObstaclesCostTheShoesThenKillJumpsClearThemBellsDropAndMissilesFly()
	{
		// Picketers and bells: jumping clear counts; a bell drops as the player nears it.
		Scene.Reset();
		GameScene.Load(new GameScene.Options { Chunks = new[] { Piece.Picketer, Piece.Bell }, AfterStart = new[] { Piece.Picketer },
			Missions = new[] { (MT.JumpOverProtesters, 100, 0), (MT.JumpOverBell, 100, 0), (MT.SurviveObstacles, 100, 0) } });
		RunTests.UntilRunning();
		Dictionary<Bell, float> dropped = new Dictionary<Bell, float>();
		RunJumping(15, () => {
			foreach (Bell b in Obj.FindObjectsOfType<Bell>())
				if (!dropped.ContainsKey(b) && b.GetComponent<ObstacleMover>().enabled) dropped[b] = b.transform.position.x - PX;
		});
		Assert.True(PlayerPrefs.GetInt("JumpedProtesters0") >= 1 && PlayerPrefs.GetInt("JumpedBells1") >= 1);
		Assert.True(PlayerPrefs.GetInt("JumpedProtesters0") + PlayerPrefs.GetInt("JumpedBells1") >= 6);
		Assert.True(dropped.Count >= 1 && dropped.Values.All(d => d > 3 && d < 20), string.Join(", ", dropped.Values));
		Assert.Contains(Sounds, c => c.name == "BellCrashSound");
		Assert.True(Player.HasShoes && !Player.IsDead);

		// Running into one costs the shoes and the run goes on; in socks the next one kills.
		Assert.True(Host.RunUntil(() => !Player.HasShoes, 5));
		Assert.True(Player.IsInSocks() && Player.enabled && !Player.IsDead);
		Assert.Equal(1, PlayerPrefs.GetInt("SurviveObstacle2"));
		HitInSocksKills();
		Assert.Empty(Host.Exceptions);

		// Missiles: the EagleCycle sends spawners that warn, then launch; jumping over one counts a dodge.
		Scene.Reset();
		GameScene.Load(new GameScene.Options { Chunks = new[] { Piece.Votes }, EagleMinTime = 4.5f, EagleMaxTime = 5,
			Missions = new[] { (MT.DodgeMissile, 100, 0), (MT.HitBombs, 100, 0), (MT.RunMiles, 5000, 0) } });
		RunTests.UntilRunning();
		HashSet<MissileSpawner> spawners = new HashSet<MissileSpawner>();
		RunJumping(15, () => spawners.UnionWith(Obj.FindObjectsOfType<MissileSpawner>()));
		Assert.True(spawners.Count >= 3 && PlayerPrefs.GetInt("DodgedEagles0") >= 2);
		Assert.True(new[] { "RocketWarningSound", "RocketWarnUrgentSound", "RocketSound" }.All(n => Sounds.Any(c => c.name == n)));
		Assert.True(Player.HasShoes && !Player.IsDead);
		Assert.True(Host.RunUntil(() => !Player.HasShoes, 10));
		Assert.Equal(1, PlayerPrefs.GetInt("HitBomb1"));
		HitInSocksKills();
		Func<int> warnings = () => Sounds.Count(c => c.name == "RocketWarningSound");
		int warned = warnings();
		Host.RunSeconds(6);
		Assert.Equal(warned, warnings());
		Assert.Empty(Host.Exceptions);
	}

	static ConsumablesPopup Popup { get { return ConsumablesPopup.Instance; } }
	static bool ResultsShown { get { return EndGameMenu.endGameMenu.transform.position == new Vector3(0, 0, -10); } }

	/// <summary>The picker's slots shown (and so pressable) now.</summary>
	static IEnumerable<Consumable> Offered() { return Enumerable.Range(0, 7).Where(i => Popup.ConsumableImages[i].gameObject.active).Cast<Consumable>(); }

	static readonly (MissionTracker.MissionTypes, int, int)[] ReviveMissions = {
		(MT.PurchaseUseQuickRevive, 0, 0), (MT.CollectVotes, 1000, 0), (MT.RunMiles, 5000, 0) };

	/// <summary>Runs until the player falls into a pit; gives the best speed of the run so far.</summary>
	static float UntilDeadInAPit()
	{
		float best = 0;
		Assert.True(Host.RunUntil(() => { if (Player.enabled) best = Player.MaxSpeedReached; return Player.IsDead; }, 20));
		return best;
	}

	/// <summary>Taps Space as the limo stops, which starts the run at one and a half times the speed.</summary>
	static void SpeedStart()
	{
		IntroSequence limo = Obj.FindObjectOfType<IntroSequence>();
		Assert.True(Host.RunUntil(() => limo.transform.position.x == limo.TargetLimoPosition.x && limo.animation["stop"].enabled, 5));
		Input.PressKey(KeyCode.Space);
		Host.RunFrames(1);
		Input.ReleaseKey(KeyCode.Space);
		Assert.Equal(15, Player.Speed);
	}

	[Fact]
	public void J07_DyingWithAReviveOffersItAndTheEagleCarriesThePlayerBack()
	{
		Scene.Reset();
		SaveData.AddConsumable(1, (int)Consumable.Revive);
		GameScene.Load(new GameScene.Options { Chunks = new[] { Piece.Votes | Piece.Pit | Piece.Obstacle }, Missions = ReviveMissions });
		SpeedStart();
		float best = UntilDeadInAPit();
		Host.RunFrames(2);
		Assert.True(Popup.Showing);
		Assert.Equal(new[] { Consumable.Revive }, Offered());
		Assert.True(Popup.ConsumableImages[(int)Consumable.Revive].AcceptsInput);
		Assert.Equal("1", Popup.ConsumableCountTexts[(int)Consumable.Revive].Text);
		Assert.Equal(new[] { false, true, true }, Popup.Buttons.Select(b => b.gameObject.active));
		int votes = Track.CurrentVotes, distance = Track.GetDistance();

		List<LevelChunk> withObstacles = DistanceLevelGenerator.LevelGenInstance.CurrentChunks.Where(c => c.GetComponentsInChildren<Obstacle>().Length > 0).ToList();
		// The Revive slot is ticked, then Use.
		Popup.ConsumableImages[(int)Consumable.Revive].Press();
		Popup.Buttons[1].Press();
		Host.RunFrames(2);
		Assert.False(Popup.Showing);
		Assert.Equal(0, SaveData.GetNumConsumables(Consumable.Revive));
		Assert.True(MissionTracker.missionTracker.currentMissions[0].missionFinished);
		Assert.Equal(Player.ReviveSequence.Eagle.transform, Player.transform.parent);
		Assert.True(Host.RunUntil(() => Player.enabled, 15));
		Assert.True(Player.Speed >= 0.75f * best && best > 15, Player.Speed + " after " + best);
		Assert.Contains(DropChunk(), withObstacles);
		Assert.InRange(PX - DropChunk().transform.FindChild("PlayerSpawnPoint").position.x, -0.5f, 0.5f);
		Assert.Empty(DropChunk().GetComponentsInChildren<Obstacle>());
		Assert.True(Host.RunUntil(() => Player.IsGrounded, 2));
		float x = PX;
		Host.RunSeconds(0.2f);
		Assert.True(!Player.IsDead && Player.enabled && PX > x + 1.5f);
		Assert.True(Track.CurrentVotes >= votes);
		Assert.False(ResultsShown);
		Assert.Equal(0, SaveData.GetTotalGames());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ReviveIsOfferedOnceARunAndNotWhenRefusedOrNoneOwned()
	{
		// Two owned: the second death of the run ends it, with one left.
		Scene.Reset();
		SaveData.AddConsumable(2, (int)Consumable.Revive);
		GameScene.Load(new GameScene.Options { Chunks = new[] { Piece.Votes | Piece.Pit }, Missions = ReviveMissions });
		UntilDeadInAPit();
		Host.RunFrames(2);
		Popup.Buttons[1].Press();
		Assert.True(Host.RunUntil(() => Player.enabled, 15));
		UntilDeadInAPit();
		Host.RunSeconds(1.5f);
		Assert.False(Popup.Showing);
		Assert.True(ResultsShown);
		Assert.Equal(1, SaveData.GetNumConsumables(Consumable.Revive));
		Assert.Empty(Host.Exceptions);

		// Don't use, or none owned: the run ends and its votes are saved.
		foreach (int owned in new[] { 1, 0 })
		{
			Scene.Reset();
			SaveData.AddConsumable(owned, (int)Consumable.Revive);
			GameScene.Load(new GameScene.Options { Chunks = new[] { Piece.Votes | Piece.Pit }, Missions = ReviveMissions });
			UntilDeadInAPit();
			Host.RunFrames(2);
			Assert.Equal(owned == 1, Popup.Showing);
			if (owned == 1) Popup.Buttons[2].Press();
			Host.RunSeconds(1.5f);
			Assert.True(ResultsShown && !Player.enabled);
			Assert.Equal(owned, SaveData.GetNumConsumables(Consumable.Revive));
			Assert.Equal(Track.CurrentVotes, SaveData.LoadTotalVotes());
			Assert.Equal(1, SaveData.GetTotalGames());
			Assert.Empty(Host.Exceptions);
		}
	}

	/// <summary>Loads the scene with these consumables owned (one each) and runs until the picker shows.</summary>
	static void UntilPicker(params Consumable[] owned)
	{
		Scene.Reset();
		foreach (Consumable c in owned) SaveData.AddConsumable(1, (int)c);
		GameScene.Load(new GameScene.Options { Chunks = new[] { Piece.Votes | Piece.Picketer },
			Missions = new[] { (MT.PurchaseUseHeadStart, 0, 0), (MT.PurchaseUseSuperHeadStart, 0, 0), (MT.RunMiles, 5000, 0) } });
		Assert.True(Host.RunUntil(() => Popup.Showing, 3));
	}

	static void Pick(Consumable c) { Popup.ConsumableImages[(int)c].Press(); }
	static IEnumerable<Consumable> Checked() { return Enumerable.Range(0, 7).Where(i => Popup.ConsumableSelectedChecks[i].gameObject.active).Cast<Consumable>(); }

	static LevelChunk DropChunk()
	{
		return DistanceLevelGenerator.LevelGenInstance.CurrentChunks.Single(c => c.LeftPosition <= PX && c.RightPosition > PX);
	}

	/// <summary>Runs until the eagle has dropped the player; checks it stands on the spawn point of a chunk
	/// whose obstacles are gone, and gives the distance run.</summary>
	static int UntilDropped()
	{
		Assert.True(Host.RunUntil(() => Player.enabled, 20));
		LevelChunk chunk = DropChunk();
		Assert.InRange(PX - chunk.transform.FindChild("PlayerSpawnPoint").position.x, -0.5f, 0.5f);
		Assert.Empty(chunk.GetComponentsInChildren<Obstacle>());
		return Track.GetDistance();
	}

	[Fact]
	public void J08_StartConsumablesArePickedWithTimeFrozenThenHeadStartOrShoe()
	{
		// A head start: the eagle carries the player 750 ahead, onto a chunk cleared of obstacles.
		UntilPicker(Consumable.HeadStart);
		float time = Time.time, limo = PX;
		Host.RunSeconds(1);
		Assert.True(Time.timeScale == 0 && Time.time == time && PX == limo);
		Assert.Equal(Enumerable.Range(0, 6).Cast<Consumable>(), Offered());
		Assert.Equal(new[] { Consumable.HeadStart }, Offered().Where(c => Popup.ConsumableImages[(int)c].AcceptsInput));
		Assert.Equal(new[] { true, false, false }, Popup.Buttons.Select(b => b.gameObject.active));
		Pick(Consumable.StartMagnet);
		Pick(Consumable.HeadStart);
		Assert.Equal(new[] { Consumable.HeadStart }, Checked());
		Popup.Buttons[0].Press();
		Host.RunFrames(1);
		Assert.True(Time.timeScale == 1 && !Popup.Showing);
		Assert.Equal(0, SaveData.GetNumConsumables(Consumable.HeadStart));
		Assert.True(MissionTracker.missionTracker.currentMissions[0].missionFinished);
		Assert.InRange(UntilDropped(), 750, 800);
		Assert.Empty(Host.Exceptions);

		// A start shoe is dropped at the start and the player runs into it.
		UntilPicker(Consumable.StartTripleShield);
		Pick(Consumable.StartTripleShield);
		Popup.Buttons[0].Press();
		Assert.True(Host.RunUntil(() => Modifier == M.TripleShield, 10));
		Assert.True(Player.NumExtraShoes == 3 && Track.GetDistance() < 20);
		Assert.Equal(0, SaveData.GetNumConsumables(Consumable.StartTripleShield));
		Assert.Empty(Host.Exceptions);

		// None owned: no picker, the run starts by itself.
		Scene.Reset();
		GameScene.Load();
		bool picker = false;
		Assert.True(Host.RunUntil(() => { picker |= Popup.Showing || Time.timeScale == 0; return Time.time > 1 && Player.enabled; }, 6));
		Assert.False(picker);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PicksOfAKindExcludeEachOtherAndOnlyThePickedAreSpent()
	{
		UntilPicker(Enumerable.Range(0, 7).Cast<Consumable>().ToArray());
		Assert.Equal(Enumerable.Range(0, 6).Cast<Consumable>(), Offered());
		Pick(Consumable.HeadStart);
		Pick(Consumable.SuperHeadStart);
		Pick(Consumable.StartMagnet);
		Pick(Consumable.StartDoubleJump);
		Assert.Equal(new[] { Consumable.StartDoubleJump, Consumable.SuperHeadStart }, Checked());
		Assert.Equal(new[] { "1", "1", "1", "0", "1", "0" }, Popup.ConsumableCountTexts.Take(6).Select(t => t.Text));
		Pick(Consumable.StartDoubleJump);
		Pick(Consumable.StartDoubleVote);
		Assert.Equal(new[] { Consumable.StartDoubleVote, Consumable.SuperHeadStart }, Checked());
		Popup.Buttons[0].Press();
		// The drop search starts 50 short of the target and takes the next chunk's spawn point.
		Assert.InRange(UntilDropped(), 1450, 1550);
		Assert.Equal(M.DoubleVotes, Modifier);
		Assert.Equal(new[] { 0, 1, 1, 1, 1, 0, 1 }, Enumerable.Range(0, 7).Select(i => SaveData.GetNumConsumables((Consumable)i)));
		Assert.False(MissionTracker.missionTracker.currentMissions[0].missionFinished);
		Assert.True(MissionTracker.missionTracker.currentMissions[1].missionFinished);

		// A revive later in the same run is a short carry, not the head start's again.
		Assert.True(Host.RunUntil(() => Popup.Showing, 30));
		int died = Track.GetDistance();
		Popup.Buttons[1].Press();
		Assert.InRange(UntilDropped(), died, died + 100);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>What the player wears: dead, socks, shoes or the shield with its hits left.</summary>
	static string Feet()
	{
		if (Player.IsDead) return "dead";
		if (!Player.HasShoes) return Player.IsInSocks() ? "socks" : "?";
		if (Modifier == M.TripleShield) return "shield" + Player.NumExtraShoes;
		return Player.Animator.GetShoeMaterial() == Player.Animator.BasicShoeMaterial ? "shoes" : Modifier.ToString();
	}

	[Fact]
	public void TheShieldTakesThreeHitsThenTheShoesOneThenSocksDie()
	{
		// Every chunk: a shield shoe, then an obstacle. The first chunk's shoe came before the run did.
		Scene.Reset();
		GameScene.Load(new GameScene.Options { Chunks = new[] { Piece.Votes | Piece.ShieldShoe | Piece.Obstacle } });
		RunTests.UntilRunning();
		List<string> feet = new List<string> { Feet() };
		Assert.True(Host.RunUntil(() => { if (Feet() != feet.Last()) feet.Add(Feet()); return Player.IsDead; }, 20));
		Assert.Equal(new[] { "shoes", "socks", "shield3", "shield2", "shield1", "shoes", "socks", "dead" }, feet);
		Assert.Equal(2, Sounds.Count(c => c.name == "ShieldImpactSound"));
		Assert.Empty(Host.Exceptions);
	}

	static IEnumerable<Shoe> ShoesInScene() { return Obj.FindObjectsOfType<Shoe>().Where(x => x.gameObject.active); }

	[Fact]
	public void ShoesSpawnedSoonAfterAPickupGoAndALaterOneReplacesTheFirst()
	{
		Scene.Reset();
		GameScene.Load(new GameScene.Options { Chunks = new[] { Piece.Votes | Piece.MagnetShoe, Piece.Votes | Piece.ShieldShoe },
			ShoeDurations = Enumerable.Repeat(40f, 6).ToArray() });
		RunTests.UntilRunning();
		Assert.True(Host.RunUntil(() => Modifier != M.None, 15));
		M first = Modifier;
		float start = Time.time;
		Host.RunFrames(1);
		Assert.Empty(ShoesInScene());

		// Within 20 s no shoe is there when the player comes by, whatever its kind.
		Assert.False(Host.RunUntil(() => Modifier != first || ShoesInScene().Any(x => Math.Abs(x.transform.position.x - PX) < 5), start + 19.8f - Time.time));
		Assert.True(Host.RunUntil(() => Modifier != first, 15));
		Assert.True(Time.time - start > 20);
		bool magnetFirst = first == M.Magnet;
		Assert.Equal(magnetFirst ? M.TripleShield : M.Magnet, Modifier);
		Assert.Equal(!magnetFirst, Player.MagnetCollider.gameObject.active);
		Assert.Equal(magnetFirst ? 3 : 0, Player.NumExtraShoes);
		Assert.Empty(Host.Exceptions);
	}
}
