using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>The host's part of the scene "Game", shared by the tests and the example: the objects a run
/// needs, their components and inspector fields, wired as the scene would wire them. Art and sound are
/// blank placeholders. Load registers the builder as the level "Game" and loads it.</summary>
public static class GameScene
{
	/// <summary>What a kind of level chunk holds besides its ground.</summary>
	[Flags] public enum Piece { None = 0, Votes = 1, Shoe = 2, Obstacle = 4, Pit = 8, Wall = 16,
		/// <summary>The other three shoes (Shoe is the DoubleJump one), a picketer and a bell with their
		/// jump-over triggers, and votes up high, out of the runner's reach.</summary>
		MagnetShoe = 32, DoubleVoteShoe = 64, ShieldShoe = 128, Picketer = 256, Bell = 512, HighVotes = 1024 }

	public class Options
	{
		/// <summary>The chunk kinds that follow the start chunk (each may follow any other).</summary>
		public Piece[] Chunks = { Piece.Votes, Piece.Votes | Piece.Shoe | Piece.Obstacle, Piece.Votes | Piece.Pit };
		/// <summary>What the start chunk (40 long; the player jumps out of the limo at x 2) holds.</summary>
		public Piece StartChunk = Piece.Votes;
		/// <summary>Missions, three to a set: type and its two parameters.</summary>
		public (MissionTracker.MissionTypes, int, int)[] Missions = {
			(MissionTracker.MissionTypes.CollectVotes, 25, 0), (MissionTracker.MissionTypes.JumpMission, 5, 0), (MissionTracker.MissionTypes.RunMiles, 500, 0),
			(MissionTracker.MissionTypes.FallIntoHoles, 1, 0), (MissionTracker.MissionTypes.DoubleJumpMission, 3, 0), (MissionTracker.MissionTypes.EndGameBetween, 100, 200) };
		/// <summary>Builds more of the scene (under the level root, which gets OnRestartLevel) with the rest.</summary>
		public Action<Transform> Extra;
		/// <summary>The kinds of Chunks the start chunk may lead to (any when null): the one after it is
		/// made as the level wakes, before the player has.</summary>
		public Piece[] AfterStart;
		/// <summary>Each shoe's duration at upgrade levels 0 to 5.</summary>
		public float[] ShoeDurations = { 10f, 12f, 14f, 16f, 18f, 20f };
		/// <summary>The EagleCycle's range of seconds between missile spawners (no EagleCycle while 0).</summary>
		public float EagleMinTime, EagleMaxTime;
	}

	// What no singleton of the game reaches.
	internal static GUIManager Hud;
	public static UIButton JumpButton;
	public static Shoe DoubleJumpShoe;
	public static Shoe DoubleVoteShoe, MagnetShoe, TripleShieldShoe;

	/// <summary>Points the score server at this machine, sets the saved state the menus leave (tutorial
	/// seen, a character equipped), then loads the level "Game".</summary>
	public static void Load(Options options = null)
	{
		WebDB.sendScoreURL = ScoreServer.Local.Url("send_score");
		FlurryAgent.Reset();
		SaveData.SaveTutorialShown();
		if (SaveData.GetEquipItem(SaveData.EquipType.Character) < 0) SaveData.EquipItem(SaveData.EquipType.Character, 0);
		Host.RegisterLevel("Game", () => Build(options ?? new Options()));
		Host.LoadLevel("Game");
	}

	public static void Build(Options o)
	{
		GuiCameraRay();
		Transform level = Add<LevelRestarter>("Level", null).transform;
		Add<Tracker>("Tracker", level);
		MissionTracker missions = Add<MissionTracker>("Missions", null);
		missions.missionLists = new MissionTracker.MissionList[o.Missions.Length / 3];
		for (int i = 0; i < o.Missions.Length; i++)
		{
			var (type, p1, p2) = o.Missions[i];
			MissionEntry e = Add<MissionEntry>("Mission" + i, missions.transform);
			e.missionType = type; e.intParameter1 = p1; e.intParameter2 = p2;
			MissionTracker.MissionList list = missions.missionLists[i / 3] ?? (missions.missionLists[i / 3] = new MissionTracker.MissionList());
			if (i % 3 == 0) list.mission1 = e; else if (i % 3 == 1) list.mission2 = e; else list.mission3 = e;
		}
		GoalPopup popup = Add<GoalPopup>("MissionPopup", null, 0, 77);
		popup.label = Add<SpriteText>("Text", popup.transform);
		missions.popupIcon = Add<SimpleSprite>("Icon", popup.transform).gameObject.AddComponent<GoalIcon>();
		missions.missionPopup = popup.gameObject;
		popup.gameObject.SetActiveRecursively(false);

		AudioManager audio = Add<AudioManager>("AudioManager", null);
		audio.MusicSource = audio.gameObject.AddComponent<AudioSource>();
		audio.SoundEffectSource = audio.gameObject.AddComponent<AudioSource>();
		audio.MusicSource.playOnAwake = audio.SoundEffectSource.playOnAwake = false;
		audio.MenuMusic = new MusicLoop { Clip = new AudioClip("menu", 60f), Loop = true, LoopStart = 5f, LoopEnd = 55f };
		audio.GameMusic = new MusicLoop { Clip = new AudioClip("game", 60f), Loop = true, LoopStart = 5f, LoopEnd = 55f };
		foreach (FieldInfo f in typeof(AudioManager).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(audio, new AudioClip(f.Name, 0.5f));
		Add<NotificationManager>("Notifications", null).Notifications = Notifications();

		// The camera, and the level generator riding on it, ahead of the view.
		Camera cam = Add<Camera>("Camera", level, 20, 3, -100);
		cam.tag = "MainCamera";
		RunnerCameraController follow = cam.gameObject.AddComponent<RunnerCameraController>();
		follow.ViewOffset = new Vector2(5, 2); follow.Min = new Vector2(3, -3); follow.MaxYDifference = 3;
		follow.MatchStrength = 5; follow.StompAmount = 0.3f; follow.UngroundedOffset = 0.5f; follow.TopBuffer = 0.8f;
		follow.enabled = false;
		GameObject back = Host.CreatePrefab("Background");
		back.transform.position = new Vector3(0, 5, 50); back.transform.localScale = new Vector3(10, 10, 1);
		back.AddComponent<MeshRenderer>();
		cam.gameObject.AddComponent<BackgroundStitcher>().Layers = new[] {
			new BackgroundLayer { Backgrounds = new[] { back }, MinMargin = 0, MaxMargin = 0.2f, CurrentBackgrounds = new List<GameObject>() } };
		DistanceLevelGenerator gen = Add<DistanceLevelGenerator>("LevelGenerator", cam.transform);
		gen.DistanceAheadToGenerate = 30; gen.MaxChunksAtATime = 8;
		Vote vote = Prefab<Vote>("Vote", Spawnable.SpawnType.Vote);
		vote.DoubleVoteParticles = new ParticleSystem[0];
		gen.VoteSpawnable = vote.GetComponent<Spawnable>();
		DoubleJumpShoe = MakeShoe<DoubleJumpShoe>("DoubleJumpShoe", Spawnable.SpawnType.ShoeDJump, 3);
		Obstacle obstacle = Prefab<Obstacle>("Obstacle", Spawnable.SpawnType.None);
		((BoxCollider)obstacle.collider).size = new Vector3(1, 2, 1);
		obstacle.DeathSound = AudioManager.SoundEffect.ProtesterImpact;
		Pieces(o, vote.gameObject);
		LevelChunk start = Chunk("StartChunk", 40, o.StartChunk, vote.gameObject, DoubleJumpShoe.gameObject, obstacle.gameObject);
		LevelChunk[] kinds = o.Chunks.Select((p, i) => Chunk("Chunk" + i + "_" + p, 20, p, vote.gameObject, DoubleJumpShoe.gameObject, obstacle.gameObject)).ToArray();
		foreach (LevelChunk c in kinds.Append(start)) c.ValidNextChunks = kinds;
		if (o.AfterStart != null) start.ValidNextChunks = o.AfterStart.Select(p => kinds[Array.IndexOf(o.Chunks, p)]).ToArray();
		gen.StartChunk = start;
		gen.AllChunks = kinds.Append(start).Select(c => new LevelChunkPool { PrefabChunk = c, PoolSize = 2, InstantiatedChunks = new List<LevelChunk>() }).ToArray();

		// The eagles that carry the player on a head start (the intro sets its Distance) and on a
		// revive (a short carry).
		Headstart eagle = Eagle("Eagle", level), reviveEagle = Eagle("ReviveEagle", level);
		reviveEagle.Distance = 20;
		reviveEagle.gameObject.AddComponent<ReviveSequence>().Eagle = reviveEagle;

		// HUD, pause button and menu.
		Hud = Add<GUIManager>("HUD", null);
		Hud.m_DistanceText = Add<SpriteText>("Distance", Hud.transform);
		Hud.m_DistanceTextShadow = Add<SpriteText>("DistanceShadow", Hud.transform);
		Hud.m_VotesText = Add<SpriteText>("Votes", Hud.transform);
		Hud.m_VotesTextShadow = Add<SpriteText>("VotesShadow", Hud.transform);
		JumpButton = Add<UIButton>("JumpButton", Hud.transform);
		PauseMenu pause = Add<PauseMenu>("PauseMenu", null, 0, 900);
		Tween(pause.gameObject, "MoveDown", 0); Tween(pause.gameObject, "MoveUp", 900);
		pause.GoalsBackground = Goals("PauseGoals", pause.transform, pause, "OnResumeButtonPressed");
		foreach (string m in new[] { "OnResumeButtonPressed", "OnRetryButtonPressed", "OnMainMenuButtonPressed" }) Button(m, pause.transform, pause, m);
		Button("PauseButton", Hud.transform, pause, "OnPauseButtonPressed").gameObject.AddComponent<PauseButton>();

		// The player rides in the limo of the intro until it jumps out.
		IntroSequence intro = Add<IntroSequence>("Limo", level, -10, 0);
		Animation limo = intro.gameObject.AddComponent<Animation>();
		foreach (string clip in new[] { "stop", "bounce", "carReset", "eagleGrab" }) limo.AddClip(new AnimationClip(clip, 0.5f), clip);
		// The limo is out within the 3 s HighscoreSign waits for the run's start.
		intro.TargetLimoPosition = new Vector3(2, 0, 0); intro.MoveSpeed = 24;
		intro.CameraTargetPosition = new Vector3(8, 3, -100);
		intro.CameraController = follow; intro.Eagle = eagle;
		// The head-start eagle grabs the player at the limo's stop; the start shoe waits where both the
		// jump out of the limo and the carry pass.
		eagle.transform.localPosition = intro.TargetLimoPosition;
		intro.ShoeTarget = Obj("ShoeTarget", level, 12, 2).transform;
		intro.StartShoes = new Shoe[] { DoubleVoteShoe, MagnetShoe, TripleShieldShoe, DoubleJumpShoe };
		intro.ConfettiParticles = Particles("Confetti", intro.transform);
		intro.ToDestroyOnStart = new GameObject[0];
		PresidentPlayer p = Add<PresidentPlayer>("Player", intro.transform, 0, 1);
		intro.Player = p;
		p.tag = "Player";
		p.gameObject.layer = 8; // its own layer: the ground ray (Default layer only) must not meet its controller
		p.gameObject.AddComponent<PlayerModifiers>();
		p.Speed = 10; p.Acceleration = 0.25f; p.Gravity = -1.5f; p.MaxFallSpeed = -0.6f; p.JumpPower = 0.35f; p.HangTime = 0.15f;
		p.DeathAtY = -5; p.NormalParent = level; p.CameraController = follow; p.JumpButton = JumpButton;
		follow.RunnerPlayer = p;
		p.ReviveSequence = reviveEagle.GetComponent<ReviveSequence>();
		p.MagnetCollider = Add<MagnetCollider>("Magnet", p.transform);
		((SphereCollider)p.MagnetCollider.collider).isTrigger = true;
		((SphereCollider)p.MagnetCollider.collider).radius = 4;
		p.MagnetCollider.MagnetEffect = Particles("MagnetEffect", p.MagnetCollider.transform);
		p.TrailParticles = p.EasterTrailParticles = Particles("Trail", p.transform);
		p.BigBurstParticles = p.EasterBigBurstParticles = Particles("BigBurst", p.transform);
		p.SmallBurstParticles = p.EasterSmallBurstParticles = Particles("SmallBurst", p.transform);
		p.DoubleJumpParticles = Particles("DoubleJump", p.transform);
		p.ShoeDropParticles = Particles("ShoeDrop", p.transform);
		p.TripleShieldParticles = Particles("TripleShield", p.transform);
		p.KickParticles = Particles("Kick", p.transform);
		p.ShoeDropMaterial = Mat("ShoeDrop"); p.BrownShoeDropMaterial = Mat("BrownShoeDrop");
		p.TripleShieldAltMaterials = new[] { Mat("Shield1"), Mat("Shield2"), Mat("Shield3") };
		p.PresidentPrefabs = Enumerable.Repeat(President(), 8).ToArray();

		BuildConsumablesPopup();
		BuildEndGameMenu();
		if (o.EagleMaxTime > 0) BuildEagleCycle(o, level);
		if (o.Extra != null) o.Extra(level);
	}

	/// <summary>The UIManager of a scene's GUI camera: its ray hits layer GUI (and untouched objects), not GUIClickThrough or Hidden.</summary>
	internal static void GuiCameraRay() { Add<UIManager>("UIManager", null).rayMask = ~((1 << 9) | (1 << 10)); }

	/// <summary>An eagle that carries the player, parked out of view until placed.</summary>
	static Headstart Eagle(string name, Transform level)
	{
		Headstart eagle = Add<Headstart>(name, level, -100, 0);
		eagle.TargetHeight = 8; eagle.MinSpeed = 25; eagle.PlayerFallSpeed = 8;
		eagle.gameObject.AddComponent<Animation>().AddClip(new AnimationClip("fly", 1f), "fly");
		eagle.TrailRenderer = eagle.gameObject.AddComponent<TrailRenderer>();
		eagle.TrailRenderer.enabled = false;
		eagle.MoveEvent = Add<iTweenEvent>("EagleMove", eagle.transform);
		eagle.MoveEvent.tweenName = "Move";
		eagle.MoveEvent.Values = new Dictionary<string, object> { { "time", 6f }, { "easetype", "easeInOutSine" } };
		return eagle;
	}

	/// <summary>The character model: animation clips named after its states, body, shoes and hat.</summary>
	internal static PresidentAnimator President()
	{
		PresidentAnimator a = Host.CreatePrefab("President").AddComponent<PresidentAnimator>();
		foreach (string clip in new[] { "run", "idleFall", "idleCrash", "death", "jumpUp", "jumpDown", "hangFromEagle", "shoePop", "shoeWarn" })
			a.animation.AddClip(new AnimationClip(clip, 0.5f) { wrapMode = clip == "run" ? WrapMode.Loop : WrapMode.Once }, clip);
		Transform body = Obj("body", a.transform).transform;
		a.CharSwapRenderers = new[] { body.gameObject.AddComponent<MeshRenderer>() };
		a.ShoeRenderers = new[] { Add<MeshRenderer>("b_shoe", body), Add<MeshRenderer>("f_shoe", body) };
		a.HatRenderer = Add<MeshRenderer>("hat", body);
		a.HatMaterials = ScriptableObject.CreateInstance<MaterialCollection>();
		a.HatMaterials.Materials = Enumerable.Range(0, 12).Select(i => Mat("Hat" + i)).ToArray();
		a.CharNormalMaterial = Mat("Normal"); a.CharJumpMaterial = Mat("Jump"); a.CharFallMaterial = Mat("Fall");
		a.BasicShoeMaterial = Mat("Shoes"); a.NoShoeMaterial = Mat("Socks");
		return a;
	}

	/// <summary>A chunk prefab: ground from 0 to length (a pit gap in the middle, or a wall: a step up
	/// in its second half), a spawn point for a carried player, and spawn groups for its pieces.</summary>
	static LevelChunk Chunk(string name, float length, Piece pieces, GameObject vote, GameObject shoe, GameObject obstacle)
	{
		LevelChunk c = Host.CreatePrefab(name).AddComponent<LevelChunk>();
		c.RightBound = length; c.MaxRepeatCount = 3; c.Id = name.GetHashCode(); c.CreatedIndex = -1;
		float mid = length / 2;
		if ((pieces & Piece.Pit) != 0) { Ground(c, 0, mid - 3, 0); Ground(c, mid + 3, length, 0); }
		else Ground(c, 0, length, 0);
		if ((pieces & Piece.Wall) != 0) Ground(c, mid, length, 1.5f);
		Obj("PlayerSpawnPoint", c.transform, 2, 1);
		List<SpawnCondition> groups = new List<SpawnCondition>();
		if ((pieces & Piece.Votes) != 0) groups.Add(Group(c, vote, 1, length - 18, length - 16, length - 14));
		if ((pieces & Piece.Shoe) != 0) groups.Add(Group(c, shoe, 1, mid + 3));
		if ((pieces & Piece.Obstacle) != 0) groups.Add(Group(c, obstacle, 1, length - 3));
		foreach (var (piece, prefab, y, xs) in s_Pieces)
			if ((pieces & piece) != 0) groups.Add(Group(c, prefab, y, xs.Select(x => x < 0 ? length + x : x).ToArray()));
		c.gameObject.AddComponent<SpawnManager>().SpawnConditions = groups.ToArray();
		return c;
	}

	static void Ground(LevelChunk chunk, float from, float to, float top)
	{
		BoxCollider b = Add<BoxCollider>("Ground", chunk.transform);
		b.center = new Vector3((from + to) / 2, (top - 1) / 2, 0);
		b.size = new Vector3(to - from, top + 1, 4);
	}

	static SpawnCondition Group(LevelChunk chunk, GameObject toSpawn, float y, params float[] xs)
	{
		SpawnGroup g = Add<SpawnGroup>(toSpawn.name + "s", chunk.transform);
		g.SpawnPoints = xs.Select(x => { SpawnPoint s = Add<SpawnPoint>("Point", g.transform, x, y); s.ToSpawn = toSpawn; return s; }).ToArray();
		g.HowManyToSpawn = xs.Length;
		return new SpawnCondition { PrimarySpawn = g, PrimaryBranch = new SpawnCondition[0], AlternateBranch = new SpawnCondition[0], Chance = 100 };
	}

	/// <summary>A spawnable prefab with a trigger (a sphere for a vote, else a box).</summary>
	static T Prefab<T>(string name, Spawnable.SpawnType type) where T : MonoBehaviour
	{
		GameObject go = Host.CreatePrefab(name);
		T t = go.AddComponent<T>();
		go.AddComponent<Spawnable>().Type = type;
		((Collider)go.AddComponent(type == Spawnable.SpawnType.Vote ? typeof(SphereCollider) : typeof(BoxCollider))).isTrigger = true;
		Pickup pickup = t as Pickup;
		if (pickup != null) { pickup.PickupParticles = new ParticleSystem[0]; pickup.PickupSound = AudioManager.SoundEffect.VoteGrab; }
		return t;
	}

	static Shoe MakeShoe<T>(string name, Spawnable.SpawnType type, int id) where T : Shoe
	{
		T s = Prefab<T>(name, type);
		s.Duration = new[] { 10f, 12f, 14f, 16f, 18f, 20f };
		s.ShoeID = id; s.SwapMaterial = Mat(name); s.DropMaterial = Mat(name + "Drop");
		s.PickupSound = AudioManager.SoundEffect.DoubleVote;
		return s;
	}

	/// <summary>The pieces beyond the first three: their prefabs and where a chunk holds them (x from
	/// the chunk's start, or from its end when negative).</summary>
	static List<(Piece, GameObject, float, float[])> s_Pieces = new List<(Piece, GameObject, float, float[])>();

	static void Pieces(Options o, GameObject vote)
	{
		DoubleVoteShoe = MakeShoe<DoubleVote>("DoubleVoteShoe", Spawnable.SpawnType.ShoeDVote, 0);
		MagnetShoe = MakeShoe<MagnetShoe>("MagnetShoe", Spawnable.SpawnType.ShoeMagnet, 1);
		TripleShieldShoe = MakeShoe<TripleShield>("TripleShieldShoe", Spawnable.SpawnType.ShoeTShield, 2);
		foreach (Shoe s in new[] { DoubleVoteShoe, MagnetShoe, TripleShieldShoe, DoubleJumpShoe }) s.Duration = o.ShoeDurations;

		// A picketer, 1.2 high, with the trigger a jump over it passes through just above it. The
		// pooled object is the Picketer itself, which a hit destroys.
		GameObject picketer = Host.CreatePrefab("ObstaclePicketer");
		picketer.AddComponent<Spawnable>().Type = Spawnable.SpawnType.Picketer;
		Picketer p = picketer.AddComponent<Picketer>();
		BoxCollider box = picketer.AddComponent<BoxCollider>();
		box.isTrigger = true; box.size = new Vector3(1, 1.2f, 1);
		p.isPicketer = true; p.DeathSound = AudioManager.SoundEffect.ProtesterImpact;
		p.jumpOverScript = JumpOver(picketer.transform, 3f);
		p.jumpOverScript.isPicketer = true;

		// A bell hung 6 up, dropped by its mover; it lands as a 1 high obstacle.
		GameObject bell = Host.CreatePrefab("ObstacleBell");
		bell.AddComponent<Spawnable>();
		Bell b = Add<CharacterController>("Bell", bell.transform, 0, 5).gameObject.AddComponent<Bell>();
		CharacterController body = b.GetComponent<CharacterController>();
		body.height = 1; body.detectCollisions = false;
		b.gameObject.AddComponent<ObstacleMover>().Velocity = new Vector3(0, -8, 0);
		b.distanceInFrontHit = 3;
		b.DustPartiles = Particles("Dust", b.transform);
		Obstacle hit = Add<Obstacle>("BellHit", b.transform);
		hit.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		hit.DeathSound = AudioManager.SoundEffect.GenericImpact;
		JumpOver(bell.transform, 2.6f).isBell = true;

		s_Pieces.Clear();
		s_Pieces.Add((Piece.MagnetShoe, MagnetShoe.gameObject, 1, new[] { -7f }));
		s_Pieces.Add((Piece.DoubleVoteShoe, DoubleVoteShoe.gameObject, 1, new[] { -7f }));
		s_Pieces.Add((Piece.ShieldShoe, TripleShieldShoe.gameObject, 1, new[] { -7f }));
		s_Pieces.Add((Piece.Picketer, picketer, 0.6f, new[] { 8f }));
		s_Pieces.Add((Piece.Bell, bell, 1, new[] { -3f }));
		s_Pieces.Add((Piece.HighVotes, vote, 4, new[] { -5f, -4f, -3f }));
	}

	static PicketerJumpOver JumpOver(Transform parent, float y)
	{
		PicketerJumpOver j = Add<PicketerJumpOver>("JumpOver", parent, 0, y);
		BoxCollider box = j.gameObject.AddComponent<BoxCollider>();
		box.isTrigger = true; box.size = new Vector3(0.5f, 3, 4);
		return j;
	}

	/// <summary>The shoes' pickup notices, one per shoe modifier.</summary>
	static ModifierToNotification[] Notifications()
	{
		PlayerModifiers.Modifiers[] shoes = { PlayerModifiers.Modifiers.DoubleVotes, PlayerModifiers.Modifiers.Magnet,
			PlayerModifiers.Modifiers.TripleShield, PlayerModifiers.Modifiers.DoubleJump };
		return shoes.Select(m => {
			PickupNotification n = Add<PickupNotification>(m + "Notice", null, 0, 300);
			n.gameObject.AddComponent<MeshRenderer>();
			n.CycleMaterials = new[] { Mat(m + "1"), Mat(m + "2") };
			n.CycleTime = 0.2f; n.DisplayTime = 2;
			Tween(n.gameObject, "Open", 200); Tween(n.gameObject, "Close", 300);
			n.OpenEvent = n.GetComponents<iTweenEvent>()[0]; n.CloseEvent = n.GetComponents<iTweenEvent>()[1];
			n.gameObject.active = false;
			return new ModifierToNotification { Modifier = m, Notification = n };
		}).ToArray();
	}

	/// <summary>The EagleCycle and the missile spawner it launches: a warning mark, then a missile.</summary>
	static void BuildEagleCycle(Options o, Transform level)
	{
		EagleCycle cycle = Add<EagleCycle>("EagleCycle", level);
		cycle.MinTime = o.EagleMinTime; cycle.MaxTime = o.EagleMaxTime;
		GameObject spawner = Host.CreatePrefab("MissileSpawner");
		spawner.AddComponent<Animation>().AddClip(new AnimationClip("warn", 1f), "warn");
		spawner.animation.clip = spawner.animation["warn"].clip;
		MissileSpawner s = spawner.AddComponent<MissileSpawner>();
		s.FollowFrameDifference = 5;
		s.m_ExclamationPoint = Add<MeshRenderer>("Exclamation", spawner.transform);
		Missile m = Add<Missile>("Missile", spawner.transform);
		((BoxCollider)m.gameObject.AddComponent<BoxCollider>()).size = new Vector3(1, 0.6f, 1);
		m.collider.isTrigger = true;
		m.SpawnSound = AudioManager.SoundEffect.Rocket; m.DeathSound = AudioManager.SoundEffect.RocketImpact;
		m.ExplodeParticles = Particles("Explode", Host.CreatePrefab("Explosion").transform);
		s.m_Eagle = m.gameObject;
		cycle.EaglePrefab = spawner;
	}

	/// <summary>The start-of-run and revive picker: one slot per Consumable (in its order) and the Go,
	/// Use and Don't use buttons.</summary>
	static void BuildConsumablesPopup()
	{
		ConsumablesPopup c = Add<ConsumablesPopup>("ConsumablesPopup", null, 0, 900);
		Transform t = c.transform;
		c.PopupMover = c.gameObject;
		Tween(c.gameObject, "MoveDown1", 0); Tween(c.gameObject, "MoveDown3", 0); Tween(c.gameObject, "MoveUp", 900);
		c.ConsumableImages = new List<UIButton>(); c.ConsumableStarBackgrounds = new List<UIButton>(); c.ConsumableSelectedChecks = new List<UIButton>();
		c.ConsumableCountTexts = new List<SpriteText>(); c.ConsumableDescriptionTexts = new List<SpriteText>();
		string[] handlers = { "Consumable6Pressed", "Consumable3Pressed", "Consumable4Pressed", "Consumable5Pressed", "Consumable1Pressed", "Consumable2Pressed", "Consumable7Pressed" };
		for (int i = 0; i < handlers.Length; i++)
		{
			c.ConsumableImages.Add(Button("Item" + (Consumable)i, t, c, handlers[i]));
			c.ConsumableCountTexts.Add(Add<SpriteText>("Count" + i, t));
			c.ConsumableStarBackgrounds.Add(Add<UIButton>("Star" + i, t));
			c.ConsumableDescriptionTexts.Add(Add<SpriteText>("Description" + i, t));
			c.ConsumableSelectedChecks.Add(Add<UIButton>("Check" + i, t));
		}
		c.Buttons = new List<UIButton>(); c.ButtonsText = new List<SpriteText>();
		foreach (string m in new[] { "GoPressed", "UsePressed", "DontUsePressed" })
		{
			c.Buttons.Add(Button(m, t, c, m));
			c.ButtonsText.Add(Add<SpriteText>(m + "Text", t));
		}
	}

	/// <summary>The results screen, off screen until the end of a run, with its goals panel.</summary>
	static void BuildEndGameMenu()
	{
		EndGameMenu m = Add<EndGameMenu>("EndGameMenu", null, 0, 2000);
		Transform t = m.transform;
		m.GoalsMenu = Goals("Goals", t, m, "GoalsBackButtonPressed").gameObject;
		m.GoalsMenu.transform.localPosition = new Vector3(0, 636.741f, 0);
		m.ResultsBG = Add<SimpleSprite>("ResultsBG", t).gameObject;
		Add<UIButton>("Background", m.ResultsBG.transform);
		m.ResultsMenu = Obj("ResultsMenu", t, 727.54f, 7.25f);
		m.ResultsLabels = Obj("ResultsLabels", t, -1000, 0);
		m.ResultsSunburst = Add<UIButton>("Sunburst", t).gameObject;
		m.resultsDistanceLabel = Add<SpriteText>("Distance", m.ResultsLabels.transform).gameObject.AddComponent<ResultsDistanceLabel>();
		m.resultsVoteLabel = Add<SpriteText>("Votes", m.ResultsLabels.transform).gameObject.AddComponent<ResultsVoteLabel>();
		m.resultsVoteMultiplierLabel = Add<SpriteText>("Multiplier", m.ResultsLabels.transform).gameObject.AddComponent<ResultsVoteMultiplierLabel>();
		m.resultsVoteTextLabel = Add<SpriteText>("VotesText", m.ResultsLabels.transform).gameObject.AddComponent<ResultsVoteTextLabel>();
		m.TotalVotesText = Add<SpriteText>("TotalVotes", m.ResultsLabels.transform);
		m.TotalVotesShadowText = Add<SpriteText>("TotalVotesShadow", m.ResultsLabels.transform);
		m.resultsDoubleVoteButton = Button("DoubleVotes", m.ResultsMenu.transform, m, "DoubleVotesClicked").gameObject.AddComponent<GetDoubleVotesButton>();
		m.m_PlayButton = Button("Replay", m.ResultsMenu.transform, m, "ReplayClicked").gameObject;
		m.m_LobbyButton = Button("Lobby", m.ResultsMenu.transform, m, "LobbyClicked").gameObject;
		m.facebookButton = Button("Facebook", m.ResultsMenu.transform, m, "FacebookClicked");
		m.twitterButton = Button("Twitter", m.ResultsMenu.transform, m, "TwitterClicked");
		foreach (string h in new[] { "GoalsClicked", "MainMenuClicked", "StoreClicked" }) Button(h, m.ResultsMenu.transform, m, h);
		m.ObjectsToDisableWithGoals = new List<GameObject> { m.ResultsMenu, m.ResultsLabels };
		m.confetti = Particles("Confetti", t);
		// The characters' art stands apart, since Activate wakes everything under the menu.
		GameObject[] art = Enumerable.Range(0, 8).Select(i => Obj(_Global.GetCharacterName(i) + "Art", null, -260, -800, -3)).ToArray();
		m.obamaArt = art[0]; m.gingrichArt = art[1]; m.paulArt = art[2]; m.romneyArt = art[3];
		m.santorumArt = art[4]; m.zombieWashArt = art[5]; m.frankenLincolnArt = art[6]; m.hillaryClintonArt = art[7];
		foreach (GameObject a in art) a.active = false;
		StoreNotification n = Add<StoreNotification>("StoreNotification", t, 0, 900);
		n.m_SpriteText = Add<SpriteText>("Text", n.transform);
		n.m_StoreButton = Button("Store", n.transform, m, "StoreClicked").gameObject;
		n.m_Notifications = Enumerable.Range(1, 10).Select(i => "Store tip " + i).ToList();
		m.m_StoreNotification = n;
		n.m_ResultsPopupPrefab = ResultsPopup(Host.CreatePrefab("ResultsPopup")).gameObject;
	}

	/// <summary>The results panel of a friend race on the object given (the store notice's prefab here,
	/// a panel parked above the screen in the lobby): its banner, both distances, the votes won, and
	/// the input blocker, Brag and Challenge again buttons.</summary>
	public static ResultsPopup ResultsPopup(GameObject root)
	{
		ResultsPopup r = root.AddComponent<ResultsPopup>();
		Transform t = root.transform;
		Button("InputBlocker", t, r, "InputBlockerClicked");
		r.m_BragButton = Button("Brag", t, r, "BragClicked").gameObject;
		Button("ChallengeAgain", t, r, "ChallengeAgainClicked");
		r.m_WinVotesText = Add<SpriteText>("WinVotes", t);
		r.m_YourScoreText = Add<SpriteText>("YourScore", t);
		r.m_FriendScoreText = Add<SpriteText>("FriendScore", t);
		r.m_Banner = Add<UIButton>("Banner", t);
		r.m_BannerText = Add<SpriteText>("BannerText", r.m_Banner.transform);
		return r;
	}

	internal static GoalsBG Goals(string name, Transform parent, MonoBehaviour back, string backHandler)
	{
		GoalsBG g = Add<GoalsBG>(name, parent);
		GoalLabel[] labels = new GoalLabel[3];
		GoalIcon[] icons = new GoalIcon[3];
		for (int i = 0; i < 3; i++)
		{
			labels[i] = Add<SpriteText>("Goal" + i, g.transform).gameObject.AddComponent<GoalLabel>();
			icons[i] = Add<SimpleSprite>("Icon" + i, g.transform).gameObject.AddComponent<GoalIcon>();
			labels[i].missionIndex = icons[i].missionIndex = i;
		}
		g.label1 = labels[0]; g.label2 = labels[1]; g.label3 = labels[2];
		g.icon1 = icons[0]; g.icon2 = icons[1]; g.icon3 = icons[2];
		g.descriptionLabel = Add<SpriteText>("Reward", g.transform);
		g.titleLabel = Add<SpriteText>("Title", g.transform);
		g.backButton = Button("Back", g.transform, back, backHandler).gameObject;
		return g;
	}

	// ---- small helpers ----

	internal static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	internal static T Add<T>(string name, Transform parent, float x = 0, float y = 0, float z = 0) where T : Component
	{
		return Obj(name, parent, x, y, z).AddComponent<T>();
	}

	internal static UIButton Button(string name, Transform parent, MonoBehaviour target, string handler)
	{
		UIButton b = Add<UIButton>(name, parent);
		b.scriptWithMethodToInvoke = target;
		b.methodToInvoke = handler;
		return b;
	}

	internal static ParticleSystem Particles(string name, Transform parent)
	{
		ParticleSystem p = Add<ParticleSystem>(name, parent);
		p.playOnAwake = p.loop = false;
		p.duration = 1; p.startLifetime = 0.5f;
		p.gameObject.AddComponent<Renderer>();
		return p;
	}

	internal static void Tween(GameObject go, string name, float y)
	{
		iTweenEvent e = go.AddComponent<iTweenEvent>();
		e.tweenName = name;
		e.Values = new Dictionary<string, object> { { "y", y }, { "time", 0.5f }, { "islocal", true }, { "ignoretimescale", true } };
	}

	internal static Material Mat(string name) { return new Material { name = name }; }
}
