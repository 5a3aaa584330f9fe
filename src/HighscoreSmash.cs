/*
 * Any collider tagged "Player" entering this trigger smashes Sign.
 */
using UnityEngine;

public class HighscoreSmash : MonoBehaviour
{
    public HighscoreSign Sign;

    void OnTriggerEnter(Collider c)
    {
        if (c.tag == "Player")
        {
            Sign.Smash();
        }
    }
}
