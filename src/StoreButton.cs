/*
 * Unity component with empty virtual startup and click handlers for derived classes to override.
 */
using UnityEngine;

class StoreButton : MonoBehaviour
{

	protected virtual void Start()
	{
	}

	public virtual void ButtonClicked()
	{
	}

}
