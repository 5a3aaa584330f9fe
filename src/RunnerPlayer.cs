/*
 * Drives a runner through a CharacterController each physics step. It checks the ground, turns
 * jump input from the UI button, Space or recorded playback into vertical velocity, then moves and
 * raises Speed. Velocity holds per-step displacement, not units per second. Start registers
 * JumpInputDelegate on JumpButton, so JumpButton must be assigned.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class RunnerPlayer : MonoBehaviour
{
	public float Speed;
	public float Acceleration;
	public float Gravity;
	public float MaxFallSpeed;
	public float JumpPower;
	public float HangTime;
	public RunnerCameraController CameraController;

	public UIButton JumpButton;

	protected CharacterController _controller;
	private Vector3 _extraMovement;
	private float _jumpTime;

	public bool OverrideInput { get; set; }
	public Vector3 Velocity
	{ 
		get { return _backingVelocity; }
		set { _backingVelocity = value; } 
	}
	public bool IsJumpPressed { get; protected set; }
	public bool IsGrounded { get; protected set; }
	public bool IsDead { get; protected set; }
	public bool PlaybackJumpPressed { get; set; }

	protected ControllerColliderHit _lastHitInfo;
	protected Vector3 _backingVelocity;

	protected virtual void Start()
	{
		_controller = GetComponent<CharacterController>();
		JumpButton.AddInputDelegate(JumpInputDelegate);
	}

	protected virtual void FixedUpdate()
	{
		// check ground
		var ray = new Ray(transform.position + new Vector3(-_controller.radius, .5f), Vector3.down);
		// The ray starts half a unit up at the controller's back edge and reaches 1.25 heights on
		// layer mask 1. Requiring y <= 0 keeps a jump from being cancelled on its first rising
		// step.
		IsGrounded = Velocity.y <= 0f && Physics.Raycast(ray, _controller.height * 1.25f, 1);
		if(IsGrounded) 
		{
			_backingVelocity.y = 0;
		}


		// jump control
		if(!IsDead)
		{
			// JumpPressed refuses while off the ground, so a jump held in the air is retried each
			// step and fires on landing.
			if((_rawJumpPressed || Input.GetKey(KeyCode.Space) || OverrideInput && PlaybackJumpPressed) && !IsJumpPressed)
			{
				JumpPressed();
			}
			else if(((!OverrideInput && !_rawJumpPressed && !Input.GetKey(KeyCode.Space)) || (OverrideInput && !PlaybackJumpPressed)) && IsJumpPressed)
			{
				JumpReleased();
			}
			if(IsJumpPressed)
			{
				if(Velocity.y <= 0f)
				{
					_jumpTime += Time.fixedDeltaTime;
				}
				// Near the apex (|y| at most 0.15), before HangTime of non-rising hold has passed,
				// gravity drops to 40%.
				if(Mathf.Abs(Velocity.y) > .15f || _jumpTime > HangTime)
				{
					_backingVelocity.y += Gravity * Time.fixedDeltaTime;
				}
				else
				{
					_backingVelocity.y += Gravity * 0.4f * Time.fixedDeltaTime;
				}
			}
			else if(Velocity.y > 0f)
			{
				_backingVelocity.y = 0; // chop the jump arc when you let go
			}
			else
			{
				_backingVelocity.y += Gravity * Time.fixedDeltaTime;
			}
		}
		else
		{
			_backingVelocity.y += Gravity * Time.fixedDeltaTime;
		}

		// cap fall speed
		if(Velocity.y < MaxFallSpeed)
		{
			_backingVelocity.y = MaxFallSpeed;
		}


		// With Speed 10 and fixedDeltaTime 0.02, each step moves 0.2 forward; when grounded,
		// _extraMovement adds 0.2 downward too.
		_backingVelocity.x = Speed * Time.fixedDeltaTime;

		_extraMovement = Vector3.zero;
		// attempt to stop horizontal movement from moving rigidbodies
		if(IsGrounded)
		{
			_extraMovement.y = -Velocity.x;
		}

		var oldPosition = transform.position;
		// move by velocity
		_controller.Move(Velocity + _extraMovement);

		// handle one sided platform movement
		if(_lastHitInfo != null && _lastHitInfo.collider != null && _lastHitInfo.gameObject != null && _lastHitInfo.gameObject.tag == "OneSidedCollision")
		{
			// When the actual x travel this step falls short of the planned Velocity.x by over
			// 0.05, the blocking collision is ignored and the player is placed at the unblocked
			// position.
			if(_controller.velocity.x * Time.fixedDeltaTime < Velocity.x - 0.05f)
			{
				// we didn't get as far as expected so the platform hit us
				transform.position = oldPosition + Velocity;
			}
		}

		if(!IsDead)
		{
			Speed += Acceleration * Time.fixedDeltaTime;
		}
		else
		{
			// Once dead, speed drops by 6 per second and stops at zero.
			Speed -= 6f * Time.fixedDeltaTime;
			if(Speed < 0f) Speed = 0f;
		}
	}

	private bool _rawJumpPressed;

	protected virtual void JumpInputDelegate(ref POINTER_INFO ptr)
	{
		// Only PRESS sets the flag. The four listed release-like events clear it, and any other
		// event leaves it unchanged.
		switch(ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
				// pressing down
				_rawJumpPressed = true;
				break;
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				// releasing
				_rawJumpPressed = false;
				break;
			case POINTER_INFO.INPUT_EVENT.TAP:
				// releasing
				_rawJumpPressed = false;
				break;
			case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
				// pointer left the button area
				_rawJumpPressed = false;
				break;
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
				// released outside the button area
				_rawJumpPressed = false;
				break;
		}
	}

	protected virtual void JumpPressed() 
	{
		if(IsJumpPressed || !IsGrounded)
		{
			return;
		}

		OnJump();
	}

	protected void OnJump()
	{
		_backingVelocity.y = JumpPower;
		IsJumpPressed = true;
		_jumpTime = 0.0f;
	}
	
	protected virtual void JumpReleased() 
	{
		IsJumpPressed = false;
	}

	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
		_lastHitInfo = hit;
	}
}
