/*
 * A missile obstacle that flies left at a speed that grows with Acceleration until it passes the
 * screen edge. Hitting the player spawns an explosion, records a bomb hit and removes the missile.
 * Reaching the end first counts as a dodge, and then the parent object is destroyed.
 */
using UnityEngine;

class Missile : Obstacle
{
    public float m_Speed = 20.0f;
    public float Acceleration = 0.0f;
    public ParticleSystem ExplodeParticles;

    Vector3 m_EndPos;

    bool hitPlayer;

    protected override void Start()
    {
        base.Start();
        hitPlayer = false;
        // The end point sits 25 pixels past the screen's left edge at the missile's own height, so
        // the flight stays horizontal and ends off screen.
        m_EndPos = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(-25.0f, 0, 0)).x, transform.position.y,
                               transform.position.z);
    }
    
    protected override void HandleCollision()
    {
        hitPlayer = true;
        ParticleSystem explode = Instantiate(ExplodeParticles, transform.position, Quaternion.identity) as ParticleSystem;
        // The explosion copy removes itself one second after its particle duration.
        Destroy(explode.gameObject, explode.duration + 1);
        base.HandleCollision();
        Destroy(gameObject);
        MissionTracker.HitBomb();
    }

    protected override void HandleFriendlyCollision()
    {
        ParticleSystem explode = Instantiate(ExplodeParticles, transform.position, Quaternion.identity) as ParticleSystem;
        Destroy(explode.gameObject, explode.duration + 1);
        base.HandleFriendlyCollision();
        Destroy(gameObject);
    }

    protected override string GetObstacleName()
    {
        return "missle";
    }

    void FixedUpdate()
    {
        // MoveTowards never overshoots, so the exact equality check below is reached. Example:
        // speed 20 at a 0.02 s step moves 0.4 units, and Acceleration then adds to the speed for
        // the next step.
        transform.position = Vector3.MoveTowards(transform.position, m_EndPos, m_Speed * Time.fixedDeltaTime);
        m_Speed += Acceleration * Time.fixedDeltaTime;

        if (transform.position == m_EndPos) FlyDone();
    }

    void FlyDone()
    {
        //we made it to the end of the screen
        if (!hitPlayer) MissionTracker.EagleDodged();
        // Destroys the parent rather than the missile, which removes the whole object the missile
        // belongs to.
        Destroy(transform.parent.gameObject);
    }
}
