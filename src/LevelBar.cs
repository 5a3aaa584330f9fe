using UnityEngine;
using System.Collections;

/// <summary>
/// Shoe upgrade level bar: one segment object per level, lit by activating it.
/// </summary>
internal class LevelBar : MonoBehaviour {
	public GameObject[] m_Bars;

	public void ActivateBar(int segment) {
		m_Bars[segment].SetActiveRecursively(true);
	}

	/// <summary>
	/// Turns every segment off; the bar's own object keeps its state.
	/// </summary>
	public void DeActivateBar() {
		foreach (GameObject bar in m_Bars) {
			bar.SetActiveRecursively(false);
		}
	}
}
