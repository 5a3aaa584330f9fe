/*
 * A scene singleton that stores itself in GlobalInstance on Awake and loads the "GUI" scene
 * additively. It also holds the shoe type enum and a lookup from character index to name string.
 */
using UnityEngine;

class _Global : MonoBehaviour
{
	static _Global m_GlobalInstance;
	public static _Global GlobalInstance { get { return m_GlobalInstance; } private set {m_GlobalInstance = value;} }
	
	///----SHOE-----------///
	public enum ShoeTypes
	{
		DoubleVote,
		Magnet,
		TripleShield,
		DoubleJump,
		Artistic,
		None
	}
	
	///--------------_GLOBAL FUNCTIONS---------------///
	
	//delegate to be invoked on Global
	public delegate void GameCallback();
	
	
	void Awake()
	{
		m_GlobalInstance = this;
		
		// Additive loading keeps the current scene's objects and adds those of "GUI", and it
		// happens on every Awake of an instance.
		Application.LoadLevelAdditive("GUI");
	}
	
	/// <summary>
	/// Indices 0 through 7 map to fixed name strings; any other index, including negatives, returns
	/// "error".
	/// </summary>
	public static string GetCharacterName(int index)
	{
		switch(index)
		{
			case 0:
			return "obama";
			case 1:
			return "gingrich";
			case 2:
			return "paul";
			case 3:
			return "romney";
			case 4:
			return "santorum";
			case 5:
			return "zombieWash";
			case 6:
			return "frankenLincoln";
			case 7:
			return "hClinton";
		}
		
		return "error";
	}
}
