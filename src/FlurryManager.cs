/*
 * Wraps the analytics agent: static helpers forward named events with optional string parameters.
 * One persistent instance opens a session at startup, ends it on pause or quit and opens a new one
 * on resume.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryManager : MonoBehaviour
{
	private static bool flurryInitialized = false;
	
	public static void LogEvent (string eventName)
	{
		FlurryAgent.Instance.logEvent (eventName);
	}
	
	public static void LogEventWithParameters (string eventName, Dictionary<string, string> parameters)
	{
		FlurryAgent.Instance.logEvent (eventName, parameters);
	}
	
	/// <summary>
	/// Sends a plain event, the same as LogEvent; EndTimedEvent below does likewise.
	/// </summary>
	public static void LogEventTimed (string eventName)
	{
		FlurryAgent.Instance.logEvent (eventName);
	}
	
	
	public static void EndTimedEvent (string eventName)
	{
		FlurryAgent.Instance.logEvent (eventName);
	}
	
	void Start ()
	{
		if (flurryInitialized)
		{
			return;
		}
		
		flurryInitialized = true;
		
		DontDestroyOnLoad(this);
		
		FlurryAgent.Instance.onStartSession ("YOUR_FLURRY_API_KEY");
	}

	public void OnApplicationPause (bool pause)
	{
		if (pause)
		{
			FlurryAgent.Instance.onEndSession ();
		}
		else
		{
			FlurryAgent.Instance.onStartSession ("YOUR_FLURRY_RESUME_API_KEY");
		}
	}
	
	
	public void OnApplicationQuit ()
	{
		FlurryAgent.Instance.onEndSession ();
	}
}
