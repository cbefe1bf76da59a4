/*
 * Turns left and right button presses into a steering value and a drift direction, where a quick
 * second tap on the same side starts a drift. The button handlers set buttonDir and driftDir at
 * once. Update runs a cooldown timer for each side that clears the tap count and ends a drift
 * whose button was already released. Each side's timer restarts at 0.2 seconds on a press and
 * counts down only while that button is up or while drifting that way.
 */
using UnityEngine;

public class LeftRightButtonHandler : BaseControlHandler {

	public override float SteeringDir
	{
		get
		{
			return buttonDir;
		}
	}

	public override int DriftDirection
	{
		get
		{
			return driftDir;
		}
	}

	private Touch touch;
	private float buttonDir;
	private int leftButtonCount;
	private int rightButtonCount;

	private float leftButtonCooldown = 0.2f;
	private float rightButtonCooldown = 0.2f;

	void OnDisable()
	{
		LeftButtonUp();
		RightButtonUp();
	}

	sealed protected override void Update()
	{
		base.Update();
		if (leftButtonCooldown > 0)
		{
			if (!leftButton || driftDir == -1)
			{
				leftButtonCooldown -= 1.0f * Time.deltaTime;
			}
		}
		else
		{
			leftButtonCount = 0;

			if (driftDir == -1 && leftButton == false)
			{
				driftDir = 0;
				if(rightButton)
				{
					buttonDir = 1;
				}
				else
				{
					buttonDir = 0;
				}
			}
		}

		if (rightButtonCooldown > 0)
		{
			if (!rightButton || driftDir == 1)
			{
				rightButtonCooldown -= 1.0f * Time.deltaTime;
			}
		}
		else
		{
			rightButtonCount = 0;
			
			if (driftDir == 1 && rightButton == false)
			{
				driftDir = 0;
				if(leftButton)
				{
					buttonDir = -1;
				}
				else
				{
					buttonDir = 0;
				}
			}
		}
	}

	public override void LeftButtonDown()
	{
		// A double tap means the previous press was on this side (count 1) and its 0.2 s cooldown
		// has not yet run out.
		if (driftDir == 0 && leftButtonCount == 1 && leftButtonCooldown > 0)
		{
			driftDir = -1;
			leftButtonCooldown = 0.2f;
		}
		if (driftDir == 0)
		{
			leftButtonCooldown = 0.2f;
		}
		rightButtonCount = 0;
		leftButtonCount = 1;
		leftButton = true;
		// Pressing left while drifting right gives -1 + 1.2 = 0.2, so steering stays slightly
		// right; in every other case the result is -1.
		buttonDir = -1 + Mathf.Max(driftDir * 1.2f, 0);
	}

	public override void RightButtonDown()
	{
		if (driftDir == 0 && rightButtonCount == 1 && rightButtonCooldown > 0)
		{
			driftDir = 1;
			rightButtonCooldown = 0.2f;
		}
		if (driftDir == 0)
		{
			rightButtonCooldown = 0.2f;
		}
		leftButtonCount = 0;
		rightButtonCount = 1;
		rightButton = true;
		buttonDir = 1 + Mathf.Min(driftDir * 1.2f, 0);
	}

	public override void LeftButtonUp()
	{
		if (driftDir == -1 && leftButtonCooldown <= 0)
		{
			driftDir = 0;
		}
		leftButton = false;

		if(rightButton)
		{
			buttonDir = 1;
		}
		else
		{
			buttonDir = 0;
		}
	}

	public override void RightButtonUp()
	{
		if (driftDir == 1 && rightButtonCooldown <= 0)
		{
			driftDir = 0;
		}
		rightButton = false;

		if(leftButton)
		{
			buttonDir = -1;
		}
		else
		{
			buttonDir = 0;
		}
	}
}
