/*
 * Plays a timed splash sequence. One second after load it plays a sound and slides the two splash
 * groups with iTween. When the first slide finishes, it waits one more second and loads the
 * MainMenu scene.
 */
using System.Collections;
using UnityEngine;

public class DeviceQualityCheck : MonoBehaviour 
{
	public GameObject m_ReactSplashParent = null;
	public GameObject m_PRSplashParent = null;
	
	private Vector3 m_ReactOriginalPos;
	
	private void Reset()
	{
		m_ReactSplashParent = null;
		m_PRSplashParent = null;
	}

	private void Awake()
	{
		useGUILayout = false;
		Input.multiTouchEnabled = false;
		StartCoroutine(Animate());
	}

	private void Start()
	{
		// Start runs before the one-second wait in Animate ends, so this position is recorded
		// before the second move reads it.
		m_ReactOriginalPos = m_ReactSplashParent.transform.position;
	}

	private IEnumerator Animate()
	{
		yield return new WaitForSeconds(1.0f);
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuWoosh1, 0f);
		// Only this move has an oncomplete callback. SplashMoveDone, sent to this object, is what
		// starts the scene change.
		iTween.MoveTo(m_ReactSplashParent, iTween.Hash("position", new Vector3(1500, 0.0f, 0.0f), 
			"time", 0.25f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "oncomplete", "SplashMoveDone", "oncompletetarget", this.gameObject));
		// The target is the recorded position with x negated, so (200, 0, 0) becomes (-200, 0, 0).
		iTween.MoveTo(m_PRSplashParent, iTween.Hash("position", new Vector3(-m_ReactOriginalPos.x, m_ReactOriginalPos.y, m_ReactOriginalPos.z), 
			"time", 0.25f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
		yield return null;
	}

	private void SplashMoveDone()
	{
		StartCoroutine(Transition());
	}
	
	private IEnumerator Transition()
	{
		yield return new WaitForSeconds(1.0f);
		Application.LoadLevel("MainMenu");
	}
}
