/*
 * On each left click, applies an explosion force centred on the clicked world point to every
 * Rigidbody that existed when this component started.
 */
using UnityEngine;

public class ExplotionAtMouseclick : MonoBehaviour {

	private Rigidbody[] rigidbodies;
	public float force;
	public float radius;
	
	// Use this for initialization
	void Start () {
		// The list is taken once here, so bodies created later never feel the click.
		rigidbodies = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			Vector3 mouseClickPos = Input.mousePosition;
			// A z of 1 makes ScreenToWorldPoint return the point one unit in front of the main
			// camera.
			mouseClickPos.z = 1;
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(mouseClickPos);
			
			foreach (Rigidbody body in rigidbodies) {
				body.AddExplosionForce(force, mousePosition, radius);
			}
			
		}
	}
}
