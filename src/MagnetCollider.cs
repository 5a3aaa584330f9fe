/*
 * Pulls Vote objects into a sphere-shaped trigger while its object is active, marking them
 * Magnetized and parenting them under this transform. TurnOnMagnet activates the object and grabs
 * Votes already inside the sphere, TurnOffMagnet stops the effect and deactivates it, and Start
 * leaves it off.
 */
using UnityEngine;

[RequireComponent (typeof(SphereCollider))]
public class MagnetCollider : MonoBehaviour {

  public ParticleSystem MagnetEffect;
  private float _effectTime;

	// Use this for initialization
	void Start () {
    gameObject.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update () {
		if (_effectTime > 0f)
    {
      _effectTime -= Time.deltaTime;

      if (_effectTime <= 0f && MagnetEffect.isPlaying)
      {
        MagnetEffect.Stop();
      }
      else
      {
        if (!MagnetEffect.isPlaying)
          MagnetEffect.Play();
      }
    }
	}

  private void OnTriggerEnter(Collider c)
  {
    Vote v = c.GetComponent(typeof(Vote)) as Vote;
    if (v != null)
    {
      v.Magnetized = true;
      // Each catch restarts a one-second timer, so the effect keeps playing until a second after
      // the latest catch.
      _effectTime = 1f;
      v.transform.parent = transform;
    }
  }

  public void TurnOnMagnet()
  {
    gameObject.SetActiveRecursively(true);

    // Queries the sphere's radius directly, so Votes already overlapping are caught without
    // waiting for a trigger event.
    Collider[] colliders = Physics.OverlapSphere(collider.transform.position, (collider as SphereCollider).radius);
    foreach (Collider c in colliders)
    {
      Vote v = c.GetComponent(typeof(Vote)) as Vote;
      if (v != null)
      {
        v.Magnetized = true;
        v.transform.parent = transform;
      }
    }
  }

  public void TurnOffMagnet()
  {
    MagnetEffect.Stop();
    gameObject.SetActiveRecursively(false);
  }
}
