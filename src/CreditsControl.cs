/*
 * Turns pointer events from the UIButton on this object into credits scrolling. A press records
 * the start point, and each move or drag sends the vertical change to Credits.UpdateBy. A release
 * or tap lowers a press counter, and Credits.Update reads that counter through ActiveTouch to
 * pause auto-scrolling while a finger is down.
 */
using UnityEngine;

public class CreditsControl : MonoBehaviour {
	
	public static CreditsControl creditsControl;
	public GameObject creditsParent;
	
	private float lastX;
	private float lastY;
	private float totalMovement;
	private int activePresses;
	
	private void OnDestroy() {
		creditsControl = null;
		creditsParent = null;
	}

	private void Awake() {
		creditsControl = this;
		activePresses = 0;
		GetComponent<UIButton>().AddInputDelegate(HandlePointer);
	}
	
	private void HandlePointer (ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			activePresses++;
			lastX = ptr.devicePos.x;
			lastY = ptr.devicePos.y;
			totalMovement = 0;
		} else if (activePresses > 0 && (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG))
		{
			// Moves only count after a press. The total sums the absolute x and y changes since
			// that press.
			totalMovement += Mathf.Abs(lastX - ptr.devicePos.x);
			totalMovement += Mathf.Abs(lastY - ptr.devicePos.y);
			Credits.UpdateBy(ptr.devicePos.y - lastY);
			lastX = ptr.devicePos.x;
			lastY = ptr.devicePos.y;
		} else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
		{
			// Clamped at zero, so a release with no matching press can't make the count negative.
			activePresses = Mathf.Max(0, activePresses -= 1);
		}
		
	}

	public void CloseCredits() {
		creditsParent.SetActiveRecursively(false);
	}

	/// <summary>
	/// Reads the static instance, so Awake must have run.
	/// </summary>
	public static bool ActiveTouch() {
		return creditsControl.activePresses > 0;
	}
}
