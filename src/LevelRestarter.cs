/*
 * Sends OnRestartLevel to every component on this object and its children, ignoring objects
 * without a handler.
 */
using UnityEngine;

public class LevelRestarter : MonoBehaviour
{
    public static LevelRestarter Instance;
    private void Start()
    {
        Instance = this;
    }

    public void RestartLevel()
    {
        BroadcastMessage("OnRestartLevel", SendMessageOptions.DontRequireReceiver);
    }
}
