/*
 * Base behaviour for obstacles. Player contact either costs the player a shoe or kills them,
 * unless the ghost or boost modifier is active. The camera then stomps and the obstacle plays a
 * death spin. In that spin it is flung with a velocity set by the hit, drifts under the player's
 * gravity and flips until it falls below the player's death height, and then it is destroyed.
 */
using UnityEngine;
using System.Collections;

public class Obstacle : MonoBehaviour
{
    public AudioManager.SoundEffect SpawnSound;
    public AudioManager.SoundEffect DeathSound;

    /// <summary>
    /// Set by HandleCollision before DeathSpin reads it; it stays zero when only
    /// HandleFriendlyCollision starts the spin.
    /// </summary>
    Vector3 _deathVelocity;

    /// <summary>
    /// Static so every obstacle shares one camera lookup.
    /// </summary>
    static RunnerCameraController _runnerCamera;

    protected virtual void Start()
    {
        AudioManager.AudioManagerInstance.PlaySFX(SpawnSound);
    }

	void OnTriggerEnter(Collider c)
	{
		if(c.tag == "Player")
        {
            HandleCollision();
        }
    }

    protected virtual void HandleCollision()
    {
        //shouldnt be hitting an obstacle in ghost or boost
        if (PlayerModifiers.ModifiersInstance.GetCurrentModifier() == PlayerModifiers.Modifiers.Ghost ||
            PlayerModifiers.ModifiersInstance.GetCurrentModifier() == PlayerModifiers.Modifiers.Boost)
        {
            return;
        }

        // If Obama has shoes, the extra shoes will kick in, else kill player!
        if (PresidentPlayer.Instance.HasShoes)
        {
            // With extra shoes, the obstacle is knocked ahead at 10 above the player's speed and
            // upward at 20; otherwise it only pops up at 10.
            if (PresidentPlayer.Instance.NumExtraShoes > 0) _deathVelocity = new Vector3(PresidentPlayer.Instance.Speed + 10f, 20f);
            else _deathVelocity = new Vector3(0f, 10f);
            PresidentPlayer.Instance.OnObstacleHit();
            MissionTracker.SurvivedObstacleHit();
        } 
        else
        {
            PresidentPlayer.Instance.Die(GetObstacleName(), false);
            _deathVelocity = new Vector3(0f, 10f);
        }

        // The camera component is found once, on the first hit.
        if (_runnerCamera == null) _runnerCamera = Camera.main.GetComponent<RunnerCameraController>();
        _runnerCamera.Stomp();
        StartCoroutine(DeathSpin());
    }

    protected virtual void HandleFriendlyCollision()
    {
        StartCoroutine(DeathSpin());
    }

    protected virtual string GetObstacleName()
    {
        return "obstacle";
    }

    IEnumerator DeathSpin()
    {
        AudioManager.AudioManagerInstance.PlaySFX(DeathSound);
        // The collider is turned off first, so the falling obstacle cannot trigger another hit.
        collider.enabled = false;
        while (transform.position.y > PresidentPlayer.Instance.DeathAtY)
        {
            transform.position += _deathVelocity * Time.fixedDeltaTime;
            // Turns by at most 3 degrees each step, so the half turn is complete after 60 steps.
            transform.rotation = Quaternion.RotateTowards(
                transform.rotation, 
                Quaternion.AngleAxis(180, Vector3.back),
                3.0f);
            // Gravity is added once per step, with no scaling by the step length.
            _deathVelocity.y += PresidentPlayer.Instance.Gravity;
            yield return new WaitForFixedUpdate();
        }
        Destroy(gameObject);
    }
}
