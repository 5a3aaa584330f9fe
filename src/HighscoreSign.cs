/*
 * Marks the local best distance along the track and shatters when the player reaches it.
 * SetPosition places it after a delay. Smash swaps the marker material, bursts particles at the
 * player, shakes the camera and shows the popup. OnRestartLevel resets it.
 */
using UnityEngine;
using System.Collections;

public class HighscoreSign : MonoBehaviour
{
    public SpriteText		Text;
    public MeshRenderer		Marker;
    public Material		SmashMaterial;
    public ParticleSystem[]	SmashParticles;
    public Vector3		ParticlesOffset;

    public float		BulletTimeSpeed;

    private Material		_initialMaterial;

    void Start()
    {
        _initialMaterial = Marker.sharedMaterial;
        StartCoroutine(SetPosition());
    }

    IEnumerator SetPosition()
    {
        // wait for tracker to set start position
        yield return new WaitForSeconds(3.0f);

        // Position example: a best of 300 and a tracker StartX of 12.7, truncated to 12, give x
        // 312. A best of 0 leaves the sign where it is, so after a restart it stays at x -1000.
        int bestDistance = SaveData.GetLocalBestDistance();

        Text.Text = bestDistance.ToString();
        if (bestDistance > 0)
        {
            transform.position = new Vector3(bestDistance + (int)Tracker.TrackerInstance.StartX,
                                             transform.position.y,
                                             transform.position.z);
        }
    }

    public void Smash()
    {
        Marker.sharedMaterial = SmashMaterial;


        // The particle position takes the player's x and y and the first particle system's z, then
        // adds ParticlesOffset.
        Vector3 newPosition = PresidentPlayer.Instance.transform.position;

        newPosition.z = SmashParticles[0].transform.position.z;

        newPosition += ParticlesOffset;

        // The first particle system is parented under the player's shoe-drop particles so it
        // travels with the player. UnparentAfterTime returns it to this sign two seconds later.
        SmashParticles[0].transform.parent = PresidentPlayer.Instance.ShoeDropParticles.transform;

        foreach (ParticleSystem ps in SmashParticles)
        {
            ps.transform.position = newPosition;
            ps.Play();
        }

        Camera.main.GetComponent<RunnerCameraController>().Stomp();

        StartCoroutine(UnparentAfterTime());

        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.BreakRecord, 0.0f);

        HighscorePopup.Instance.ShowSequence();
    }

    IEnumerator BulletTime()
    {
        // WaitForSeconds and Time.deltaTime both run on scaled time. At 0.15, the half-second hold
        // lasts about 3.3 real seconds, and then the scale climbs by BulletTimeSpeed per scaled
        // second until it is snapped to exactly 1.
        Time.timeScale = 0.15f;

        yield return new WaitForSeconds(0.5f);

        while (Time.timeScale < 1.0f)
        {
            yield return new WaitForEndOfFrame();
            Time.timeScale += BulletTimeSpeed * Time.deltaTime;
        }

        Time.timeScale = 1.0f;
    }

    IEnumerator UnparentAfterTime()
    {
        yield return new WaitForSeconds(2.0f);

        SmashParticles[0].transform.parent = transform;
    }

    void OnRestartLevel()
    {
        transform.position = new Vector3(-1000.0f, transform.position.y, transform.position.z);
        // Undoes Smash's material swap; the position is read again from save data by SetPosition.
        Marker.sharedMaterial = _initialMaterial;

        StartCoroutine(SetPosition());
    }
}
