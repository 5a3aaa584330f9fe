/*
 * Loads the MainMenu scene one frame after asking for unused assets to be unloaded.
 */
using System.Collections;
using UnityEngine;

public class LoadMainMenuScene : MonoBehaviour
{
	private void Start ()
	{
		StartCoroutine("LoadCoroutine");
	}

	
	private IEnumerator LoadCoroutine ()
	{
		Resources.UnloadUnusedAssets ();
		yield return null;
		Application.LoadLevel ("MainMenu");
	}
}
