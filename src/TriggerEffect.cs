using UnityEngine;

public class TriggerEffect : MonoBehaviour
{
    /***
     * Particle Effect to play on trigger
     */
    public ParticleSystem Effect;

    public AudioManager.SoundEffect Sound;


    /***
     * When player enters trigger
     */
    void OnTriggerEnter()
    {
        // Fires for any collider that enters.
        Effect.Play();
        AudioManager.AudioManagerInstance.PlaySFX(Sound);
    }
}
