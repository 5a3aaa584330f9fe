/*
 * Warns of an incoming eagle, then launches it. An exclamation marker stays 40 pixels inside the
 * screen's right edge and follows the player's height with a lag, while beeps repeat faster as the
 * random delay runs out. In the last second the marker's height is frozen and the spawner's
 * animation plays. When the delay reaches zero, the eagle is activated beside the marker and the
 * marker is hidden. Awake starts the countdown and the beeping, and FixedUpdate drives the
 * countdown. The spawner destroys itself once the player stops running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class MissileSpawner : MonoBehaviour
{
    public GameObject m_Eagle;
    public MeshRenderer m_ExclamationPoint;

    public int FollowFrameDifference;
    public float MinSoundRepeatTime;

    private float m_CurrentDelay;
    private float m_Delay;

    /// <summary>
    /// Player heights from past physics steps; the marker reads the oldest one, which makes it
    /// trail the player by FollowFrameDifference steps.
    /// </summary>
    private Queue<float> _positionsY;

    void Reset()
    {
        m_Eagle = null;
        m_ExclamationPoint = null;
        FollowFrameDifference = 0;
        MinSoundRepeatTime = 0.0f;
    }

    void Awake()
    {
        // Warning time in seconds. A delay under 1 skips the following phase entirely.
        m_Delay = UnityEngine.Random.Range(0.75f, 3.0f);
        m_Eagle.SetActiveRecursively(false);
        m_CurrentDelay = m_Delay;
        _positionsY = new Queue<float>();
        transform.position = new Vector3(
            Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 40f, Screen.height, 0f)).x,
            0f, 0f);
        m_ExclamationPoint.transform.position = new Vector3(transform.position.x,
                                                            PresidentPlayer.Instance.transform.position.y,
                                                            m_ExclamationPoint.transform.position.z);
        StartCoroutine(Beep());
    }

    void FixedUpdate()
    {
        if (!PresidentPlayer.Instance.enabled)
        {
            Destroy(gameObject);
            return;
        }
        // Re-pinned each step because the camera moves; only x follows the screen, and y and z
        // stay zero.
        transform.position = new Vector3(
            Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 40f, Screen.height, 0.0f)).x,
            0.0f, 0.0f);

        if (m_CurrentDelay > 0)
        {
            //follow player after a few frames
            _positionsY.Enqueue(PresidentPlayer.Instance.transform.position.y);
            // The marker starts following once more than FollowFrameDifference heights are queued.
            if (_positionsY.Count > FollowFrameDifference)
            {
                if (m_CurrentDelay > 1.0f)
                {
                    float exY = m_ExclamationPoint.transform.position.y;
                    // Eases a quarter of the way toward the delayed height each step. Example:
                    // marker at 0 and queued height 4 gives 1, then 1.75, then 2.3125.
                    exY += (_positionsY.Dequeue() - exY) * 0.25f;
                    m_ExclamationPoint.transform.position = new Vector3(transform.position.x,
                                                                        exY,
                                                                        m_ExclamationPoint.transform.position.z);
                }
                else
                {
                    //follow within time (don't need to follow anymore)
                    m_ExclamationPoint.transform.position = new Vector3(transform.position.x,
                                                                        m_ExclamationPoint.transform.position.y,
                                                                        m_ExclamationPoint.transform.position.z);
                }
            }
            m_CurrentDelay -= Time.fixedDeltaTime;

            //start eagle
            if (m_CurrentDelay <= 0)
            {
                // The eagle starts 2 units right of the marker at the marker's height. After this
                // step the countdown branch no longer runs.
                m_Eagle.SetActiveRecursively(true);
                m_Eagle.transform.position = new Vector3(
                    m_ExclamationPoint.transform.position.x + 2,
                    m_ExclamationPoint.transform.position.y,
                    m_Eagle.transform.position.z);
                m_ExclamationPoint.enabled = false;
            }
            else if(m_CurrentDelay < 1 && !animation.isPlaying)
            {
                animation.Play();
            }
        }
    }

    IEnumerator Beep()
    {
        // The countdown is decreased in FixedUpdate, so the gaps shrink. Example with a delay of
        // 3: waits of 0.75, about 0.56 and about 0.42 s; at about 1.27 s left, both sounds play
        // and the loop ends.
        while (m_CurrentDelay > 0)
        {
            AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.RocketWarning);
            if(m_CurrentDelay > 1.5f)
            {
                yield return new WaitForSeconds(m_CurrentDelay * 0.25f);
            }
            else
            {
                AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.RocketWarnUrgent, 0.4f);
                yield break;
            }
        }
    }
}
