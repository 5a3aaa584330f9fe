/*
 * Destroys its own game object when a Player-tagged collider enters its trigger.
 */
using UnityEngine;

public class DestroyOnTouch : MonoBehaviour 
{
	void OnTriggerEnter( Collider c )
	{
		if( c.tag == "Player" )
		{
			Destroy( this.gameObject );
		}
	}
}
