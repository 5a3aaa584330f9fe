/*
 * Shows the tutorial screens on the first run and marks them seen; on later runs it hides them and
 * loads the Game scene after freeing unused assets.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadGameScene : MonoBehaviour
{
	public GameObject m_TutorialScreens;
	
	private void Start ()
	{
		if (SaveData.ShownTutorial()) {
			m_TutorialScreens.SetActiveRecursively(false);
			StartCoroutine("LoadCoroutine");
		} else {
			m_TutorialScreens.SetActiveRecursively(true);
			SaveData.SaveTutorialShown();
		}

	}

	
	private IEnumerator LoadCoroutine ()
	{
		Resources.UnloadUnusedAssets ();
		GC.Collect ();
		yield return null;
		Application.LoadLevel ("Game");
	}
}
