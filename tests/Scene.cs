using System;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Shared helpers that do a scene's part: an empty engine and saved data for each test,
/// and objects with their components, as a scene would create and wire them.</summary>
public static class Scene
{
	public static void Reset()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		MainMenu.LoadStore = MainMenu.LoadLobby = MainMenu.LoadBuyVotes = false; // set for the next menu load
		FacebookState.Reset();
		Debug.ToConsole = false;
	}

	public static T Add<T>(string name, Action<T> wire = null) where T : Component
	{
		T c = null;
		Host.Build(() => {
			c = new GameObject(name).AddComponent<T>();
			if (wire != null) wire(c);
		});
		return c;
	}

	public static T Child<T>(Component parent, string name, Action<T> wire = null) where T : Component
	{
		T c = null;
		Host.Build(() => {
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			c = go.GetComponent<T>() ?? go.AddComponent<T>();
			if (wire != null) wire(c);
		});
		return c;
	}
}
