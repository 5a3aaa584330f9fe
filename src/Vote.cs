using UnityEngine;

class Vote : Pickup
{
    public ParticleSystem[] DoubleVoteParticles;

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
            PickupParticles = DoubleVoteParticles;
            PickupSound = AudioManager.SoundEffect.DoubleVoteGrab;
        }

		// 225 divided by speed squared, capped at 1, e.g. speed 30 gives 0.25, shortening
		// particles at high speed.
		float mulitply = 5f / (PresidentPlayer.Instance.Speed * PresidentPlayer.Instance.Speed) * 45f;
		if(mulitply > 1f)
		{
			mulitply = 1f;
		}

		foreach(ParticleSystem ps in PickupParticles)
		{
			// This scales the shared particle systems, so the change builds up across pickups.
			ps.startLifetime *= mulitply;
		}

        base.OnPickup();
        Tracker.TrackerInstance.VotePickUp();
    }

    void FixedUpdate()
    {
        if(Magnetized)
        {
            // Slerps toward the parent's origin; once within 0.1 units the vote is collected.
            transform.localPosition = Vector3.Slerp(transform.localPosition, Vector3.zero, 10 * Time.deltaTime);
            if(transform.localPosition.sqrMagnitude < 0.01f)
            {
                OnPickup();
            }
        }
    }
}
