/*
 * Each physics step, moves the object by Velocity, treated as units per second.
 */
using UnityEngine;

public class ConstantMove : MonoBehaviour
{
    public Vector3 Velocity;
	
	void FixedUpdate () 
	{
        transform.position += Velocity * Time.deltaTime;
	}
}
