/*
 * Runs the opening of each level. A limo drives in while the camera pans, then one of two starts
 * follows. In a normal start the player jumps out and is given control; in a head start the eagle
 * grabs the player and CarryPlayer flies them ahead. StartSequence picks the path from the
 * tutorial flag and whether any starting consumables exist; the consumable path shows a popup,
 * applies the chosen head start and drops one starting shoe. OnRestartLevel puts the limo, player
 * and camera back and runs StartSequence again.
 */
using UnityEngine;
using System.Collections;

public class IntroSequence : MonoBehaviour
{
    public Vector3		TargetLimoPosition;
    public float		MoveSpeed;

    public Vector3		CameraTargetPosition;

    public PresidentPlayer	Player;
    public RunnerCameraController CameraController;
    public Headstart		Eagle;

    public Shoe[]		StartShoes;
    public Transform		ShoeTarget;

    public ParticleSystem	ConfettiParticles;

    public GameObject[]		ToDestroyOnStart;

    private float _initialX;
    private Vector3 _initialPlayerPosition;

    private int _maxChunksAtATime;

    void Start()
    {
        // The limo x and player position are saved here so OnRestartLevel can restore them.
        _initialX = transform.position.x;
        _initialPlayerPosition = Player.transform.position;

        AudioManager.AudioManagerInstance.PlayMusic(AudioManager.Music.Game);

        Invoke("StartSequence", 1.0f);
    }

    void StartSequence()
    {
        // delete these if they are not the prefabs (in the editor)
        foreach (GameObject g in ToDestroyOnStart)
        {
            Destroy(g);
        }
        // Emptied so that a later StartSequence after a restart destroys nothing again.
        ToDestroyOnStart = new GameObject[0];

        if (!SaveData.ShownTutorial())
        {
            StartCoroutine(ShowTutorial());
        }
        else
        {
            if (SaveData.HasAnyStartingConsumables())
            {
                StartCoroutine(ShowConsumableScreen());
            }
            else
            {
                StartCoroutine(NormalSequence());
            }
        }
    }

    /// <summary>
    /// Only yields once and ends, so on this path no intro sequence is started.
    /// </summary>
    IEnumerator ShowTutorial()
    {
        yield return null;
    }

    IEnumerator ShowConsumableScreen()
    {
        // Polls each fixed step until the popup has registered its instance.
        while (ConsumablesPopup.Instance == null)
        {
            yield return new WaitForFixedUpdate();
        }

        ConsumablesPopup.Instance.ShowAtStart();

        // Then loops until Time.timeScale is nonzero.
        while (Time.timeScale == 0.0f)
        {
            yield return new WaitForFixedUpdate();
        }

        // start headstart
        if (ConsumablesPopup.Instance.m_ConsumablesSelected[(int)Consumable.HeadStart])
        {
            // HeadStart is checked first, so if both head starts are selected only the 750 one is
            // used and SuperHeadStart is not consumed.
            Player.OnConsumableUsed(Consumable.HeadStart);

            // Distance is how far past the player's x the eagle aims: 750 here, 1500 for the super
            // head start.
            Eagle.Distance = 750;
            PrepareHeadstart();

            // The chosen sequence runs as its own coroutine; the shoe drop below goes ahead
            // without waiting for it.
            StartCoroutine(BoostSequence());
        }
        else if (ConsumablesPopup.Instance.m_ConsumablesSelected[(int)Consumable.SuperHeadStart])
        {
            Player.OnConsumableUsed(Consumable.SuperHeadStart);

            Eagle.Distance = 1500;
            PrepareHeadstart();

            StartCoroutine(BoostSequence());
        }
        else
        {
            StartCoroutine(NormalSequence());
        }

        // drop shoe
        Shoe startShoe = null;
        // Selection slots 0 to 3 are the four starting shoes, matched by index to StartShoes, and
        // only the lowest selected slot is used. For example, slots 1 and 3 both selected gives
        // the magnet shoe alone.
        for (int i = 0; i < 4; ++i)
        {
            if (ConsumablesPopup.Instance.m_ConsumablesSelected[i])
            {
                if (i == 0) { Player.OnConsumableUsed(Consumable.StartDoubleVote); }
                if (i == 1) { Player.OnConsumableUsed(Consumable.StartMagnet); }
                if (i == 2) { Player.OnConsumableUsed(Consumable.StartTripleShield); }
                if (i == 3) { Player.OnConsumableUsed(Consumable.StartDoubleJump); }

                startShoe = StartShoes[i];
                break;
            }
        }

        if (startShoe != null)
        {
            Player.SetupAnimator();
            Player.Animator.gameObject.SetActiveRecursively(true);

            // The copy is deactivated recursively and then only its root is reactivated, leaving
            // its children off. It is flagged for intro pickup, and its upgrade level is set to 4
            // only after two end-of-frame waits.
            Shoe instantiatedShoe = GameObject.Instantiate(startShoe, ShoeTarget.position, Quaternion.identity) as Shoe;
            instantiatedShoe.gameObject.SetActiveRecursively(false);
            instantiatedShoe.gameObject.active = true;
            instantiatedShoe.PickupInIntro = true;

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            instantiatedShoe.CurUpgradeLevel = 4;
        }
    }

    IEnumerator NormalSequence()
    {
        // Waits for the whole pan and drive-in, while its speed-start check keeps running
        // alongside.
        yield return StartCoroutine(PanAndDriveIn());

        yield return new WaitForSeconds(0.25f);

        // z is zeroed and the rotation reset before the player is enabled.
        Player.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, 0.0f);
        Player.ResetRotation();

        Player.enabled = true;

        Player.SetupAnimator();
        Player.Animator.gameObject.SetActiveRecursively(true);

        Tracker.TrackerInstance.SetStartPosition(Player.transform.position.x);

        // Simulates a jump: the press is held for 0.4 s and released, and the input override ends
        // one fixed step later.
        Player.OverrideInput = true;
        Player.PlaybackJumpPressed = true;
        yield return new WaitForSeconds(0.4f);
        Player.PlaybackJumpPressed = false;
        yield return new WaitForFixedUpdate();
        Player.OverrideInput = false;

        PauseButton.pauseButton.gameObject.active = true;

        // An equipped hat, meaning an index above -1, counts as a bought accessory for missions.
        if (SaveData.GetEquipItem(SaveData.EquipType.Hat) > -1)
        {
            MissionTracker.BoughtAccessory();
        }

        yield return new WaitForSeconds(0.3f);

        animation.Play("bounce");

        // The camera controller is re-enabled at the camera's present position once the scripted
        // intro camera moves are over.
        CameraController.enabled = true;
        CameraController.SetCurrentPosition(CameraController.transform.position);
    }

    IEnumerator BoostSequence()
    {
        yield return StartCoroutine(PanAndDriveIn());

        // eagleGrab is blended in at full weight immediately, with a fade length of 0.
        animation.Blend("eagleGrab", 1.0f, 0.0f);

        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.EagleScreech, 0.0f);

        yield return new WaitForSeconds(0.5f);

        Player.SetupAnimator();
        Player.Animator.gameObject.SetActiveRecursively(true);
        Player.Animator.CurrentAnimState = PresidentAnimator.CharAnimState.hangFromEagle;

        // The eagle is put at z -1, and the player is placed at the eagle's x and y with z 0 and
        // parented to it, so it moves with the eagle during CarryPlayer. The rotation uses down as
        // up, turning the player upside down about z.
        Vector3 eaglePosition = Eagle.transform.position;
        eaglePosition.z = -1.0f;
        Eagle.transform.position = eaglePosition;

        Eagle.animation.Play();

        Player.transform.parent = Eagle.transform;
        Player.transform.position = new Vector3(eaglePosition.x, eaglePosition.y, 0.0f);
        Player.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.down);

        Tracker.TrackerInstance.SetStartPosition(Player.transform.position.x);

        // fly
        yield return StartCoroutine(Eagle.CarryPlayer());

        Player.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, 0.0f);

        PauseButton.pauseButton.gameObject.active = true;

        Player.enabled = true;

        if (SaveData.GetEquipItem(SaveData.EquipType.Hat) > -1)
        {
            MissionTracker.BoughtAccessory();
        }

        // Pickup spawning, turned off by PrepareHeadstart before the flight, is restored only
        // after the flight and landing are done.
        DistanceLevelGenerator.LevelGenInstance.SpawnPickups = true;
    }

    IEnumerator PanAndDriveIn()
    {
        ConfettiParticles.Play();

        // pan to position & start drive in
        CameraController.transform.position = new Vector3(25.0f,
            CameraController.transform.position.y,
            CameraController.transform.position.z);

        // The camera jumps to x 25 and then closes 4 × step of the x gap each fixed step until
        // within 0.25 of the target; a gap of 10 at 0.02 s moves 0.8. The loop ends at once if the
        // target x plus 0.25 is 25 or more.
        while (CameraController.transform.position.x > (CameraTargetPosition.x + 0.25f))
        {
            Vector3 toTarget = CameraTargetPosition - CameraController.transform.position;
            Vector3 position = CameraController.transform.position;
            position.x += toTarget.x * 4.0f * Time.fixedDeltaTime;
            CameraController.transform.position = position;

            yield return new WaitForFixedUpdate();
        }

        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.LimoScreech, 0.0f);

        // The limo advances at MoveSpeed per second until it reaches the target x, then is snapped
        // to TargetLimoPosition's x and y, removing the last step's overshoot.
        while (transform.position.x < TargetLimoPosition.x)
        {

            transform.position += new Vector3(MoveSpeed * Time.fixedDeltaTime, 0);
            yield return new WaitForFixedUpdate();
        }

        transform.position = new Vector3(TargetLimoPosition.x, TargetLimoPosition.y, transform.position.z);
        animation.Play("stop");

        ConfettiParticles.Stop();

        // Not yielded on, so PanAndDriveIn returns while the check runs.
        StartCoroutine(CheckForSpeedStart());
    }

    IEnumerator CheckForSpeedStart()
    {
        // A space press or left click while "stop" is playing and under 0.1667 s in multiplies the
        // player's speed by 1.5 once and ends the check. The check also ends when that window
        // passes.
        AnimationState stopState = animation["stop"];

        while (stopState.enabled && stopState.time < 0.1667f) // one frame
        {
            if (Input.GetKeyDown(KeyCode.Space) ||
                Input.GetMouseButtonDown(0))
            {
                PresidentPlayer.Instance.Speed *= 1.5f;

                AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.RocketImpact, 0.0f);

                yield break;
            }

            yield return null;
        }
    }

    void PrepareHeadstart()
    {
        // Stops pickup spawning during the flight; BoostSequence turns it back on.
        DistanceLevelGenerator.LevelGenInstance.SpawnPickups = false;
    }

    void OnRestartLevel()
    {
        // The camera goes back to (20, 0, -100), the limo to its saved x, and the player to its
        // saved position under the limo again. The animator model is hidden, the car reset clip
        // plays, and a new StartSequence follows after half a second.
        CameraController.transform.position = new Vector3(20.0f, 0.0f, -100.0f);
        transform.position = new Vector3(_initialX, transform.position.y, transform.position.z);
        Player.transform.position = _initialPlayerPosition;
        Player.transform.parent = this.transform;
        Player.Animator.gameObject.SetActiveRecursively(false);
        animation.Play("carReset");

        Invoke("StartSequence", 0.5f);
    }
}
