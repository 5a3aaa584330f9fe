/*
 * Logs a message when its button is pressed and does nothing else.
 */
using UnityEngine;

public class MainMenuOpenFeintButton : MonoBehaviour
{
	#region Methods

	private void OnButtonPressed()
	{
		Debug.Log( "OpenFeint button pressed." );
	}

	#endregion
}
