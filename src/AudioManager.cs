/*
 * Keeps one persistent audio player that plays menu or game music and one-shot sound effects. It
 * looks clips up by enum value in arrays built in Awake, honours mute flags loaded from and saved
 * to SaveData, and loops music between the points set in each MusicLoop. Its Update also watches
 * Escape: outside the MainMenu scene it pauses time and shows a return-to-menu confirm popup, and
 * in MainMenu it shows an exit popup. The Yes, MainMenuYes and No callbacks share the popup field
 * p with Update.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run, and later copies destroy themselves, so static callers such
    /// as DuckMusic reach that first instance.
    /// </summary>
    public static AudioManager AudioManagerInstance { get; private set; }
    public static bool MusicMuted { get; set; }
    public static bool SFXMuted { get; set; }
	
	private PopUp p;
	
    public enum Music
    {
        Menu,
        Game
    }

    public enum SoundEffect
    {
        None,
        DoubleJump,
        Error,
        Jump1,
        Jump2,
        LibertyBell,
        Magnet,
        MenuClick,
        MenuClickBack,
        Rocket,
        RunStep1,
        RunStep2,
        RunningWoosh,
        ShoesOff,
        DoubleVote,
        Unlocked,
        VoteGrab,
        BellCrash,
        EagleScreech,
        MagnetJump,
        RocketJump,
        TripleShieldJump,
        TripleShield,
        RocketWarning,
        GoatBleat,
        DoubleVoteGrab,
        LightClick,
        Buy,
        Cheering,
        BreakRecord,
        Camera,
        ShieldImpact,
        MenuWoosh1,
        MenuWoosh2,
        DeathPoof,
        GenericImpact,
        ProtesterImpact,
        LimoScreech,
		Fireworks,
		FireworksBurst,
		RocketImpact,
		RocketWarnUrgent,
		FireworksLaunch
    }

    // Sources
    public AudioSource MusicSource;
    public AudioSource SoundEffectSource;

    // Music
    public MusicLoop MenuMusic;
    public MusicLoop GameMusic;

    // Sound Effects
    public AudioClip DoubleJumpSound;
    public AudioClip ErrorSound;
    public AudioClip Jump1Sound;
    public AudioClip Jump2Sound;
    public AudioClip LibertyBellSound;
    public AudioClip MagnetSound;
    public AudioClip MenuClickSound;
    public AudioClip MenuClickBackSound;
    public AudioClip RocketSound;
    public AudioClip RunStep1Sound;
    public AudioClip RunStep2Sound;
    public AudioClip RunningWooshSound;
    public AudioClip ShoesOffSound;
    public AudioClip DoubleVoteSound;
    public AudioClip UnlockedSound;
    public AudioClip VoteGrabSound;
    public AudioClip BellCrashSound;
    public AudioClip EagleScreechSound;
    public AudioClip MagnetJumpSound;
    public AudioClip RocketJumpSound;
    public AudioClip TripleShieldJumpSound;
    public AudioClip TripleShieldSound;
    public AudioClip RocketWarningSound;
    public AudioClip GoatBleatSound;
    public AudioClip DoubleVoteGrabSound;
    public AudioClip LightClickSound;
    public AudioClip BuySound;
    public AudioClip CheeringSound;
    public AudioClip BreakRecordSound;
    public AudioClip CameraSound;
    public AudioClip ShieldImpactSound;
    public AudioClip MenuWoosh1Sound;
    public AudioClip MenuWoosh2Sound;
    public AudioClip DeathPoofSound;
    public AudioClip GenericImpactSound;
    public AudioClip ProtesterImpactSound;
    public AudioClip LimoScreechSound;
    public AudioClip FireworksSound;
    public AudioClip FireworksBurstSound;
    public AudioClip RocketImpactSound;
    public AudioClip RocketWarnUrgentSound;
    public AudioClip FireworksLaunchSound;
	
	/// <summary>
	/// Seconds that must pass before the same effect can play again; at the default 0 a second
	/// request in the same frame is dropped, since the elapsed time must be strictly greater.
	/// </summary>
	public float MinRepeatTime = 0;

    private MusicLoop[] _musicClips;
    /// <summary>
    /// Indexed by the SoundEffect value cast to int, so its order must match the enum; slot 0 is
    /// null for None.
    /// </summary>
    private AudioClip[] _soundEffectClips;

    /// <summary>
    /// Time.time of the last play of each effect, one slot per SoundEffect value.
    /// </summary>
    private float[] _lastClipTime;
    private MusicLoop _currentMusic;

    /// <summary>
    /// Sets the music to a quarter of full volume, and UnDuckMusic sets it back to 1; both need
    /// AudioManagerInstance to be set.
    /// </summary>
    public static void DuckMusic()
    {
        AudioManagerInstance.MusicSource.volume = .25f;
    }

    public static void UnDuckMusic()
    {
        AudioManagerInstance.MusicSource.volume = 1f;
    }
	
    private void Awake()
    {
        // Any later manager destroys its whole game object and stops here, leaving the first one's
        // state untouched.
        if (AudioManagerInstance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(this);

        AudioManagerInstance = this;
        _musicClips = new MusicLoop[] { MenuMusic, GameMusic };
        // Listed in exactly the SoundEffect declaration order, with null first for None, so a new
        // effect must take the same position in both places.
        _soundEffectClips = new AudioClip[]
                                  {
                                       null, DoubleJumpSound, ErrorSound, Jump1Sound, Jump2Sound, LibertyBellSound, MagnetSound,
                                       MenuClickSound, MenuClickBackSound, RocketSound, RunStep1Sound, RunStep2Sound, RunningWooshSound,
                                       ShoesOffSound, DoubleVoteSound, UnlockedSound, VoteGrabSound, BellCrashSound, EagleScreechSound,
                                       MagnetJumpSound, RocketJumpSound, TripleShieldJumpSound, TripleShieldSound, RocketWarningSound,
                                       GoatBleatSound, DoubleVoteGrabSound, LightClickSound, BuySound, CheeringSound, BreakRecordSound,
                                       CameraSound, ShieldImpactSound, MenuWoosh1Sound, MenuWoosh2Sound, DeathPoofSound, 
                                       GenericImpactSound, ProtesterImpactSound, LimoScreechSound, FireworksSound, FireworksBurstSound,
				                       RocketImpactSound, RocketWarnUrgentSound, FireworksLaunchSound

                                  };

        _lastClipTime = new float[System.Enum.GetValues(typeof(SoundEffect)).Length];

        // Saved settings store enabled flags, so they are inverted into the muted flags.
        MusicMuted = !SaveData.GetMusicEnabled();
        SFXMuted = !SaveData.GetSoundEnabled();
    }

    /// <summary>
    /// While muted, nothing is stored or played; unmuting through ToggleMusic then starts the Menu
    /// track whatever was requested here.
    /// </summary>
    public void PlayMusic( Music music )
    {
        if (!MusicMuted)
        {
            _currentMusic = _musicClips[(int)music];
            MusicSource.clip = _currentMusic.Clip;
            MusicSource.Play();
        }
    }

    public void PauseMusic()
    {
        if (!MusicMuted )
        {
            MusicSource.Pause();
        }
    }

    public void ResumeMusic()
    {
        if (!MusicMuted)
        {
            MusicSource.Play();
        }
    }

    /// <summary>
    /// A delay of exactly 0 plays at once; any other value waits in a coroutine using
    /// WaitForSeconds, which runs on scaled time, so a delayed effect does not fire while
    /// Time.timeScale is 0.
    /// </summary>
    public void PlaySFX( SoundEffect soundEffect, float delay = 0 )
    {
        if (delay == 0)
        {
            PlaySFXNow(soundEffect);
        }
        else
        {
            StartCoroutine(PlaySFXWithDelay(soundEffect, delay));
        }
    }

    private IEnumerator PlaySFXWithDelay( SoundEffect soundEffect, float delay = 0 )
    {
        yield return new WaitForSeconds( delay );
        PlaySFXNow( soundEffect );
    }

    private void PlaySFXNow(SoundEffect soundEffect)
    {
        AudioClip clip = _soundEffectClips[(int) soundEffect];
        if (!SFXMuted && clip != null)
        {
			// Paused time lets every request through; otherwise the same effect is throttled, e.g.
			// MinRepeatTime 0.1, last played at 5.00 and asked again at 5.05 gives 0.05, not above
			// 0.1, so it is skipped and the stored time stays 5.00.
			if (Time.timeScale == 0 || (Time.time - _lastClipTime[(int)soundEffect]) > MinRepeatTime)
			{
            	SoundEffectSource.PlayOneShot(clip);
				_lastClipTime[(int)soundEffect] = Time.time;
			}
        }
    }

    /// <summary>
    /// Flips and saves the music setting; muting stops playback outright, and unmuting always
    /// restarts from the Menu track.
    /// </summary>
    public void ToggleMusic()
    {
        MusicMuted = !MusicMuted;
        if (MusicMuted)
        {
            MusicSource.Stop();
        }
        else
        {
            PlayMusic(Music.Menu);
        }
        SaveData.SaveMusicEnabled( !MusicMuted );
    }

    /// <summary>
    /// Only the flag changes; effects already playing are left to finish.
    /// </summary>
    public void ToggleSFX()
    {
        SFXMuted = !SFXMuted;
        SaveData.SaveSoundEnabled( !SFXMuted );
    }

    private void Update()
    {
        // The p == null checks below keep Escape from stacking a second popup while one is open.
        if( Input.GetKey(KeyCode.Escape) && Application.loadedLevelName != "MainMenu" )
		{
			if( p == null )
			{
				// Escape while already paused with no popup just resumes the game instead of
				// opening one.
				if( Time.timeScale == 0 )
				{
					No();
				}
				else
				{
					// Pauses first, then builds the confirm popup from the main menu's prefab and
					// attaches it in front of the main camera at local z -1.
					Time.timeScale = 0f;
		
					p = Instantiate( MainMenu.MenuInstance.m_ConfirmPopupPrefab ) as PopUp;
					p.Initialize( "Return to Main Menu?" );
					p.transform.parent = Camera.mainCamera.transform;
					p.transform.localPosition = new Vector3( 0, 0, -1.0f );
		
					// The popup calls back into Yes or No, and both of them unpause and destroy
					// it.
					p.m_YesDelegate = Yes;
					p.m_NoDelegate = No;
				}
			}
		}
        else if( Input.GetKey(KeyCode.Escape) && Application.loadedLevelName == "MainMenu" ) 
		{
			// On the main menu the exit popup opens without pausing, and its Yes quits the
			// application.
			if( p == null )
			{
				p = Instantiate( MainMenu.MenuInstance.m_ConfirmPopupPrefab ) as PopUp;
				p.Initialize( "Exit Game?" );
				p.transform.parent = Camera.mainCamera.transform;
				p.transform.localPosition = new Vector3( 0, 0, -1.0f );
	
				p.m_YesDelegate = MainMenuYes;
				p.m_NoDelegate = No;
			}
		}
		
        // The loop handling below only runs for audible music that PlayMusic has started.
        if (MusicMuted || _currentMusic == null) return;

        // Jumps back to LoopStart once playback reaches LoopEnd, e.g. LoopStart 4 and LoopEnd 60
        // replays seconds 4 to 60; the check runs once a frame, so the jump can land slightly
        // after LoopEnd.
        if (_currentMusic.Loop && MusicSource.time >= _currentMusic.LoopEnd)
        {
            MusicSource.time = _currentMusic.LoopStart;
        }
    }
	
    private void Yes()
    {
        // timeScale is global and outlives a scene load, so it is reset to 1 before the popup is
        // destroyed and the loader scene is loaded.
        Time.timeScale = 1.0f;
		Destroy( p.gameObject );
        Application.LoadLevel( "LoadMainMenuScene" );
    }

    private void MainMenuYes()
    {
		Application.Quit();
    }
	
    /// <summary>
    /// Called by the popup's No button, and also by Escape from a paused state with no popup open,
    /// where there is no popup to destroy.
    /// </summary>
    private void No()
    {
        if( Time.timeScale == 0 )
        {
            Time.timeScale = 1f;
        }
        if( p != null )
        {
            Destroy( p.gameObject );
        }
    }
}
