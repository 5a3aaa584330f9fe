/*
 * Plays the particle system each time this object has moved another Interval along x from the
 * tracker's StartX, or from 0 without a tracker, e.g. Interval 100 fires at 100, 200, 300. Outside
 * MainMenu it also schedules one fireworks sound plus twelve launch and twelve burst sounds at
 * random delays.
 */
using UnityEngine;

public class FireworksTrigger : MonoBehaviour 
{
	public float Interval;
	public ParticleSystem Particles;
	
	private float _nextTriggerPositionX;
	
	// Use this for initialization
	void Start () 
	{
		_nextTriggerPositionX = Interval;
	}
	
	void FixedUpdate () 
	{
		float startX = 0;
		if (Tracker.TrackerInstance != null) startX = Tracker.TrackerInstance.StartX;
		if( (transform.position.x - startX)  >= _nextTriggerPositionX )
		{
			Particles.Play();
			_nextTriggerPositionX += Interval;
			if (Application.loadedLevelName != "MainMenu")
			{
				AudioManager.AudioManagerInstance.PlaySFX( AudioManager.SoundEffect.Fireworks );
				for( int i=0; i<12; i++ )
				{
					AudioManager.AudioManagerInstance.PlaySFX( AudioManager.SoundEffect.FireworksLaunch, Random.Range(0f,2f) );
					AudioManager.AudioManagerInstance.PlaySFX( AudioManager.SoundEffect.FireworksBurst, Random.Range(1.5f,5f) );
				}
			}
		}
	}
	
	private void OnRestartLevel()
	{
		Start ();
	}
}
