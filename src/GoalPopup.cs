/*
 * Holds a SpriteText reference for a goal popup; its Start does nothing.
 */
using UnityEngine;

public class GoalPopup : MonoBehaviour
{
	public SpriteText label;
	
	void Start()
	{
	}
}
