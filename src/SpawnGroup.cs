/*
 * Spawns objects at a set of child spawn points, one per physics step. It reuses pooled instances
 * from a static pool shared by every group and only instantiates when the pool is empty. Spawn
 * starts the coroutine, and Cleanup stops it, returns typed objects to the pool and destroys
 * untyped ones.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SpawnGroup : MonoBehaviour
{
    public SpawnPoint[] SpawnPoints;
    public int HowManyToSpawn = 0;

    private List<Spawnable> _spawnedObjects;
    /// <summary>
    /// The pool is static, so an object returned by one group can be taken by any other group that
    /// needs the same type.
    /// </summary>
    public static Dictionary<Spawnable.SpawnType, Queue<Spawnable>> ReusableObjects = new Dictionary<Spawnable.SpawnType, Queue<Spawnable>>();

    /// <summary>
    /// Editor callback that fills the points from child objects and, by default, spawns at all of
    /// them.
    /// </summary>
    void Reset()
    {
        SpawnPoints = GetComponentsInChildren<SpawnPoint>();
        HowManyToSpawn = SpawnPoints.Length;
    }

    void Awake()
    {
        // Sorts the points by world x, lowest first, so the spawn-all path goes through them in
        // order along the track. A null entry compares as equal.
        List<SpawnPoint> sortedPoints = new List<SpawnPoint>(SpawnPoints);

        sortedPoints.Sort(delegate(SpawnPoint a, SpawnPoint b)
        {
            if (a == null || b == null)
            return 0;

            if (a.transform.position.x < b.transform.position.x)
                return -1;
            else if (a.transform.position.x > b.transform.position.x)
                return 1;

            return 0;
        });

        SpawnPoints = sortedPoints.ToArray();
    }

    public void Spawn()
    {
        StartCoroutine(SpawnSlowly());
    }

    IEnumerator SpawnSlowly()
    {
        _spawnedObjects = new List<Spawnable>();
        // If fewer objects are wanted than there are points, random points are chosen without
        // repeats. Otherwise every point is used in sorted order.
        if (HowManyToSpawn < SpawnPoints.Length)
        {
            List<SpawnPoint> remainingPoints = new List<SpawnPoint>(SpawnPoints);
            int count = HowManyToSpawn;

            while (remainingPoints.Count > 0 && count > 0)
            {
                // The integer overload excludes the upper bound, so the index is always valid.
                int index = UnityEngine.Random.Range(0, remainingPoints.Count);

                // A null point is skipped but still uses up one of the count.
                if (remainingPoints[index] != null)
                    SetupSpawnable(remainingPoints[index]);

                remainingPoints.RemoveAt(index);

                count--;

                // Waiting for the next physics step spreads the spawning across frames instead of
                // doing it all at once.
                yield return new WaitForFixedUpdate();
            }
        }
        else
        {
            foreach (SpawnPoint point in SpawnPoints)
            {
                // In this path, a false return stops the whole group. That happens when no pooled
                // object is available and the level generator has turned off pickup spawning.
                if (!SetupSpawnable(point))
                    yield break;

                yield return new WaitForFixedUpdate();
            }

        }
    }

    bool SetupSpawnable(SpawnPoint point)
    {
        // The point's prefab is used only to find its type, and through it the pool queue to
        // check.
        Spawnable s = point.ToSpawn.GetComponent<Spawnable>();
        Queue<Spawnable> objQueue = null;

        ReusableObjects.TryGetValue(s.Type, out objQueue);

        Spawnable spawned = null;

        if (objQueue != null && objQueue.Count > 0)
        {
            // Pooled entries whose objects were destroyed read as null and are skipped until a
            // live one turns up or the queue runs out.
            while (spawned == null && objQueue.Count > 0)
                spawned = objQueue.Dequeue();

            if (spawned != null)
                spawned.gameObject.SetActiveRecursively(true);
        }

        if (spawned == null)
        {
            // We don't want to spawn any more pickups, so kill the level gen.
            if (DistanceLevelGenerator.LevelGenInstance && !DistanceLevelGenerator.LevelGenInstance.SpawnPickups)
                return false;

            // Not sure this is the best way to instatiate objects as it works with both prefabs and scene objects
            spawned = Instantiate(s) as Spawnable;
        }

        // Reparenting under the group makes it clear whose _spawnedObjects list tracks the object.
        spawned.transform.position = point.transform.position;
        spawned.transform.parent = transform;

        if (spawned.Type == Spawnable.SpawnType.Vote)
        {
            // Deactivate and activate the game object, so that the collider will become enabled, and
            // the OnTriggerEnter function will get called.
            spawned.gameObject.SetActiveRecursively(false);
            spawned.gameObject.active = true;
        }

        // The list is null after Cleanup. The check means a late call simply does not record the
        // object.
        if (_spawnedObjects != null)
            _spawnedObjects.Add(spawned);

        return true;
    }

    public void Cleanup()
    {
        // Coroutines are stopped first so no new spawns are added while the list is being returned
        // to the pool.
        StopAllCoroutines();

        if (_spawnedObjects == null)
            return;

        foreach (Spawnable spawn in _spawnedObjects)
        {
            if (spawn == null)
                continue;

            // Only typed objects go back to the pool. Objects of type None are destroyed.
            if (spawn.Type != Spawnable.SpawnType.None)
            {
                Queue<Spawnable> objQueue;

                if (!ReusableObjects.TryGetValue(spawn.Type, out objQueue))
                {
                    objQueue = new Queue<Spawnable>();
                    ReusableObjects.Add(spawn.Type, objQueue);
                }

                objQueue.Enqueue(spawn);

                spawn.gameObject.SetActiveRecursively(false);
                // Pooled objects are deactivated and moved far off to the side until they are
                // reused.
                spawn.transform.position = new Vector3(-1000f, 0f, 0f);
            }
            else
                Destroy(spawn.gameObject);


        }

        _spawnedObjects = null;
    }
}
