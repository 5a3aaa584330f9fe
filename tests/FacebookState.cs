using System;
using System.Reflection;

/// <summary>Facebook's process-wide state (the score server stand-in's records, the friends and
/// challenges, the helper's login) gets a fresh start for each test, as a new process would have.</summary>
public static class FacebookState
{
	public static void Reset()
	{
		ScoreServer.ResetLocal();
		FacebookAndroid.Reset();
		foreach (Type type in new[] { typeof(FacebookFriends), typeof(FacebookHelper) })
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				f.SetValue(null, f.FieldType == typeof(string) ? string.Empty : f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		FacebookFriends.SetMyHighScore(-1);
		FacebookMenu.CurrentFriendButton = null;
	}
}
