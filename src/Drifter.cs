using UnityEngine;


public class Drifter : MonoBehaviour 
{
    /// <summary>
    /// Full width of a range centred on zero: 10 gives each velocity axis a value in [-5, 5].
    /// </summary>
    public float initVelocityRange = 10;
    public float initAngularVelocityRange = 5;
    
	// Use this for initialization
	void Start () 
    {
        //initialize the drifter with a random velocity (2D, z=0), angularVelocity (around z-axis)
          rigidbody.velocity = new Vector3(Random.Range(-initVelocityRange*0.5f,initVelocityRange*0.5f),
                                            Random.Range(-initVelocityRange*0.5f,initVelocityRange*0.5f),0 );      

          rigidbody.angularVelocity = new Vector3(0,0,Random.Range(-initAngularVelocityRange*0.5f,initAngularVelocityRange*0.5f));           
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
