// Stand-in for iTween's iTweenEvent component (headless build): a named tween set up on an object
// (its kind and its Values, the same keys as iTween.Hash) that Play() starts on that object, and Start
// plays when playAutomatically is set.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    public enum TweenType { MoveTo, ScaleTo, RotateTo, RotateAdd, FadeTo, FadeFrom, PunchScale }

    public string tweenName = "";
    public TweenType type = TweenType.MoveTo;
    public bool playAutomatically;
    public Dictionary<string, object> Values = new Dictionary<string, object>();

    void Start()
    {
        if (playAutomatically) Play();
    }

    public void Play()
    {
        Hashtable args = new Hashtable();
        foreach (KeyValuePair<string, object> kv in Values) args[kv.Key.ToLowerInvariant()] = kv.Value;
        iTween.Launch(gameObject, type.ToString(), args);
    }
}
