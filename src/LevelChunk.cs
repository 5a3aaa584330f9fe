/*
 * Describes one level segment for the generator: its horizontal extent relative to its own x, a
 * Spacing added on both sides, the chunks allowed after it and how often it may repeat.
 * LeftPosition and RightPosition turn these into world edges, which the generator uses to butt
 * chunks together, and the generator sets IsAvailable as its pooling flag.
 */
using UnityEngine;

public class LevelChunk : MonoBehaviour
{
    public float LeftBound;
    public float RightBound;
    public float UpperBound;

    public float Spacing;

    public LevelChunk[] ValidNextChunks;
    public int MaxRepeatCount;

    public int Id;
    public int CreatedIndex;

    public bool IsAvailable;

    public SpawnManager SpawnManager { get; private set; }

    private void Start()
    {
        SpawnManager = GetComponentInChildren<SpawnManager>();
    }

    private void Reset()
    {
        LeftBound = float.MaxValue;
        RightBound = float.MinValue;
        UpperBound = float.MinValue;
        Spacing = 0f;
        // Runs when the component is reset in the editor and scans every child collider; the left
        // and right bounds are relative to this transform's x, but UpperBound is an absolute world
        // y.
        Collider[] colliders = GetComponentsInChildren<Collider>();
        if (colliders.Length == 0)
        {
            LeftBound = 0;
            RightBound = 0;
            UpperBound = 0;
        }
        else
        {
            foreach (Collider colliderBounds in colliders)
            {
                if ((colliderBounds.bounds.min.x - transform.position.x) < LeftBound)
                {
                    LeftBound = colliderBounds.bounds.min.x - transform.position.x;
                }
                if ((colliderBounds.bounds.max.x - transform.position.x) > RightBound)
                {
                    RightBound = colliderBounds.bounds.max.x - transform.position.x;
                }
                if (colliderBounds.bounds.max.y > UpperBound)
                {
                    UpperBound = colliderBounds.bounds.max.y;
                }
            }
        }

        // The defaults let the chunk follow only itself, once, with its hash code as Id.
        ValidNextChunks = new LevelChunk[] { this };
        MaxRepeatCount = 1;
        Id = GetHashCode();
        CreatedIndex = -1;
    }

    public float LeftPosition
    {
        get
        {
            return transform.position.x + LeftBound - Spacing;
        }
    }

    public float RightPosition
    {
        get
        {
            return transform.position.x + RightBound + Spacing;
        }
    }

    public float Length
    {
        get
        {
            // E.g. bounds -5 and 5 with Spacing 1 give 12.
            return RightBound - LeftBound + Spacing * 2;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine( new Vector3(transform.position.x + LeftBound - Spacing, transform.position.y - 10, transform.position.z), 
                         new Vector3(transform.position.x + LeftBound - Spacing, transform.position.y + 10, transform.position.z) );
        Gizmos.DrawLine(new Vector3(transform.position.x + RightBound + Spacing, transform.position.y - 10, transform.position.z),
                         new Vector3(transform.position.x + RightBound + Spacing, transform.position.y + 10, transform.position.z));
    }
}
