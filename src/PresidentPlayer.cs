/*
 * Player runner built on RunnerPlayer, adding the character model, power-up shoes, particles,
 * death handling and end-of-run reporting. Start builds the model from saved equipment and resets
 * state. Each physics step, FixedUpdate checks for pits and wall hits, drives animation and
 * particles, and reports distance to missions. Obstacle hits use up shield shoes or strip the
 * player's shoes. Die marks death, and an instant death runs ShowEndGameStuff, which either plays
 * ReviveSequence or records votes and opens the end menu. Per-run counters, filled by OnPickupShoe
 * and OnConsumableUsed, are zeroed in OnRestartLevel and sent by SendWebStuff.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PresidentPlayer : RunnerPlayer {

	public MagnetCollider MagnetCollider;
	public ParticleSystem TrailParticles;
	public ParticleSystem BigBurstParticles;
	public ParticleSystem SmallBurstParticles;
	public ParticleSystem DoubleJumpParticles;
	public ParticleSystem ShoeDropParticles;
	public ParticleSystem TripleShieldParticles;
	public ParticleSystem KickParticles;
	public ParticleSystem EasterTrailParticles;
	public ParticleSystem EasterBigBurstParticles;
	public ParticleSystem EasterSmallBurstParticles;
	public Material ShoeDropMaterial;
	public Material BrownShoeDropMaterial;
	public Material[] TripleShieldAltMaterials;
	public PresidentAnimator[] PresidentPrefabs;
	/// <summary>
	/// Created once by SetupAnimator and null until then; most methods here dereference it.
	/// </summary>
	public PresidentAnimator Animator { private set; get; }
	public int CurrentPresident;
	public ReviveSequence ReviveSequence;
	public Transform NormalParent;
	/// <summary>
	/// World height below which FixedUpdate kills the player with cause "pit".
	/// </summary>
	public float DeathAtY = -5;

	/// <summary>
	/// Speed as captured in Awake; InitializeForGameStart puts it back on start, restart and
	/// revive.
	/// </summary>
	private float _initialSpeed;
	/// <summary>
	/// Highest Speed seen while alive. It is reset to the starting speed by InitializeForGameStart,
	/// and ReviveSequence reads it before that reset.
	/// </summary>
	public float MaxSpeedReached { private set; get; }

	private string _causeOfDeath;
	private int _numDoubleJumpShoesHit;
	private int _numDoubleVotesShoesHit;
	private int _numMagnetShoesHit;
	private int _numTripleShieldShoesHit;
	private int _numConsumableHeadStart;
	private int _numConsumableSuperHeadStart;
	private int _numConsumableMagnetBoots;
	private int _numConsumableTripleShield;
	private int _numConsumableDoubleJump;
	private int _numConsumableDoubleVote;
	private int _numConsumableRevive;
	private float _inGameTime;

	/// <summary>
	/// The counters only ever go up from zero, so the OR of them is nonzero exactly when any one is
	/// nonzero. For example, 0|2|0 gives 2, which is true.
	/// </summary>
	public bool UsedConsumable() {
		return (_numConsumableHeadStart
		| _numConsumableDoubleJump
		| _numConsumableDoubleVote
		| _numConsumableMagnetBoots
		| _numConsumableRevive
		| _numConsumableSuperHeadStart
		| _numConsumableTripleShield) != 0;
	}

	public bool HasShoes { get; set; }
	/// <summary>
	/// Shield hits left. A triple shield pickup sets it to 3, and values 3, 2, 1 index
	/// TripleShieldAltMaterials at 2, 1, 0.
	/// </summary>
	public int NumExtraShoes { get; set; }
	public bool HasCounterfeitVotes { get; private set; }

	public static PresidentPlayer Instance {private set; get;}
	/// <summary>
	/// Whether one mid-air jump is available. Picking up DoubleJump shoes sets it, and landing
	/// re-arms it while that modifier lasts.
	/// </summary>
	private bool _isDoubleJumpReady{get;set;}

	private void Awake () {
		Instance = this;
		// Captured here so the reset in InitializeForGameStart always returns to this same value.
		_initialSpeed = Speed;
	}

	protected override void Start() {
		base.Start();

		// Must come before InitializeForGameStart, which uses Animator.
		SetupAnimator();
		
		HasCounterfeitVotes = SaveData.HasCounterfeitVotes();
		InitializeForGameStart();

		if (SaveData.GetEquipItem(SaveData.EquipType.Hat) == 10) { // measles
			// All later Play and Stop calls go through these three references, so swapping them
			// moves every trail and burst effect to the alternate systems.
			TrailParticles = EasterTrailParticles;
			BigBurstParticles = EasterBigBurstParticles;
			SmallBurstParticles = EasterSmallBurstParticles;
		}

		// Analytics are only logged in the scene named "Game".
		if (Application.loadedLevelName.Equals("Game")) {
			FlurryManager.LogEvent("GameStarted");
			FlurryManager.LogEventTimed("InGame");
		}
	}

	/// <summary>
	/// Shared by Start, restart and revive. It hides the model and disables this component, which
	/// stops FixedUpdate and makes Die and OnObstacleHit return early until something sets enabled
	/// again.
	/// </summary>
	private void InitializeForGameStart() {
		IsDead = false;
		Speed = _initialSpeed;
		HasShoes = true;
		Animator.SwapShoeMaterial(Animator.BasicShoeMaterial);

		if (PlayerModifiers.ModifiersInstance != null) {
			PlayerModifiers.ModifiersInstance.ClearCurrentModifier();
		}
		MaxSpeedReached = Speed;

		_causeOfDeath = string.Empty;

		Animator.CurrentAnimState = PresidentAnimator.CharAnimState.run;
		Animator.gameObject.SetActiveRecursively(false);
		EndGameMenu.HasBeenActivated = false;
		enabled = false;
	}

	/// <summary>
	/// Unlike a revive, a restart also zeroes the per-run counters and the play time.
	/// </summary>
	public void OnRestartLevel() {
		InitializeForGameStart();
		MissionTracker.ResetOneshotMissions();
		_numDoubleJumpShoesHit = 0;
		_numDoubleVotesShoesHit = 0;
		_numMagnetShoesHit = 0;
		_numTripleShieldShoesHit = 0;
		_numConsumableHeadStart = 0;
		_numConsumableSuperHeadStart = 0;
		_numConsumableMagnetBoots = 0;
		_numConsumableTripleShield = 0;
		_numConsumableDoubleJump = 0;
		_numConsumableDoubleVote = 0;
		_numConsumableRevive = 0;
		_inGameTime = 0;
	}

	/// <summary>
	/// The revive is counted before the reset, and a revive doesn't zero the counters. As a result,
	/// _numConsumableRevive stays at 1 and ShowEndGameStuff won't offer a second revive in the same
	/// run.
	/// </summary>
	public void OnReviveMe() {
		OnConsumableUsed(Consumable.Revive);
		InitializeForGameStart();
	}

	/// <summary>
	/// Builds the model only once. A saved character of -1 picks the last prefab; with 5 prefabs,
	/// that is index 4.
	/// </summary>
	public void SetupAnimator() {
		if (Animator != null) {
			return;
		}

		CurrentPresident = SaveData.GetEquipItem(SaveData.EquipType.Character);
		if (CurrentPresident == -1) {
			CurrentPresident = PresidentPrefabs.Length - 1;
		}

		Animator =  Instantiate(PresidentPrefabs[CurrentPresident]) as PresidentAnimator;
		Animator.transform.parent = transform;
		Animator.transform.localPosition = Vector3.zero;
		Animator.transform.localRotation = Quaternion.identity;
		Animator.SwapShoeMaterial(Animator.BasicShoeMaterial);

		Animator.SetHat(SaveData.GetEquipItem(SaveData.EquipType.Hat));
	}

	protected override void FixedUpdate() {
		// Skips all logic and timing while the game is paused.
		if (Time.timeScale == 0) {
			return;
		}

		_inGameTime += Time.fixedDeltaTime;

		if (transform.position.y < DeathAtY) {
			Die("pit", true);
			MissionTracker.FellInHole();
			return;
		}

		if (IsGrounded) {

			// particles and state animation
			if (Velocity.y < -0.4f) {
				// Landing with a downward velocity below -0.4 gives a burst and a camera stomp.
				SmallBurstParticles.Play();
				CameraController.Stomp();
			}
			if (!IsDead && TrailParticles.isPlaying) {
				if (Velocity.y <= 0) {
					TrailParticles.Stop();
				}
			}
			if (!IsDead) {
				Animator.CurrentAnimState = PresidentAnimator.CharAnimState.run;
			}
			// Re-arms the mid-air jump on each grounded step, but only while the DoubleJump
			// modifier is active.
			_isDoubleJumpReady = PlayerModifiers.ModifiersInstance.GetCurrentModifier() == PlayerModifiers.Modifiers.DoubleJump;

			if (DoubleJumpParticles.isPlaying) {
				DoubleJumpParticles.Stop();
			}
			
		} else if (Velocity.y > 0) {
			Animator.CurrentAnimState = PresidentAnimator.CharAnimState.jumpUp;
		} else {
			Animator.CurrentAnimState = PresidentAnimator.CharAnimState.jumpDown;
		}
		
		// track how far we run for the mission
		float distance = Tracker.TrackerInstance.GetDistance();
		// Distance is sampled before the base step moves the player, so the difference afterwards
		// is this step's travel.
		base.FixedUpdate();

		// A live player stopped by a OneSidedCollision object survives. Otherwise the player dies.
		// A player already dead from a non-instant Die also reaches this call once stopped; since
		// the component is still enabled, this finishes the death and keeps the first cause.
		if (_controller.velocity.x == 0) { // hit something, experiencing friction. Designed for hitting cliffs, mostly.
			if (!IsDead && _lastHitInfo.gameObject != null && _lastHitInfo.gameObject.tag == "OneSidedCollision") {
				// Don't hit these!
			} else {
				Die("cliff", true);
				MissionTracker.FellInHole();
				if (TrailParticles.isPlaying) {
					TrailParticles.Stop();
				}
			}
		}

		// In the air, the player falls. Sliding faster than 0.15 shows a crash; otherwise the
		// death pose plays.
		if (IsDead) {
			// fix up state animation
			if (!IsGrounded) {
				Animator.CurrentAnimState = PresidentAnimator.CharAnimState.idleFall;
			} else if (Velocity.x > 0.15f) {
				Animator.CurrentAnimState = PresidentAnimator.CharAnimState.idleCrash;
			} else {
				Animator.CurrentAnimState = PresidentAnimator.CharAnimState.death;
			}
			MissionTracker.SlidOnFace(Tracker.TrackerInstance.GetDistance() - distance);
		} else {
			//do particles
			if (IsJumpPressed) { 
				// Double jump particles show only while jump is held with the DoubleJump modifier
				// active.
				if (PlayerModifiers.ModifiersInstance.GetCurrentModifier() == PlayerModifiers.Modifiers.DoubleJump) {
					if (!DoubleJumpParticles.isPlaying) {
						DoubleJumpParticles.Play();
					}
				} else if (DoubleJumpParticles.isPlaying) {
					DoubleJumpParticles.Stop();
				}
			} else if (DoubleJumpParticles.isPlaying) {
				DoubleJumpParticles.Stop();
			}

			// fix run animation
			if (Animator.RunAnimationState != null) {
				// Animation speed rises with run speed; at Speed 12, it is 0.88 + 0.12 = 1.0.
				Animator.RunAnimationState.speed = 0.88f + Speed * 0.01f;
			}

			if (Speed > MaxSpeedReached) {
				MaxSpeedReached = Speed;
			}
			
			// tell the mission for which item you're running with
			MissionTracker.RanDistance(Tracker.TrackerInstance.GetDistance() - distance, PlayerModifiers.ModifiersInstance.GetCurrentModifier());
		}

		// if shoes have active particle sprites attached, check for activization and deactivation
		bool hasActiveShoes = (PlayerModifiers.ModifiersInstance.GetCurrentModifier() != PlayerModifiers.Modifiers.None);
		// While any modifier is active, the attached shoe particles keep playing. Once none is
		// active, each one is stopped and destroyed a second later. The list is then cleared, so
		// this happens only once.
		if (Shoe.ActiveShoeParticles != null) {
			foreach (ParticleSystem p in Shoe.ActiveShoeParticles) {
				if (p != null) {
					if (hasActiveShoes) {
						if (!p.isPlaying) {
							p.Play();
						}
					} else {
						p.Stop();
						Destroy(p.gameObject, 1f);
					}
				}
			}
			if (!hasActiveShoes) {
				Shoe.ActiveShoeParticles.Clear();
			}
		}

		// if a shoe was dropped because the power ran out
		if (!hasActiveShoes) {
			// A shoe material that is neither basic nor socks means power-up shoes are still shown
			// after their modifier ended.
			if (Animator.GetShoeMaterial() != Animator.BasicShoeMaterial && Animator.GetShoeMaterial() != Animator.NoShoeMaterial) {
				DropShoes();
				Animator.SwapShoeMaterial(Animator.BasicShoeMaterial);
			}
		}

		// move shoe particle thing
		ShoeDropParticles.transform.position = new Vector3(transform.position.x,
		                                                   ShoeDropParticles.transform.position.y);
		
		if (PlayerModifiers.ModifiersInstance.GetCurrentModifier() == PlayerModifiers.Modifiers.TripleShield) {
			if(!TripleShieldParticles.isPlaying){
				TripleShieldParticles.Play();
			}
			// Picks the shield color from the hits left: 3 maps to material 2, and 1 maps to
			// material 0.
			TripleShieldParticles.renderer.sharedMaterial = TripleShieldAltMaterials[NumExtraShoes-1];
		} else {
			if(TripleShieldParticles.isPlaying){
				TripleShieldParticles.Stop();
			}
		}

		// Runs every step, so after the eagle carry the player is moved back under NormalParent
		// and stood upright.
		ResetRotation();
	}

	/// <summary>
	/// The base behaviour always runs first. On the ground this is a normal jump. In the air it
	/// only goes on if the double jump is armed, which it then uses up; otherwise it returns with
	/// no sound or trail.
	/// </summary>
	protected override void JumpPressed() {
		base.JumpPressed();

		// double
		bool isDoubleJump = false;
		if (!IsGrounded) {
			if (_isDoubleJumpReady) {
				_isDoubleJumpReady = false;
				isDoubleJump = true;
			} else {
				return;
			}
		}

		if (isDoubleJump) {
			OnJump();
			MissionTracker.Jumped(true);
		} else {
			MissionTracker.Jumped(false);
		}

		AudioManager.SoundEffect sfx;
		switch(PlayerModifiers.ModifiersInstance.GetCurrentModifier())
		{
		case PlayerModifiers.Modifiers.Magnet:
		case PlayerModifiers.Modifiers.DoubleJump:
			sfx = AudioManager.SoundEffect.MagnetJump;
			break;
		case PlayerModifiers.Modifiers.TripleShield:
			sfx = AudioManager.SoundEffect.TripleShieldJump;
			break;
		default:
			// Random.Range with ints excludes the upper bound, so this picks 0 or 1, one of two
			// jump sounds.
			sfx = Random.Range(0,2) == 0 ? AudioManager.SoundEffect.Jump1 : AudioManager.SoundEffect.Jump2;
			break;
		}
		AudioManager.AudioManagerInstance.PlaySFX(sfx, 0f);
		TrailParticles.Play();
	}

	protected override void JumpReleased() {
		base.JumpReleased();

		// While dead the trail keeps playing, since a non-instant Die starts it.
		if (!IsDead && TrailParticles.isPlaying) {
			TrailParticles.Stop();
		}
	}

	/// <summary>
	/// Does nothing while the component is disabled. With shield hits left, one is used up; the
	/// last one clears the modifier and puts back basic shoes, while the others recolor the shoe
	/// particles. With no shields, the player loses their shoes and goes on in socks.
	/// </summary>
	public void OnObstacleHit() {
		if(!enabled){
			return;
		}
		SmallBurstParticles.Play();
		if (NumExtraShoes > 0) {
			NumExtraShoes--;
			if(NumExtraShoes == 0){
				PlayerModifiers.ModifiersInstance.ClearCurrentModifier();
				DropShoes();
				Animator.SwapShoeMaterial(Animator.BasicShoeMaterial);
			} else {
				if (Shoe.ActiveShoeParticles != null) {
					foreach (ParticleSystem p in Shoe.ActiveShoeParticles) {
						p.renderer.sharedMaterial = TripleShieldAltMaterials[NumExtraShoes-1];
					}
				}
				AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.ShieldImpact, 0);
			}
			KickParticles.Play();
		} else {
			DropShoes();
			Animator.SwapShoeMaterial(Animator.NoShoeMaterial);
			PlayerModifiers.ModifiersInstance.ClearCurrentModifier();
			HasShoes = false;
		}

	}

	/// <summary>
	/// Does nothing when already in socks, so losing shoes twice gives only one drop effect and
	/// sound.
	/// </summary>
	public void DropShoes() {
		Material m = Animator.GetShoeMaterial();
		if (m == Animator.NoShoeMaterial) {
			return;
		}

		if (m == Animator.BasicShoeMaterial) {
			// With basic shoes, the drop material field is switched to the brown one.
			ShoeDropMaterial = BrownShoeDropMaterial;
		}
		
		if (ShoeDropMaterial != null) {
			ShoeDropParticles.transform.position = transform.position;
			ShoeDropParticles.renderer.sharedMaterial = ShoeDropMaterial;
			ShoeDropParticles.Play();
		}

		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.ShoesOff, 0);
	}

	/// <summary>
	/// True when the socks material is shown, which is after an unshielded obstacle hit.
	/// </summary>
	public bool IsInSocks() {
		if (Animator.GetShoeMaterial() == Animator.NoShoeMaterial) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Triple shield shoes give three hits. Double jump shoes arm the mid-air jump at once, so a
	/// pickup while airborne allows a jump. Other modifiers are only counted.
	/// </summary>
	public void OnPickupShoe(PlayerModifiers.Modifiers modifier) {
		switch (modifier) {
		case PlayerModifiers.Modifiers.TripleShield:
			NumExtraShoes = 3;
			_numTripleShieldShoesHit++;
			break;
		case PlayerModifiers.Modifiers.Magnet:
			_numMagnetShoesHit++;
			break;
		case PlayerModifiers.Modifiers.DoubleVotes:
			_numDoubleVotesShoesHit++;
			break;
		case PlayerModifiers.Modifiers.DoubleJump:
			_isDoubleJumpReady = true;
			_numDoubleJumpShoesHit++;
			break;
		}
	}

	/// <summary>
	/// Records the use in saved data, then adds it to this run's count and informs missions.
	/// </summary>
	public void OnConsumableUsed(Consumable consumable) {
		SaveData.UsedConsumable((int)consumable);
		switch (consumable)
		{
		case Consumable.HeadStart:
			_numConsumableHeadStart++;
			MissionTracker.UsedPurchasedHeadStart();
			break;
		case Consumable.SuperHeadStart:
			_numConsumableSuperHeadStart++;
			MissionTracker.UsedPurchasedSuperHeadStart();
			break;
		case Consumable.StartMagnet:
			_numConsumableMagnetBoots++;
			MissionTracker.StartedWithShoes(PlayerModifiers.Modifiers.Magnet);
			break;
		case Consumable.StartTripleShield:
			_numConsumableTripleShield++;
			MissionTracker.StartedWithShoes(PlayerModifiers.Modifiers.TripleShield);
			break;
		case Consumable.StartDoubleVote:
			_numConsumableDoubleVote++;
			MissionTracker.StartedWithShoes(PlayerModifiers.Modifiers.DoubleVotes);
			break;
		case Consumable.StartDoubleJump:
			_numConsumableDoubleJump++;
			MissionTracker.StartedWithShoes(PlayerModifiers.Modifiers.DoubleJump);
			break;
		case Consumable.Revive:
			_numConsumableRevive++;
			MissionTracker.UsedPurchasedQuickRevive();
			break;
		}
	}

	/// <summary>
	/// Ignored while disabled, such as after an instant death. The first call records the cause. An
	/// instant death stops the player, hides the model and starts the end sequence. Otherwise the
	/// player keeps moving with an upward nudge of min(0.015 × Speed, 0.35): Speed 20 gives 0.3,
	/// and Speed 30 is capped at 0.35.
	/// </summary>
	public void Die(string deathType, bool instant = false) {
		if (!enabled) {
			return;
		}

		if (!IsDead) {
			InitialDeath(deathType);
		}
		if (instant) {
			enabled = false;
			Speed = 0;
			Animator.gameObject.SetActiveRecursively(false);
			DropShoes();

			// do death effects
			BigBurstParticles.Play();
			TrailParticles.Stop();
			AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.DeathPoof, 0);

			StartCoroutine(ShowEndGameStuff());
		} else {
			TrailParticles.Play();
			_backingVelocity.y = Mathf.Min(0.015f * Speed, 0.35f);
		}
	}

	private void InitialDeath(string deathType) {
		IsDead = true;
		_causeOfDeath = deathType;
		// IsDead is already set, so the JumpReleased override leaves the trail playing.
		JumpReleased();
		
		PlayerModifiers.ModifiersInstance.ClearCurrentModifier();
		// Hidden here, and shown again by ReviveSequence.
		PauseButton.pauseButton.gameObject.active = false;
		AudioManager.DuckMusic();
	}
	
	private IEnumerator ShowEndGameStuff() {
		// A revive is offered only if the popup isn't already open, the player owns one, and
		// hasn't revived this run. Otherwise any stale revive choice is cleared, so it can't
		// trigger a revive below.
		if (!ConsumablesPopup.Instance.Showing && SaveData.GetNumConsumables(Consumable.Revive) > 0 && _numConsumableRevive == 0) {
			ConsumablesPopup.Instance.ShowAtDeath();
		} else {
			ConsumablesPopup.Instance.m_ConsumablesSelected[(int)Consumable.Revive] = false;
		}

		AudioManager.UnDuckMusic();

		// wait for
		// 1) any [looping] popup stuff to resolve
		// 2) real 5 seconds
		float time = 5;
		// Counts fixed steps for up to 5 seconds but stops as soon as the popup is gone, so with
		// no popup it ends after one step.
		while (time > 0) {
			yield return new WaitForFixedUpdate();
			time -= Time.fixedDeltaTime;
			if (!ConsumablesPopup.Instance.Showing) {
				break;
			}
		}
		if (ConsumablesPopup.Instance.Showing) {
			ConsumablesPopup.Instance.HideMenu();
		}

		// Choosing a revive skips all scoring for this death.
		if (ConsumablesPopup.Instance.m_ConsumablesSelected[(int)Consumable.Revive]) {
			ReviveSequence.Play();
			yield break;
		}

		// Counterfeit votes double what is added to the total: 40 votes add 80. The local stats
		// get the count before doubling.
		SaveData.IncreaseTotalVotes(Tracker.TrackerInstance.CurrentVotes * (SaveData.HasCounterfeitVotes() ? 2 : 1));
		SaveData.LocalStatUpdate(Tracker.TrackerInstance.GetDistance(), Tracker.TrackerInstance.CurrentVotes);

		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.Cheering, 3.5f);

		// A completed mission set opens the goals screen instead of the end menu.
		if (MissionTracker.missionTracker.CurrentMissionSetComplete()) {
			EndGameMenu.endGameMenu.GoalsClicked();
		} else {
			EndGameMenu.Activate(3);
			EndGameMenu.endGameMenu.m_StoreNotification.Show((int)StoreNotification.Direction.Right);
		}
	}

	/// <summary>
	/// Waits one second, then reports the run to analytics and sends the score through WebDB.
	/// Counts become strings through concatenation, and the bool becomes "True" or "False".
	/// </summary>
	public IEnumerator SendWebStuff() {
		yield return new WaitForSeconds(1);

		Dictionary<string, string> gameParams = new Dictionary<string, string>();
		gameParams.Add("character", _Global.GetCharacterName(SaveData.GetEquipItem(SaveData.EquipType.Character)));
		gameParams.Add("distance", "" + Tracker.TrackerInstance.GetDistance());
		gameParams.Add("votes", "" + Tracker.TrackerInstance.CurrentVotes);
		gameParams.Add("head", "" + SaveData.GetEquipItem(SaveData.EquipType.Hat));
		gameParams.Add("numDoubleJumpShoes", "" + _numDoubleJumpShoesHit);
		gameParams.Add("numDoubleVotesShoes", "" + _numDoubleVotesShoesHit);
		gameParams.Add("numMagnetShoes", "" + _numMagnetShoesHit);
		gameParams.Add("numTripleShieldShoes", "" + _numTripleShieldShoesHit);
		gameParams.Add("death", _causeOfDeath);
		gameParams.Add("consumeHeadStart", "" + _numConsumableHeadStart);
		gameParams.Add("consumeSuperHeadStart", "" + _numConsumableSuperHeadStart);
		gameParams.Add("consumeDoubleVote", "" + _numConsumableDoubleVote);
		gameParams.Add("consumeMagnetBoot", "" + _numConsumableMagnetBoots);
		gameParams.Add("consumeTripleShield", "" + _numConsumableTripleShield);
		gameParams.Add("consumeDoubleJump", "" + _numConsumableDoubleJump);
		gameParams.Add("consumeRevive", "" + _numConsumableRevive);
		gameParams.Add("seconds", "" + (int)_inGameTime);
		gameParams.Add("doubled", "" + SaveData.HasCounterfeitVotes());
		// The challenge keys are added only when these strings are not empty.
		if (FacebookFriends.GetChallengee() != string.Empty) {
			gameParams.Add("challenge initiated", "yes");
		}
		if (FacebookFriends.GetChallengeResponse() != string.Empty) {
			gameParams.Add("challenge responded", "yes");
		}
		FlurryManager.LogEventWithParameters("GameFinished", gameParams);
		FlurryManager.EndTimedEvent("InGame");

		MissionTracker.EndedGameWithDistance(Tracker.TrackerInstance.GetDistance());
		MissionTracker.EndedGameWithVotes(Tracker.TrackerInstance.CurrentVotes);

		WebDB.SendScore(SaveData.GetEquipItem(SaveData.EquipType.Character),
		                Tracker.TrackerInstance.CurrentVotes,
		                Tracker.TrackerInstance.GetDistance(),
		                SaveData.GetEquipItem(SaveData.EquipType.Hat),
		                _causeOfDeath,
		                _numConsumableHeadStart,
		                _numConsumableSuperHeadStart,
		                _numConsumableDoubleVote,
		                _numConsumableMagnetBoots,
		                _numConsumableTripleShield,
		                _numConsumableDoubleJump,
		                _numConsumableRevive,
		                (int)_inGameTime,
		                SaveData.GetTotalGames(),
		                SaveData.HasCounterfeitVotes(),
		                FacebookFriends.GetChallengee(),
		                FacebookFriends.GetChallengeResponse());
		// Marks both challenge states complete after the score is sent.
		FacebookFriends.ChallengeComplete();
		FacebookFriends.ResponseComplete();
	}

	public void PlayStepSoundA() {
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.RunStep1, 0);
	}

	public void PlaySetpSoundB() {
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.RunStep2, 0);
	}

	/// <summary>
	/// Faces the player along -z with y up, and flattens local z to 0. The model is turned the same
	/// way.
	/// </summary>
	public void ResetRotation() {
		transform.parent = NormalParent;
		transform.rotation = Quaternion.LookRotation(Vector3.back, Vector3.up);
		transform.localPosition = new Vector3(transform.localPosition.x,
		                                      transform.localPosition.y,
		                                      0f);
		if (Animator != null) {
			Animator.transform.rotation = transform.rotation;
		}
	}
}
