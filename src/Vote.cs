using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A vote pickup. While double votes are active, it swaps in other particles and a different sound.
/// Particle lifetimes are shortened at high player speed. When magnetized, it glides to its
/// parent's origin and is collected on arrival. Each pickup is reported to the tracker.
/// </summary>
class Vote : Pickup
{
    public ParticleSystem[] DoubleVoteParticles;

    // Each shared particle system's lifetime before any pickup scaled it.
    private static Dictionary<ParticleSystem, float> s_BaseLifetimes = new Dictionary<ParticleSystem, float>();

    private bool m_Magnetized;
    public bool Magnetized
    {
        get { return m_Magnetized; }
        set { m_Magnetized = value; }
    }

    void Reset()
    {
        DoubleVoteParticles = null;
    }

    protected override void Start()
    {
        base.Start();
        m_Magnetized = false;
    }

    protected override void OnPickup()
    {
        gameObject.SetActiveRecursively(true);
        if (PlayerModifiers.ModifiersInstance.GetCurrentModifier() == PlayerModifiers.Modifiers.DoubleVotes)
        {
            // These overwrite this instance's fields; the pickup is destroyed right after, so only
            // this pickup is affected.
            PickupParticles = DoubleVoteParticles;
            PickupSound = AudioManager.SoundEffect.DoubleVoteGrab;
        }

		// The multiplier is 225 divided by the speed squared, capped at 1. Example: at speed 20 it
		// is 0.5625, and at speed 15 or below it is 1; zero speed gives infinity, which the cap
		// turns into 1.
		float mulitply = 5f / (PresidentPlayer.Instance.Speed * PresidentPlayer.Instance.Speed) * 45f;
		if(mulitply > 1f)
		{
			mulitply = 1f;
		}

		foreach(ParticleSystem ps in PickupParticles)
		{
			// The shared particle systems are scaled from their own lifetime, so pickups don't
			// build on each other.
			if (!s_BaseLifetimes.ContainsKey(ps)) s_BaseLifetimes[ps] = ps.startLifetime;
			ps.startLifetime = s_BaseLifetimes[ps] * mulitply;
		}

        base.OnPickup();
        // Still runs after base.OnPickup, because Destroy takes effect only at the end of the
        // frame.
        Tracker.TrackerInstance.VotePickUp();
    }

    void FixedUpdate()
    {
        if(Magnetized)
        {
            // Moves a fixed fraction of the remaining offset each step, so the vote slows as it
            // nears its parent's origin.
            transform.localPosition = Vector3.Slerp(transform.localPosition, Vector3.zero, 10 * Time.deltaTime);
            // It is collected within 0.1 units of the target, since the squared check is against
            // 0.01.
            if(transform.localPosition.sqrMagnitude < 0.01f)
            {
                OnPickup();
            }
        }
    }
}
