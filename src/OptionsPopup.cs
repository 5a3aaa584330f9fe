/*
 * An empty component whose editor Reset handler contains no code.
 */
using UnityEngine;

internal class OptionsPopup : MonoBehaviour
{
	private void Reset()
	{
	}
}
