/*
 * Scrolls a credits transform upward and wraps it around between a bottom and a top limit. Update
 * scrolls it on its own while no touch is active. CreditsControl sends drag deltas to the static
 * UpdateBy, which wraps in both directions. UpdateBy goes through the static instance, so it needs
 * Start to have run first.
 */
using UnityEngine;

public class Credits : MonoBehaviour {

	public static Credits credits;
	public Transform CreditsGroup;
	public float Height;
	/// <summary>
	/// The limits follow the screen height. At a height of 1000, MinY is -1150 and MaxY is 1150.
	/// </summary>
	public float MaxY {
		get {
			return -MinY;
		}
	}
	public float MinY {
		get {
			return -Screen.height * 1.15f;
		}
	}
	public float ScrollSpeed = 20;

	private void OnDestroy() {
		credits = null;
		CreditsGroup = null;
	}

	private void Start() {
		credits = this;
		Init();
	}

	public void Init() {
		Vector3 pos = CreditsGroup.localPosition;
		pos.y = -320;
		CreditsGroup.localPosition = pos;
	}

	public static void UpdateBy(float deltaY) {
		Vector3 pos = credits.CreditsGroup.localPosition;
		pos.y += deltaY;
		// Passing the top wraps to the bottom. Dropping below the bottom wraps to 10 under the
		// top, so the next step doesn't trip the >= top check at once.
		if (pos.y >= credits.Height + credits.MaxY) {
			pos.y = credits.MinY;
		} else if (pos.y < credits.MinY) {
			pos.y = credits.Height + credits.MaxY - 10;
		}
		credits.CreditsGroup.localPosition = pos;
	}

	private void Update() {
		if (!CreditsControl.ActiveTouch()) {

			Vector3 pos = CreditsGroup.localPosition;
			if (pos.y >= Height + MaxY) {
				pos.y = MinY;
			} else {
				pos.y += ScrollSpeed * Time.deltaTime;
			}

			CreditsGroup.localPosition = pos;
		}
	}

	private void OnDrawGizmos() {
		// Draws the scroll area in the editor: 400 wide and Height tall, hanging down from the
		// group's position.
		Gizmos.DrawWireCube(CreditsGroup.position - new Vector3(0, Height / 2, 0), new Vector3(400, Height, 0));
	}
}
