// Stand-in for the Unity 3.x engine's runtime services (headless build, not the engine): Time on the
// host's clock, Input set by the host, PlayerPrefs kept in memory, Application levels through Host,
// Debug on the console, Screen, Resources and Gizmos.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Scaled, s_LevelStart;
		public static float time;
		public static float deltaTime;
		public static float fixedTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float timeSinceLevelLoad;
		public static float realtimeSinceStartup;
		public static float unscaledDeltaTime;
		public static int frameCount;
		public static int captureFramerate;
		/// <summary>
		/// Returns the raw deltaTime, whereas Unity's smoothDeltaTime is an average over recent
		/// frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }

		internal static void Reset()
		{
			s_Scaled = s_LevelStart = time = deltaTime = fixedTime = timeSinceLevelLoad = realtimeSinceStartup = unscaledDeltaTime = 0f;
			fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0; captureFramerate = 0;
		}
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, LeftArrow, RightArrow, UpArrow, DownArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Menu,
		Mouse0, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled = true;

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetMouseButton(int button) { return s_Held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return s_Down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return s_Up.Contains(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return s_Held.Count > 0; } }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }

		/// <summary>Host side: the key goes down; GetKeyDown answers true for the next frame.</summary>
		public static void PressKey(KeyCode key) { if (s_Held.Add(key)) s_Down.Add(key); }
		/// <summary>Host side: the key comes up; GetKeyUp answers true for the next frame.</summary>
		public static void ReleaseKey(KeyCode key) { if (s_Held.Remove(key)) s_Up.Add(key); }
		public static void PressMouseButton(int button) { PressKey(KeyCode.Mouse0 + button); }
		public static void ReleaseMouseButton(int button) { ReleaseKey(KeyCode.Mouse0 + button); }

		internal static void EndFrame() { s_Down.Clear(); s_Up.Clear(); }
		internal static void Reset() { s_Held.Clear(); EndFrame(); mousePosition = Vector3.zero; multiTouchEnabled = true; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { s_Values[key] = value; }
		public static void SetFloat(string key, float value) { s_Values[key] = value; }
		public static void SetString(string key, string value) { s_Values[key] = value; }
		public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_Values.Remove(key); }
		public static void DeleteAll() { s_Values.Clear(); }
		/// <summary>
		/// Does nothing: the values live only in this process's dictionary and vanish with it,
		/// while Unity writes PlayerPrefs to the device's storage.
		/// </summary>
		public static void Save() { }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		public static string loadedLevelName = "";
		public static int loadedLevel = -1;
		public static bool genuine = true;
		public static bool isEditor = false;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		/// <summary>
		/// Always false here, while Unity reports true during a level load.
		/// </summary>
		public static bool isLoadingLevel { get { return false; } }
		/// <summary>Host side: what OpenURL and Quit were asked for.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitCalled;

		public static void LoadLevel(string name) { Host.RequestLevel(name, false); }
		public static void LoadLevel(int index) { Host.RequestLevel(Host.LevelName(index) ?? "", false); }
		public static void LoadLevelAdditive(string name) { Host.RequestLevel(name, true); }
		public static void LoadLevelAdditive(int index) { Host.RequestLevel(Host.LevelName(index) ?? "", true); }
		/// <summary>
		/// Only records the URL; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { OpenedURLs.Add(url); }
		/// <summary>
		/// Only sets QuitCalled; Unity's Quit closes the player.
		/// </summary>
		public static void Quit() { QuitCalled = true; }
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
		public static float dpi = 240f;
		public static bool fullScreen = true;
		public static int sleepTimeout;
	}

	public static class Debug
	{
		/// <summary>Host side: set false to keep the log off the console.</summary>
		public static bool ToConsole = true;
		public static readonly List<string> Messages = new List<string>();
		static void Write(string level, object message)
		{
			string line = level + (message == null ? "Null" : message.ToString());
			if (Messages.Count > 10000) Messages.RemoveRange(0, 5000);
			Messages.Add(line);
			if (ToConsole) Console.WriteLine(line);
		}
		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// The context object is ignored here; Unity uses it to highlight that object in the
		/// editor.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void Break() { }
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>Editor drawing: nothing is drawn headless.</summary>
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
