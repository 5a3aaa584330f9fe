/*
 * Counts one run's votes and the player's distance along x from a start point. Awake publishes the
 * instance, and Start records the player's x. SetStartPosition moves the origin and turns tracking
 * on; until then GetDistance returns 0. OnRestartLevel clears votes and turns tracking off until
 * the next SetStartPosition.
 */
using UnityEngine;

class Tracker : MonoBehaviour 
{
	public bool tracking = false;
	
	static Tracker m_TrackerInstance;
	public static Tracker TrackerInstance { get { return m_TrackerInstance; } }
	
	int m_CurrentRunVotes = 0;
	
	public int Mileage { get; private set; }
	
	float m_StartX = 0;
	public float StartX { get { return m_StartX; } }
	
	void Awake()
	{
		m_TrackerInstance = this;
	}
	
	void Start()
	{
		m_StartX = PresidentPlayer.Instance.transform.position.x;
	}
	
	public void SetStartPosition(float newStartPosition)
	{
		m_StartX = newStartPosition;
		tracking = true;
	}
	
	public int CurrentVotes
	{
		get{ return m_CurrentRunVotes; }
		set{ m_CurrentRunVotes = value; }
	}
	
	public void VotePickUp()
	{
		int votes = 1;

		PlayerModifiers.Modifiers modifier = PlayerModifiers.ModifiersInstance.GetCurrentModifier();
		if (modifier == PlayerModifiers.Modifiers.DoubleVotes)
		{
			// With the DoubleVotes modifier each pickup adds 2 instead of 1.
			votes *= 2;
		}

		CurrentVotes += votes;
		
		MissionTracker.CollectedVotes(votes, modifier);
	}
	
	public int GetDistance()
	{
		if (tracking)
		{
			// The cast truncates toward zero: starting at 10.0 with the player at 25.7 gives 15,
			// and moving behind the start gives a negative value.
			return (int)(PresidentPlayer.Instance.transform.position.x - m_StartX);
		}
		
		return 0;
	}

	void OnRestartLevel()
	{
		CurrentVotes = 0;
		tracking = false;
	}
}
