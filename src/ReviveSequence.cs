/*
 * Revives the player by hanging them from the eagle. It disables the camera controller, resets the
 * player through OnReviveMe, and parents the player to the eagle. It then waits for
 * Eagle.CarryPlayer to finish before enabling the player again and bringing back part of its
 * speed.
 */
using UnityEngine;
using System.Collections;

public class ReviveSequence : MonoBehaviour {

	public Headstart Eagle;

	public void Play() {
		StartCoroutine(DoSequence());
	}

	private IEnumerator DoSequence() {
		RunnerCameraController cameraController = Camera.main.GetComponent<RunnerCameraController>();
		PresidentPlayer player = PresidentPlayer.Instance;

		cameraController.enabled = false;
		// Read before OnReviveMe, which resets MaxSpeedReached to the starting speed. A top speed
		// of 20 gives 15.
		float speed = player.MaxSpeedReached * 0.75f;

		player.OnReviveMe();
		player.Animator.gameObject.SetActiveRecursively(true);
		player.Animator.CurrentAnimState = PresidentAnimator.CharAnimState.hangFromEagle;
		// Starts the eagle 20 units left of the camera, at its target height and z -1.
		Eagle.transform.position = new Vector3(cameraController.transform.position.x - 20, Eagle.TargetHeight, -1);
		Eagle.animation.Play();
		player.transform.parent = Eagle.transform;
		player.transform.position = new Vector3(Eagle.transform.position.x, Eagle.transform.position.y, 0);
		// Hangs the player upside down while carried.
		player.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.down);

		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.EagleScreech, 0.0f);

		yield return StartCoroutine(Eagle.CarryPlayer());

		player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, 0);
		// Re-enables FixedUpdate, whose ResetRotation call moves the player back under
		// NormalParent.
		player.enabled = true;

		// Only raises speed, never lowers it below the starting speed.
		if (speed > player.Speed) {
			player.Speed = speed;
		}
		// Shows the pause button hidden by InitialDeath.
		PauseButton.pauseButton.gameObject.active = true;
	}

}
