using UnityEngine;

public class TriggerAnimation : MonoBehaviour
{
    /***
     * Animation to trigger
     */
    public Animation animationToTrigger;

    /***
     * When player enters trigger
     */
    void OnTriggerEnter()
    {
        // Plays whatever collider enters, not only the player.
        animationToTrigger.Play();
    }
}
