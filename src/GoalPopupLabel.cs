/*
 * An empty behaviour: its Start and Update methods contain no code.
 */
using UnityEngine;

public class GoalPopupLabel : MonoBehaviour
{
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
}
