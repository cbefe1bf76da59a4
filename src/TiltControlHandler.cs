/*
 * Steers from the accelerometer's x tilt and starts a drift when a side button is held for 0.1
 * seconds while already steering that way. When not drifting, Update turns tilt into steeringDir
 * with a dead zone. During a drift it clamps steeringDir so it stays on the drift side. Swipes and
 * button releases end a drift, and swipes also cancel a pending drift start.
 */
using UnityEngine;
using System.Collections;

public class TiltControlHandler : BaseControlHandler
{
	#region Accelerometer Properties
	private const float Sensitivity = 5.0f;

	/// <summary>
	/// Dead zone: tilt between -0.05 and 0.05 gives no steering while not drifting.
	/// </summary>
	private const float MinNegativeTilt = -0.05f;
	private const float MinPositiveTilt = 0.05f;
	#endregion

	public override float SteeringDir
	{
		get
		{
			return steeringDir;
		}
	}

	public override int DriftDirection
	{
		get
		{
			return driftDir;
		}
	}

	Ralrenix.TouchInputManager inputManager;
	Coroutine driftTimeOffset;

	void OnEnable()
	{
		inputManager = Ralrenix.TouchInputManager.instance;

		Ralrenix.TouchInputManager.instance.swipeUpLeftScreenHalf += leftSwipeUp;
		Ralrenix.TouchInputManager.instance.swipeDownLeftScreenHalf += leftSwipeDown;
		Ralrenix.TouchInputManager.instance.swipeUpRightScreenHalf += rightSwipeUp;
		Ralrenix.TouchInputManager.instance.swipeDownRightScreenHalf += rightSwipeDown;
	}

	void OnDisable()
	{
		LeftButtonUp();
		RightButtonUp();

		// inputManager is set in OnEnable, so this skips unsubscribing when OnEnable never ran.
		if (inputManager == null) return;

		Ralrenix.TouchInputManager.instance.swipeUpLeftScreenHalf -= leftSwipeUp;
		Ralrenix.TouchInputManager.instance.swipeDownLeftScreenHalf -= leftSwipeDown;
		Ralrenix.TouchInputManager.instance.swipeUpRightScreenHalf -= rightSwipeUp;
		Ralrenix.TouchInputManager.instance.swipeDownRightScreenHalf -= rightSwipeDown;

		inputManager = null;
	}

	sealed protected override void Update()
	{
		// During a drift this value stands: drifting right clamps to 0.2..1 and drifting left to
		// -1..-0.2, so tilt cannot steer against the drift. For example, drifting right with tilt
		// -0.1 gives -0.5, which is clamped to 0.2.
		steeringDir = Mathf.Clamp(Input.acceleration.x * Sensitivity + driftDir / 2, driftDir > 0 ? 0.2f : -1.0f, driftDir < 0 ? -0.2f : 1.0f);

		if (Input.acceleration.x > MinPositiveTilt && driftDir == 0)
		{
			// Subtracting the threshold makes the output start at zero just past the dead zone:
			// tilt 0.15 gives 0.10 × 5 = 0.5.
			steeringDir = Mathf.Clamp((Input.acceleration.x - MinPositiveTilt) * Sensitivity + driftDir / 2, driftDir > 0 ? 0.2f : -1.0f, driftDir < 0 ? -0.2f : 1.0f); 
		}
		else if (Input.acceleration.x < MinNegativeTilt && driftDir == 0)
		{
			steeringDir = Mathf.Clamp((Input.acceleration.x - MinNegativeTilt) * Sensitivity + driftDir / 2, driftDir > 0 ? 0.2f : -1.0f, driftDir < 0 ? -0.2f : 1.0f); 
		}
		else if (driftDir == 0)
		{
			steeringDir = 0.0f;
		}
		
		base.Update();
	}

	public override void LeftButtonDown()
	{
		// A left press during a right drift is ignored and does not mark the button as held.
		if (driftDir > 0) return;

		if (steeringDir < 0)
		{
			// Only the most recently started coroutine is kept, and any swipe stops that one.
			driftTimeOffset = StartCoroutine(waitTillDrift(-1));
		}

		leftButton = true;
	}

	public override void RightButtonDown()
	{
		if (driftDir < 0) return;

		if (steeringDir > 0)
		{
			driftTimeOffset = StartCoroutine(waitTillDrift(1));
		}

		rightButton = true;
	}

	IEnumerator waitTillDrift(int direction)
	{
		yield return new WaitForSeconds(0.1f);
		// The drift starts only if the same button is still held after the delay.
		if (leftButton && direction == -1 || rightButton && direction == 1)
		{
			driftDir = direction;
		}
	}
	
	public override void LeftButtonUp()
	{
		if (driftDir == -1)
		{
			driftDir = 0;
		}
		leftButton = false;
	}
	
	public override void RightButtonUp()
	{
		if (driftDir == 1)
		{
			driftDir = 0;
		}
		rightButton = false;
	}

	void leftSwipeUp(Vector2 direction, float distanceInInch, float inchPerSecond)
	{
		if (driftDir == -1)
		{
			driftDir = 0;
		}
		if (driftTimeOffset != null)
		{
			StopCoroutine(driftTimeOffset);
		}
	}

	void rightSwipeUp(Vector2 direction, float distanceInInch, float inchPerSecond)
	{
		if (driftDir == 1)
		{
			driftDir = 0;
		}

		if (driftTimeOffset != null)
		{
			StopCoroutine(driftTimeOffset);
		}
	}

	void leftSwipeDown(Vector2 direction, float distanceInInch, float inchPerSecond)
	{
		if (driftDir == -1)
		{
			driftDir = 0;
		}

		if (driftTimeOffset != null)
		{
			StopCoroutine(driftTimeOffset);
		}
	}

	void rightSwipeDown(Vector2 direction, float distanceInInch, float inchPerSecond)
	{
		if (driftDir == 1)
		{
			driftDir = 0;
		}

		if (driftTimeOffset != null)
		{
			StopCoroutine(driftTimeOffset);
		}
	}
}
