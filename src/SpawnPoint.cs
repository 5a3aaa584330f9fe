/*
 * Marks a position where a group can spawn the object in ToSpawn and draws it in the editor as a
 * colored sphere.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public GameObject ToSpawn;

    public Color GizmoColor;

    void OnDrawGizmos()
    {
        Gizmos.color = GizmoColor;
        Gizmos.DrawSphere(transform.position, 0.25f);
    }

    void OnDrawGizmosSelected()
    {
        // Moves each channel three quarters of the way toward white to highlight the selected
        // point. A red of 0 becomes 0.75, and 1 stays 1.
        Gizmos.color = new Color((GizmoColor.r * 0.25f) + 0.75f, (GizmoColor.g * 0.25f) + 0.75f, (GizmoColor.b * 0.25f) + 0.75f);
        Gizmos.DrawSphere(transform.position, 0.25f);
    }

}
