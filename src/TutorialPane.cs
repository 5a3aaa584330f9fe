/*
 * Advances tutorial panes. A press slides the pane to local x -1100 over 0.25 s. When the slide
 * finishes, the final pane either hides the tutorial screens and starts LoadCoroutine in the
 * LoadGameScene level, or hides the help screens and re-enables the main menu. Any other pane
 * blocks UI input for 0.25 s. Each pane is then moved back to x 0 and deactivated.
 */
using System;
using UnityEngine;

/// <summary>
/// manages panes in the tutorials
/// </summary>
public class TutorialPane : MonoBehaviour 
{
	public bool isFinalPane = false;
	
	public void OnPress()
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("x", -1100f, "time", 0.25f, "islocal", true, "easetype", iTween.EaseType.easeInQuad,
			"oncomplete","SlideDone", "oncompletetarget", this.gameObject));
	}
	
	private void SlideDone()
	{
		if(isFinalPane)
		{
			// The scene name decides which controller to return to after the last pane.
			if(Application.loadedLevelName == "LoadGameScene")
			{
				LoadGameScene controller = (LoadGameScene)UnityEngine.Object.FindObjectOfType(typeof(LoadGameScene));
				controller.m_TutorialScreens.SetActiveRecursively(false);
				controller.StartCoroutine("LoadCoroutine");
			}
			else
			{
				MainMenu.MenuInstance.m_HelpScreens.SetActiveRecursively(false);
				MainMenu.MenuInstance.EnableMainMenu(true);
			}
		}
		else
		{
			// Input stays blocked until UnblockInput runs 0.25 s later.
			UIManager.instance.blockInput = true;
			Invoke("UnblockInput",0.25f);
		}
		
		// The position is reset before deactivating, so the pane starts centred if it is shown
		// again.
		transform.localPosition = new Vector3(0,0f,transform.localPosition.z);
		this.gameObject.SetActiveRecursively(false);
	}
	
	public void UnblockInput()
	{
		UIManager.instance.blockInput = false;
	}
}
