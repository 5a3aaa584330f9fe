/*
 * Forwards step-sound calls on this object to the PresidentPlayer on its parent, and does nothing
 * when none was found.
 */
using UnityEngine;

public class PassEventsToPlayer : MonoBehaviour
{
    private PresidentPlayer			_player;

    void Start()
    {
        _player = gameObject.transform.parent.GetComponent<PresidentPlayer>();
    }

	void PlayStepSoundA()
	{
		if (_player == null)
		{
			return;
		}
		
		_player.PlayStepSoundA();
	}
	
	void PlaySetpSoundB()
	{
		if (_player == null)
		{
			return;
		}
		
		_player.PlaySetpSoundB();
	}
}
