/*
 * Each physics step, eases an orthographic camera toward the RunnerPlayer plus a view offset that
 * widens with speed. The camera tracks its own position in _currentPosition and writes
 * transform.position from it minus _stompOffset. Stomp animates that offset in a coroutine, so the
 * dip never disturbs the easing.
 */
using System.Collections;
using UnityEngine;

public class RunnerCameraController : MonoBehaviour
{
	public RunnerPlayer RunnerPlayer;

	public Vector2 ViewOffset;
	public Vector2 Min;
	public float MaxYDifference;
	public float MatchStrength;
	public float StompAmount;
	public float UngroundedOffset;
	public float TopBuffer;

	private Vector3 _currentPosition;
	private float _stompOffset;

	private void Reset()
	{
		
	}

	private void Awake()
	{
		
	}

	private void Start()
	{
		_currentPosition = transform.position;
	}

	private void FixedUpdate()
	{
		if(Time.timeScale == 0f)
		{
			return;
		}

		Vector3 offset = ViewOffset;
		if(RunnerPlayer.Speed > 10f)
		{
			// Lead grows past speed 10: at speed 14 the x offset gains 4.
			offset.x += RunnerPlayer.Speed - 10f;
		}
		Vector3 diff = RunnerPlayer.transform.position + offset - _currentPosition;
		if(!RunnerPlayer.IsGrounded)
		{
			// While airborne, the camera is pulled down to at most MaxYDifference above the target
			// height.
			if(diff.y < -MaxYDifference)
			{
				_currentPosition.y = RunnerPlayer.transform.position.y + MaxYDifference + offset.y;
			}
			if(RunnerPlayer.Velocity.y < 0f)
			{
				_currentPosition.y += RunnerPlayer.Velocity.y * UngroundedOffset * Time.fixedDeltaTime;
			}

			if(camera.WorldToViewportPoint(RunnerPlayer.transform.position).y > TopBuffer)
			{
				_currentPosition.y += RunnerPlayer.transform.position.y - camera.ViewportToWorldPoint(new Vector3(0.5f, TopBuffer)).y;
			}
		}
		else
		{
			// Closes a MatchStrength*fixedDeltaTime share of the gap each step, 10% with 5 and
			// 0.02; x below always eases this way.
			_currentPosition.y += diff.y * MatchStrength * Time.fixedDeltaTime;
		}

		_currentPosition.x += diff.x * MatchStrength * Time.fixedDeltaTime;

		if(RunnerPlayer.Speed > 15f)
		{
			if(RunnerPlayer.transform.position.x - _currentPosition.x < Min.x)
			{
				_currentPosition.x = RunnerPlayer.transform.position.x - Min.x;
			}
		}
		// Keeps the bottom edge, orthographicSize below centre, from going under Min.y.
		if(_currentPosition.y - camera.orthographicSize < Min.y)
		{
			_currentPosition.y = Min.y + camera.orthographicSize;
		}

		transform.position = _currentPosition - new Vector3(0f, _stompOffset);
	}

	public void Stomp()
	{
		StartCoroutine(StompUpdate());
	}

	private IEnumerator StompUpdate()
	{
		// t climbs from -1 by 0.2 per fixed step, so the offset rises from 0 to StompAmount at t=0
		// and falls back over about ten steps.
		float t = -1f;
		while(t < 1f)
		{
			_stompOffset = (1f - t * t) * StompAmount;

			yield return new WaitForFixedUpdate();

			t += 0.2f;
		}

		_stompOffset = 0f;
	}

	private void OnRestartLevel()
	{
		// Disabling stops FixedUpdate, so the camera freezes in place.
		enabled = false;
	}

	public void SetCurrentPosition(Vector3 position)
	{
		_currentPosition = position;
	}
}
