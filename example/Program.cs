// Plays one run of the scene "Game" at 60 frames a second: Enter jumps (held for a quarter second), or
// give the jump times: --jump 1.5,3.2; --seconds N ends the run there if the player still lives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		float seconds = 60;
		Queue<float> jumps = new Queue<float>();
		// Each flag takes the next argument as its value, so a flag given last with no value is
		// ignored, and a value that isn't a number throws and ends the program.
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--seconds") seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
			if (args[i] == "--jump") foreach (string t in args[i + 1].Split(',')) jumps.Enqueue(float.Parse(t, CultureInfo.InvariantCulture));
		}
		// Keys are read, and frames are paced to real time, only when the console is interactive.
		// With redirected input the run steps frames as fast as it can.
		bool keys = !Console.IsInputRedirected;
		Debug.ToConsole = false;
		GameScene.Load();
		Console.WriteLine((keys ? "Press Enter to jump. " : "") + "Jumps at: " + string.Join(", ", jumps) + " s");

		PresidentPlayer player = PresidentPlayer.Instance;
		string hud = null;
		float release = -1;
		FlurryAgent.LoggedEvent end = null;
		// After the player dies, the run gets ten more seconds of game time for the game to log
		// its GameFinished event. That event ends the loop as soon as it appears.
		while (end == null && Time.time < (player.IsDead ? seconds + 10 : seconds))
		{
			// Only the head of the queue is checked, so jump times must rise. With --jump 3,1 the
			// jump at 1 waits until 3 s and fires on the frame after.
			bool jump = jumps.Count > 0 && Time.time >= jumps.Peek();
			if (jump) jumps.Dequeue();
			while (keys && Console.KeyAvailable) jump |= Console.ReadKey(true).Key == ConsoleKey.Enter;
			// A jump that comes while the button is still held pushes its release a quarter second
			// later again.
			if (jump) { GameScene.JumpButton.SendInput(POINTER_INFO.INPUT_EVENT.PRESS, Vector3.zero); release = Time.time + 0.25f; }
			if (release >= 0 && Time.time >= release) { GameScene.JumpButton.SendInput(POINTER_INFO.INPUT_EVENT.RELEASE, Vector3.zero); release = -1; }
			Host.RunFrames(1);
			string now = GameScene.Hud.m_DistanceText.Text + "   votes " + GameScene.Hud.m_VotesText.Text;
			// A line is printed only when the distance or votes text differs from the last one
			// printed.
			if (now != hud) Console.WriteLine("{0,6:F2}s  {1}", Time.time, hud = now);
			if (keys) System.Threading.Thread.Sleep(16);
			end = FlurryAgent.Instance.Events.FirstOrDefault(e => e.Name == "GameFinished");
		}

		Tracker tracker = Tracker.TrackerInstance;
		Console.WriteLine();
		Console.WriteLine("Distance:         " + tracker.GetDistance() + " miles");
		Console.WriteLine("Votes:            " + tracker.CurrentVotes);
		Console.WriteLine("Cause of death:   " + (end != null ? end.Parameters["death"] : "none, still running"));
		Console.WriteLine("Saved vote total: " + SaveData.LoadTotalVotes());
		Console.WriteLine("Best distance:    " + SaveData.GetLocalBestDistance());
		// The run went to the score server stand-in on this machine (under the player's Facebook ID, none here).
		System.Threading.SpinWait.SpinUntil(() => ScoreServer.Local.GetPlayer(SaveData.GetFacebookID()) != null, end != null ? 2000 : 0);
		ScoreServer.Player sent = ScoreServer.Local.GetPlayer(SaveData.GetFacebookID());
		Console.WriteLine("Score server:     " + (sent != null ? "best distance " + sent.BestDistance + " miles" : "no score received"));
		foreach (Mission m in MissionTracker.missionTracker.currentMissions)
			Console.WriteLine("Mission:          " + m.GetDescription() + (m.missionFinished ? "  (complete)" : ""));
		// Distinct makes an error thrown every frame print only once.
		foreach (string e in Host.Exceptions.Select(x => x.GetType().Name + ": " + x.Message).Distinct()) Console.WriteLine("Script error: " + e);
	}
}
