using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RunnerPlayer))]
public class RunnerInputRecorder : MonoBehaviour
{
	[HideInInspector]
	public List<InputEvent> InputEvents;
	public RunnerInputSave SaveFile;

	private RunnerPlayer _runnerPlayer;
	private bool _lastJumpPressed;
	private int _currentTick;



	/// <summary>
	/// Statics survive Application.LoadLevel, carrying a recording into the reloaded scene.
	/// </summary>
	public static List<InputEvent> RecordedEvents;
	public static int RecordedSeed;

	private int _playbackIndex;

	private void Awake()
	{
		_runnerPlayer = GetComponent<RunnerPlayer>();
		_currentTick = 0;
		int seed;
		// A save file wins: its events and seed replace any in-memory recording.
		if(SaveFile != null)
		{
			RecordedEvents = new List<InputEvent>();
			foreach(InputEventClass iEvent in SaveFile.InputEvents)
			{
				RecordedEvents.Add(new InputEvent(iEvent.Tick, iEvent.JumpPressed));
			}
			seed = SaveFile.Seed;
			RecordedSeed = seed;
		}
		// No events means record mode, marked by _playbackIndex -1.
		if(RecordedEvents == null)
		{
			// first play, initialize a random seed and turn on recording.
			seed = Random.Range(int.MinValue, int.MaxValue);
			InputEvents = new List<InputEvent>();
			_playbackIndex = -1;
			RecordedSeed = seed;
		}
		else
		{
			// in playback mode, get playback input events and seed from static data
			_playbackIndex = 0;
			seed = RecordedSeed;
		}
		// The same seed reproduces the random sequence on replay.
		Random.seed = seed;
	}

	private void FixedUpdate()
	{
		if(Time.timeScale == 0f)
		{
			return;
		}

		_currentTick++;

		if(_playbackIndex == -1)
		{
			// in record mode, add input event if one happened.
			if(_runnerPlayer.IsJumpPressed != _lastJumpPressed)
			{
				InputEvents.Add(new InputEvent(_currentTick - 1, _runnerPlayer.IsJumpPressed));
			}
			_lastJumpPressed = _runnerPlayer.IsJumpPressed;
		}
		else
		{
			// in playback mode, send input events when it's time for them to happen.
			if(_playbackIndex < RecordedEvents.Count)
			{	
				// One event per tick at most; events must be in tick order with distinct ticks.
				if(_currentTick == RecordedEvents[_playbackIndex].Tick)
				{
					_runnerPlayer.OverrideInput = true;
					_runnerPlayer.PlaybackJumpPressed = RecordedEvents[_playbackIndex].JumpPressed;
					_playbackIndex++;
				}
			}

			if(Input.GetKey(KeyCode.F))
			{
				// Holding F advances game time 0.1 s per rendered frame.
				Time.captureFramerate = 10;
			}
			else
			{
				Time.captureFramerate = 0;
			}
		}

		// restart level
		if(Input.GetKey(KeyCode.R))
		{
			// Only a fresh recording is kept for the reload; in playback the old events stay.
			if(_playbackIndex == -1)
			{
				RecordedEvents = InputEvents;
			}
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}

public struct InputEvent
{
	public int Tick;
	public bool JumpPressed;

	public InputEvent(int tick, bool jumpPressed)
	{
		Tick = tick;
		JumpPressed = jumpPressed;
	}
}
