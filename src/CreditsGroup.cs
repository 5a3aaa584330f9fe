/*
 * Fades the three texts in from transparent over one second, resets the scroll position, then
 * shows the group.
 */
using UnityEngine;

public class CreditsGroup : MonoBehaviour {

	public SpriteText headers;
	public SpriteText names;
	public SpriteText website;
	public Credits credits;

	public void Activate() {
		iTween.FadeFrom(headers.gameObject, 0, 1);
		iTween.FadeFrom(names.gameObject, 0, 1);
		iTween.FadeFrom(website.gameObject, 0, 1);
		credits.Init();
		gameObject.SetActiveRecursively(true);
	}
}
