using UnityEngine;

/// <summary>
/// Rotates this object so that its right vector is always pointing towards a particular transform.
/// </summary>
public class RotateToward : MonoBehaviour 
{
    // The target transform to point towards.
    public Transform target;

    void FixedUpdate () 
    {
        // Direction to target
        Vector3 direction = target.position - transform.position;

        // Get angle between vector.left and direction
        float angle = Vector3.Angle(Vector3.left, direction);
        // Vector3.Angle only returns 0 to 180, so angles above the object are mirrored to cover
        // the whole turn.
        if(direction.y > 0)
        {
            angle = 360 - angle;
        }

        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }
}
