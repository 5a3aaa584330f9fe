/*
 * While the Prop on this object is active, each physics step pushes the body down and spins it
 * about z.
 */
using UnityEngine;

public class Rolling : MonoBehaviour {
	public float moveForce;
	public float gravity;
	public Prop prop;
	
	// Use this for initialization
	void Start () {
		prop = GetComponent(typeof(Prop)) as Prop;
	
	}
	
	void FixedUpdate () {
		if (prop.activeProp)
		{
			rigidbody.AddForce(gravity*Vector3.down*Time.fixedDeltaTime);
			// Torque shrinks as horizontal speed grows: at x speed 0 it is moveForce*dt/0.1, at
			// 0.9 it is moveForce*dt.
			rigidbody.AddTorque(new Vector3(0, 0, moveForce*Time.fixedDeltaTime/(Mathf.Abs(rigidbody.velocity.x)+0.1f)));
		}
	}
	
	void Update () {
		
	}
}
