using UnityEngine;
using System.Collections;

/// <summary>
/// Shows a pickup banner. Play activates it, runs the open tween and starts two coroutines. One
/// cycles the renderer's shared material at a fixed interval. The other, after DisplayTime, runs
/// the close tween, waits one second, hides the object and stops both coroutines.
/// </summary>
public class PickupNotification : MonoBehaviour
{
    public Material[] CycleMaterials;
    public float CycleTime;
    public float DisplayTime;
    public iTweenEvent OpenEvent;
    public iTweenEvent CloseEvent;

    int _cycleIndex;

	public void Play()
	{
		gameObject.active = true;
        _cycleIndex = 0;
		OpenEvent.Play();
        StartCoroutine(Cycle());
        StartCoroutine(EndAfterTime(DisplayTime));
	}

    IEnumerator Cycle()
    {
        while(true)
        {
            // CycleMaterials must hold at least one material. With three, the order is 0, 1, 2, 0,
            // and so on.
            renderer.sharedMaterial = CycleMaterials[_cycleIndex++]; 
            if(_cycleIndex >= CycleMaterials.Length) _cycleIndex = 0;
            yield return new WaitForSeconds(CycleTime);
        }
    }

    IEnumerator EndAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        CloseEvent.Play();
        // The one-second wait gives the close tween time to play before the object is hidden.
        yield return new WaitForSeconds(1.0f);
        gameObject.active = false;
        // Stops the endless Cycle coroutine too.
        StopAllCoroutines();
    }
}
