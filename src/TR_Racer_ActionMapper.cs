/*
 * Rebuilds a racer action set's bindings for one input device and records the matching drift and
 * steering styles on it. After clearing all bindings, MapActionsRacer picks one of three layouts.
 * Unrecognised devices get a raw-button layout, an Android TV remote reported by
 * GamepadPlayerMapper gets a remote layout, and every other device gets a standard gamepad layout.
 * The unrecognised-device branch leaves the control styles as they were.
 */
using InControl;
using UnityEngine;
using Ralrenix;

public static class TR_Racer_ActionMapper
{
	public static TR_Racer_PlayerActionSet MapActionsRacer(InputDevice device, TR_Racer_PlayerActionSet actions)
	{
		foreach(PlayerAction action in actions.Actions)
		{
			action.ClearBindings();
		}
		
		// The order matters: an unknown device takes this branch even on Android TV.
		if (device.IsUnknown)
		{
			MapToUnknown(actions);
		}
		else if(CommonUtils.isAndroidTv() && GamepadPlayerMapper.IsRemote(device))
		{

			MapToTVRemote(actions);

			// This check repeats the branch condition, so the remote always gets double-tap
			// drifting and button steering.
			if(CommonUtils.isAndroidTv())
			{
				actions.SetControlStyles(TR_Racer_PlayerActionSet.DriftStyles.doubleTap, TR_Racer_PlayerActionSet.SteeringStyles.buttons);
			}

		}
		else
		{
			MapToDefault(actions);
			
			// Standard pads drift with a dedicated button and steer with the analog axis.
			actions.SetControlStyles(TR_Racer_PlayerActionSet.DriftStyles.button, TR_Racer_PlayerActionSet.SteeringStyles.axis);
		}
		
		return actions;
	}

	private static void MapToUnknown(TR_Racer_PlayerActionSet actions)
	{	
		Debug.LogError("Map to unknown");

		// Numbered buttons address the raw controls of unrecognised hardware; the bumpers and
		// triggers bound below add named controls to the same drift actions.
		actions.DriftLeft.AddDefaultBinding(InputControlType.Button4);
		actions.DriftLeft.AddDefaultBinding(InputControlType.Button6);
		actions.DriftRight.AddDefaultBinding(InputControlType.Button5);
		actions.DriftRight.AddDefaultBinding(InputControlType.Button7);
		
		actions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
		actions.Right.AddDefaultBinding(InputControlType.LeftStickRight);
		// One analog axis is split into two halves: 0 to 1 feeds Right and 0 to -1 feeds Left, so
		// a single axis steers both ways through Steer.
		UnknownDeviceControl unknownDeviceControl = new UnknownDeviceControl(InputControlType.Analog4, InputRangeType.ZeroToOne);
		UnknownDeviceBindingSource inputSource = new UnknownDeviceBindingSource(unknownDeviceControl);
		actions.Right.AddDefaultBinding(inputSource);
		unknownDeviceControl = new UnknownDeviceControl(InputControlType.Analog4, InputRangeType.ZeroToMinusOne);
		inputSource = new UnknownDeviceBindingSource(unknownDeviceControl);
		actions.Left.AddDefaultBinding(inputSource);
		
		actions.ThrowItem.AddDefaultBinding(InputControlType.Button2);
		actions.Break.AddDefaultBinding(InputControlType.Button1);
		actions.Boost.AddDefaultBinding(InputControlType.Button0);
		actions.Pause.AddDefaultBinding(InputControlType.Button11);

		actions.DriftLeft.AddDefaultBinding(InputControlType.LeftBumper);
		actions.DriftLeft.AddDefaultBinding(InputControlType.LeftTrigger);
		actions.DriftRight.AddDefaultBinding(InputControlType.RightBumper);
		actions.DriftRight.AddDefaultBinding(InputControlType.RightTrigger);
	}

	private static void MapToTVRemote(TR_Racer_PlayerActionSet actions)
	{
		if(CommonUtils.isAndroidTv())
		{
			actions.Boost.AddDefaultBinding(InputControlType.DPadUp);

			// Controls are shared on the remote: Action1 fires both ThrowForward and ThrowItem,
			// and DPadDown fires both ThrowBackward and ThrowItem.
			actions.ThrowForward.AddDefaultBinding(InputControlType.Action1);
			actions.ThrowBackward.AddDefaultBinding(InputControlType.DPadDown);
			
			actions.ThrowItem.AddDefaultBinding(InputControlType.Action1);
			actions.ThrowItem.AddDefaultBinding(InputControlType.DPadDown);
			
			actions.Left.AddDefaultBinding(InputControlType.DPadLeft);
			actions.Right.AddDefaultBinding(InputControlType.DPadRight);
			
			actions.Pause.AddDefaultBinding(InputControlType.Back);
			
			actions.Start.AddDefaultBinding(InputControlType.Menu);
		}
	}
	
	private static void MapToDefault(TR_Racer_PlayerActionSet actions)
	{
		Debug.LogError("Map to default");

		actions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
		actions.Left.AddDefaultBinding(InputControlType.DPadLeft);
		actions.Right.AddDefaultBinding(InputControlType.LeftStickRight);
		actions.Right.AddDefaultBinding(InputControlType.DPadRight);
		
		// Vertical stick or D-pad input picks the throw direction through ThrowDirection, and
		// Action3 throws.
		actions.ThrowBackward.AddDefaultBinding(InputControlType.LeftStickDown);
		actions.ThrowBackward.AddDefaultBinding(InputControlType.DPadDown);
		
		actions.ThrowForward.AddDefaultBinding(InputControlType.LeftStickUp);
		actions.ThrowForward.AddDefaultBinding(InputControlType.DPadUp);
		
		actions.ThrowItem.AddDefaultBinding(InputControlType.Action3);
		
		actions.Break.AddDefaultBinding(InputControlType.Action2);
		actions.Boost.AddDefaultBinding(InputControlType.Action1);
		actions.Pause.AddDefaultBinding(InputControlType.Back);
		actions.Pause.AddDefaultBinding(InputControlType.Pause);

		// On Android TV the Start action listens to Menu instead of Start.
		if(CommonUtils.isAndroidTv())
		{
			actions.Start.AddDefaultBinding(InputControlType.Menu);
		}
		else
		{
			actions.Start.AddDefaultBinding(InputControlType.Start);
		}

		actions.DriftLeft.AddDefaultBinding(InputControlType.LeftBumper);
		actions.DriftLeft.AddDefaultBinding(InputControlType.LeftTrigger);
		actions.DriftRight.AddDefaultBinding(InputControlType.RightBumper);
		actions.DriftRight.AddDefaultBinding(InputControlType.RightTrigger);
	}
}
