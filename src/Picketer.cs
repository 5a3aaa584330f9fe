using UnityEngine;

/// <summary>
/// An obstacle that ignores hits while the player is stopped and cancels its linked jump-over
/// credit when it is hit. It counts a protester hit only when isPicketer is set, and it reports its
/// configurable name as the cause of death.
/// </summary>
public class Picketer : Obstacle
{
    public PicketerJumpOver jumpOverScript;
    public bool isPicketer = false;
    public string flurryObstacleName = "picketer";

	protected override void Start()
    {
        base.Start();
	}

	protected override void HandleCollision ()
    {
		if(!PresidentPlayer.Instance.enabled)
        {
            return;
        }

        if(jumpOverScript != null)
        {
            // Once the player has hit this obstacle, later entry into the jump-over trigger earns
            // no jump mission.
            jumpOverScript.playerDidntHitPicketer = false;
        }

        //only set player missions if not paparazzi
        if (isPicketer)
        {
            MissionTracker.HitProtester();
        }

		base.HandleCollision();
	}

    protected override string GetObstacleName()
    {
        return flurryObstacleName;
    }
}
