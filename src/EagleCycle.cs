/*
 * Spawns an eagle prefab after each random wait between MinTime and MaxTime seconds, counted in
 * fixed-update steps, and stops once the player is dead until OnRestartLevel starts the cycle
 * again.
 */
using UnityEngine;
using System.Collections;

public class EagleCycle : MonoBehaviour 
{
    public float MinTime;
    public float MaxTime;
    public GameObject EaglePrefab;
	
	void Reset()
	{
        MinTime = 30f;
        MaxTime = 90f;
	}
	
	void Awake () 
    {
	}

    void Start()
    {
        StartCoroutine(SpawnCycle());
    }

    IEnumerator SpawnCycle()
    {
        while (true)
        {
            float time = Random.Range(MinTime, MaxTime);
            while (time > 0)
            {
                time -= Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
                if (PresidentPlayer.Instance.IsDead) yield break;
            }
            Instantiate(EaglePrefab);
        }
    }

    void OnRestartLevel()
    {
        StopAllCoroutines();
        Start();
    }
}
