/*
 * Decides which spawn groups to fill using a tree of conditions. Each condition rolls a percentage
 * chance and then spawns either its primary or its alternate group, recursing into the matching
 * branch. The groups that spawned are recorded so Cleanup can return their objects later.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnManager : MonoBehaviour
{
    public SpawnCondition[] SpawnConditions;

    private List<SpawnGroup> _spawnedGroups;

    void Reset()
    {
        SpawnConditions = new SpawnCondition[0];
    }

    public void Spawn()
    {
        // A new list is made on each Spawn, so Cleanup only affects the groups from the latest
        // run.
        _spawnedGroups = new List<SpawnGroup>();

        Spawn(SpawnConditions);
    }

    void Spawn(SpawnCondition[] conditions)
    {
        foreach (SpawnCondition condition in conditions)
        {
            // Chance is a percentage. A value of 100 or more always picks the primary side, and 30
            // picks it about 30 percent of the time.
            if (UnityEngine.Random.Range(0f, 100f) <= condition.Chance)
            {
                if (condition.PrimarySpawn != null)
                {
                    condition.PrimarySpawn.Spawn();
                    _spawnedGroups.Add(condition.PrimarySpawn);
                }

                // Child conditions are rolled only on the side that was chosen, so each path down
                // the tree makes its own choices.
                if (condition.PrimaryBranch.Length > 0)
                    Spawn(condition.PrimaryBranch);
            }
            else
            {
                if (condition.AlternateSpawn != null)
                {
                    condition.AlternateSpawn.Spawn();
                    _spawnedGroups.Add(condition.AlternateSpawn);
                }

                if (condition.AlternateBranch.Length > 0)
                    Spawn(condition.AlternateBranch);
            }
        }
    }

    public void Cleanup()
    {
        if (_spawnedGroups == null)
            return;

        // The list is copied before the loop, so the loop works on a fixed set.
        SpawnGroup[] tmpArray = _spawnedGroups.ToArray();
        foreach (SpawnGroup group in tmpArray)
        {
            if (group == null)
                continue;

            group.Cleanup();
        }
        _spawnedGroups = null;
    }

}

/// <summary>
/// Serializable, so nested condition trees can be edited in the inspector. Chance defaults to 100,
/// which always takes the primary side.
/// </summary>
[System.Serializable]
public class SpawnCondition
{
    public SpawnGroup PrimarySpawn;
    public SpawnCondition[] PrimaryBranch;
    public SpawnGroup AlternateSpawn;
    public SpawnCondition[] AlternateBranch;
    public float Chance = 100f;

}
