/*
 * Holds a music clip and, in seconds, where its loop starts and ends.
 */
using UnityEngine;

[System.Serializable]
public class MusicLoop
{
    public AudioClip Clip;
    public bool Loop;
    public float LoopStart;
    public float LoopEnd;
}
