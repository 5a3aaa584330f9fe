/*
 * Logs a message when its button is pressed and does nothing else.
 */
using UnityEngine;

public class MainMenuGameCenterButton : MonoBehaviour
{
	#region Methods

	private void OnButtonPressed()
	{
		Debug.Log( "Game Center button pressed." );
	}

	#endregion
}
