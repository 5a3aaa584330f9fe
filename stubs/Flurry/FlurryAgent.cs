// Stand-in for the Flurry analytics agent (headless build): a plain stand-in, no analytics service;
// it keeps the sessions and events it is given for the host to read.
using System.Collections.Generic;

public class FlurryAgent
{
	public class LoggedEvent { public string Name; public Dictionary<string, string> Parameters; }

	static FlurryAgent instance;
	public static FlurryAgent Instance { get { return instance ?? (instance = new FlurryAgent()); } }
	public static void Reset() { instance = new FlurryAgent(); }

	// Host side.
	public readonly List<LoggedEvent> Events = new List<LoggedEvent>();
	public readonly List<string> SessionKeys = new List<string>();
	public bool SessionActive { get; private set; }
	public int SessionsEnded { get; private set; }
	public int Count(string name) { int n = 0; foreach (var e in Events) if (e.Name == name) n++; return n; }

	// Game side.
	public void onStartSession(string apiKey) { SessionKeys.Add(apiKey); SessionActive = true; }
	public void onEndSession() { if (SessionActive) SessionsEnded++; SessionActive = false; }
	public void logEvent(string eventName) { Events.Add(new LoggedEvent { Name = eventName }); }
	public void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Events.Add(new LoggedEvent { Name = eventName, Parameters = parameters == null ? null : new Dictionary<string, string>(parameters) });
	}
}
