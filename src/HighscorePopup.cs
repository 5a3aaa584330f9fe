/*
 * Slides a high-score banner on screen for a moment. Start registers the instance, hides it and
 * records its resting y. ShowSequence reactivates it before starting the coroutine, which slides
 * in to ShowPosition, holds, slides back and deactivates.
 */
using UnityEngine;
using System.Collections;

public class HighscorePopup : MonoBehaviour
{
    public float ShowPosition;
    private float _hidePosition;

    public static HighscorePopup Instance { get; private set; }

    void Start()
    {
        Instance = this;
        gameObject.active = false;
        _hidePosition = transform.localPosition.y;
    }

    public void ShowSequence()
    {
        gameObject.active = true;

        StartCoroutine(Sequence());
    }

    IEnumerator Sequence()
    {
        iTween.MoveTo(gameObject, iTween.Hash("y", ShowPosition, "islocal", true, "time", 0.5f));

        // The 2.5 s wait includes the 0.5 s slide, leaving about two seconds fully shown.
        yield return new WaitForSeconds(2.5f);

        iTween.MoveTo(gameObject, iTween.Hash("y", _hidePosition, "islocal", true, "time", 0.5f));

        yield return new WaitForSeconds(0.5f);

        gameObject.active = false;
    }
}
