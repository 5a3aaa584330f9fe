/*
 * Moves a CharacterController by Velocity, treated as units per second, each physics step, so the
 * controller handles contact with other colliders.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class ObstacleMover : MonoBehaviour
{
    public Vector3 Velocity;
    CharacterController _controller;

    void Start()
    {
        _controller = GetComponent<CharacterController>();
    }

    void FixedUpdate()
    {
        _controller.Move(Velocity * Time.fixedDeltaTime);
    }
}
