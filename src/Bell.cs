using UnityEngine;

public class Bell : MonoBehaviour
{
    public float distanceInFrontHit;
    float _timeToFall;

	public ParticleSystem DustPartiles;
    ObstacleMover _mover;
	// Use this for initialization
	void Awake ()
	{
	    _mover = GetComponent<ObstacleMover>();
        // Turn off mover by defailt, and wait for player to hit trigger area
        _mover.enabled = false;

        // Disable if player is not running
	    if(!PresidentPlayer.Instance.enabled)
        {
            gameObject.SetActiveRecursively(false);
        }
	}
	
	void FixedUpdate () 
    {
        // Zero means the fall time has not been measured yet; it stays zero until the downward
        // raycast hits something.
        if(_timeToFall == 0)
        {
            RaycastHit hit;
            if(Physics.Raycast(transform.position, Vector3.down, out hit))
            {
                float heightOfBell = transform.position.y - hit.point.y;
                // Fall time is height over downward speed, e.g. 10 units above ground at velocity
                // y of -5 gives 2 seconds. Velocity.y must be negative.
                _timeToFall = heightOfBell / -_mover.Velocity.y;
            }
        }

	    // Calculate distance and time to player
        float distanceToPlayer = transform.position.x - PresidentPlayer.Instance.transform.position.x - distanceInFrontHit;
        float timeToPlayer = distanceToPlayer / PresidentPlayer.Instance.Speed;
        // Release the bell once the player will reach the impact point no later than the bell
        // lands.
        if(timeToPlayer <= _timeToFall)
        {
            _mover.enabled = true;
            enabled = false;

            // Crash effects fire when the bell should reach the ground, after this script is
            // already disabled.
            Invoke("Shake", _timeToFall);
        }
	}

    void Shake()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.BellCrash);
        Camera.main.GetComponent<RunnerCameraController>().Stomp();
		DustPartiles.Play();
    }
}
