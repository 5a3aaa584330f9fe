/*
 * Builds an endless level from pooled chunk instances. Awake fills one pool per chunk prefab, and
 * CheckChunks, run in Awake and every FixedUpdate, appends chunks ahead of this object's x and
 * recycles the oldest ones beyond MaxChunksAtATime. AddChunk picks a prefab from the previous
 * chunk's ValidNextChunks, limiting runs of the same Id, takes a free instance from that prefab's
 * pool, has its SpawnManager spawn, and lines it up with the previous chunk's right edge. A
 * coroutine also keeps a shared queue of inactive vote pickups topped up for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LevelChunkPool
{
    public LevelChunk PrefabChunk;
    public int PoolSize;
    [HideInInspector]
    public List<LevelChunk> InstantiatedChunks;

    /// <summary>
    /// New instances are parked far off at x -1000 and marked available until AddChunk claims them.
    /// </summary>
    public LevelChunk InstantiateChunk()
    {
        LevelChunk spawn = Object.Instantiate(PrefabChunk) as LevelChunk;
        spawn.transform.position = new Vector3(-1000, 0);
        spawn.IsAvailable = true;
        InstantiatedChunks.Add(spawn);
        return spawn;
    }

    /// <summary>
    /// Returns the first available instance, or grows the pool by one when every instance is in
    /// use, so PoolSize is a starting size, not a limit.
    /// </summary>
    public LevelChunk NextFree
    {
        get
        {
            foreach (LevelChunk chunk in InstantiatedChunks)
            {
                if (chunk.IsAvailable)
                {
                    return chunk;
                }
            }
            return InstantiateChunk();
        }
    }
}

public class DistanceLevelGenerator : MonoBehaviour
{
    public LevelChunk StartChunk;
    public float DistanceAheadToGenerate;
    public int MaxChunksAtATime;

    private List<LevelChunk> _currentChunks;
    public List<LevelChunk> CurrentChunks
    {
        get
        {
            return _currentChunks;
        }
    }

    public LevelChunkPool[] AllChunks;
    /// <summary>
    /// Maps each prefab to its pool; prefabs must be distinct across AllChunks, since
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<LevelChunk, LevelChunkPool> _prefabToSceneChunks;

    private static DistanceLevelGenerator _levelGenInstance;
    public static DistanceLevelGenerator LevelGenInstance
    {
        get { return _levelGenInstance; }
    }

    public Spawnable VoteSpawnable;

    private int _chunkIndex;

    public bool SpawnPickups { get; set; }

    private Queue<Spawnable> _votePool;

    private void Reset()
    {
        StartChunk = null;
        DistanceAheadToGenerate = 11.0f;
        MaxChunksAtATime = 10;
    }

    private void Awake()
    {
        // The shared reuse table is emptied before this generator registers its own vote queue in
        // it.
        SpawnGroup.ReusableObjects.Clear();

        _currentChunks = new List<LevelChunk>();
        _prefabToSceneChunks = new Dictionary<LevelChunk, LevelChunkPool>();
        foreach (LevelChunkPool chunkPool in AllChunks)
        {
            _prefabToSceneChunks.Add(chunkPool.PrefabChunk, chunkPool);
            for (int i = 0; i < chunkPool.PoolSize; i++)
            {
                chunkPool.InstantiateChunk();
            }
        }
        CheckChunks();

        _levelGenInstance = this;
        _chunkIndex = 0;
        Shoe.LastPickupTime = Time.time - 20;

        SpawnPickups = true;
        StartCoroutine(BufferVotes());
    }

    private void FixedUpdate()
    {
        CheckChunks();
    }

    /// <summary>
    /// Every quarter second: the first pass finds or registers the Vote queue in
    /// SpawnGroup.ReusableObjects, and later passes add one inactive vote while it holds fewer than
    /// 40, so refilling from empty takes about ten seconds.
    /// </summary>
    private IEnumerator BufferVotes()
    {
        while (true)
        {
            if (_votePool == null)
            {
                if (!SpawnGroup.ReusableObjects.TryGetValue(Spawnable.SpawnType.Vote, out _votePool))
                {
                    _votePool = new Queue<Spawnable>();
                    SpawnGroup.ReusableObjects.Add(Spawnable.SpawnType.Vote, _votePool);
                }
            }
            else
            {
                if (_votePool.Count < 40)
                {
                    Spawnable vote = Instantiate(VoteSpawnable) as Spawnable;
                    vote.gameObject.SetActiveRecursively(false);
                    _votePool.Enqueue(vote);
                }
            }
            yield return new WaitForSeconds(.25f);
        }
    }

    private void CheckChunks()
    {
        // Adds chunks until the last one's right edge is at least DistanceAheadToGenerate past
        // this object's x, trimming the oldest chunks after each add.
        while (_currentChunks.Count == 0 || _currentChunks[_currentChunks.Count - 1].RightPosition < transform.position.x + DistanceAheadToGenerate)
        {
            AddChunk();
            while (_currentChunks.Count > MaxChunksAtATime)
            {
                RemoveChunk();
            }
        }
    }

    public void AddChunk()
    {
        LevelChunk addChunk;
        float leftPosition;
        LevelChunk newChunk;
        // The first chunk is always StartChunk, with its left edge at x 0.
        if (_currentChunks.Count == 0)
        {
            // First option
            newChunk = StartChunk;
            leftPosition = 0f;
        }
        else
        {
            LevelChunk previousChunk = _currentChunks[_currentChunks.Count - 1];
            List<LevelChunk> validChunks = new List<LevelChunk>(previousChunk.ValidNextChunks);

            // Determine if this is a candidate for eliminating due to repeating too many times
            LevelChunk repeatedChunk = null;
            foreach (LevelChunk validChunk in validChunks)
            {
                // The run is counted only when the previous chunk may follow itself: walking back
                // from it, e.g. MaxRepeatCount 2 with the last two chunks sharing its Id gives 2,
                // so that option is dropped.
                if (validChunk.Id == previousChunk.Id)
                {
                    int matchingChunks = 1;
                    for (int i = _currentChunks.Count - 2; i >= 0; i--)
                    {
                        if (_currentChunks[i].Id == previousChunk.Id)
                        {
                            matchingChunks++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if( matchingChunks >= previousChunk.MaxRepeatCount )
                    {
                        repeatedChunk = validChunk;
                    }
                    break;
                }
            }
            if (repeatedChunk != null)
            {
                // Removes every copy of that entry, since a list may name the same chunk more than
                // once.
                while (validChunks.Remove(repeatedChunk))
                {
                }
            }

            // Get next chunks
            if (validChunks.Count > 0)
            {
                newChunk = validChunks[Random.Range(0, validChunks.Count)];
            }
            else
            {
                // If nothing is left, the first listed option is used even when it is the repeated
                // one.
                newChunk = previousChunk.ValidNextChunks[0];
            }
            leftPosition = previousChunk.RightPosition;
        }
        // newChunk is a prefab reference, which is the key of its pool.
        addChunk = _prefabToSceneChunks[newChunk].NextFree;
        addChunk.IsAvailable = false;

        addChunk.GetComponentInChildren<SpawnManager>().Spawn();

        // Update valid chunks for this spawned piece to eliminate useless data
        for (int i = 0; i < addChunk.ValidNextChunks.Length; i++)
        {
            // Instantiate redirects the prefab's references to itself onto the new copy, so a
            // self-listed chunk would point at a scene instance; pointing it back at the prefab
            // keeps the later dictionary lookup working.
            if (addChunk.ValidNextChunks[i] == addChunk)
            {
                addChunk.ValidNextChunks[i] = newChunk;
            }
        }

        // Places the chunk so its LeftPosition equals leftPosition: with a previous RightPosition
        // of 20, LeftBound -5 and Spacing 1, x is 26, and 26 - 5 - 1 gives 20.
        addChunk.transform.position = new Vector3(leftPosition - addChunk.LeftBound + addChunk.Spacing, 0);
        _currentChunks.Add(addChunk);
        addChunk.CreatedIndex = _chunkIndex;
        _chunkIndex++;
    }

    /// <summary>
    /// Frees the oldest chunk for reuse and cleans up its spawns; it stays where it is until it is
    /// reused or a restart parks it.
    /// </summary>
    private void RemoveChunk()
    {
        if (_currentChunks.Count == 0) return;

        LevelChunk chunk = _currentChunks[0];
        _currentChunks.RemoveAt(0);
        chunk.IsAvailable = true;
        chunk.SpawnManager.Cleanup();
    }

    /// <summary>
    /// Returns every chunk to its pool and parks all instances at x -1000; the next FixedUpdate
    /// rebuilds from StartChunk at x 0.
    /// </summary>
    private void OnRestartLevel()
    {
        while (_currentChunks.Count > 0)
        {
            RemoveChunk();
        }
        foreach( LevelChunkPool pool in AllChunks )
        {
            foreach( LevelChunk chunk in pool.InstantiatedChunks )
            {
                chunk.transform.position = new Vector3( -1000, 0 );
            }
        }
        Shoe.LastPickupTime = Time.time - 20;
    }
}
