using UnityEngine;

/// <summary>
/// A trigger that credits jump-over missions when the player passes it, unless Picketer has cleared
/// the flag after a hit. Each set type flag reports its own mission, so several can count at once.
/// </summary>
public class PicketerJumpOver : MonoBehaviour
{
	public bool playerDidntHitPicketer;
	public bool isPicketer = false;
	public bool isRock = false;
	public bool isPaparazzi = false;
	public bool isBell = false;

	// Use this for initialization
	void Start()
	{
		playerDidntHitPicketer = true;
	}

	void OnTriggerEnter (Collider c)
	{
		// This fires on every entry while the flag is true, not only on the first one.
		if(c.tag == "Player" && playerDidntHitPicketer)
		{
			if(isRock)
			{
				MissionTracker.JumpOverRock();
			}

			if(isPicketer)
			{
				MissionTracker.JumpOverProtester();
			}

			if(isPaparazzi)
			{
				MissionTracker.JumpOverPaparazzi();
			}
			
			if(isBell)
			{
				MissionTracker.JumpOverBell();
			}
		}
	}
}
