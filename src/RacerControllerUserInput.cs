/*
 * Turns player input into the racer control queries the base controller defines: steering, brake,
 * drift, item use, personal boost and recover. Each frame Update reads gamepad actions into flags
 * and a button steering direction. A coroutine chosen by the drift style tracks drift direction
 * across frames. The getters combine these values with on-screen HUD input and phone tilt, and
 * clear the one-shot gamepad flags as they report them. SetPlayerGamePad must run first to supply
 * the action sets and start the drift coroutine; a change of active gamepad swaps in a new racer
 * action set and restarts that coroutine.
 */
using UnityEngine;
using System.Collections;
using InControl;
using System.Collections.Generic;

public class RacerControllerUserInput : RacerController
{
	private const string USERINPUT = "UserInput";

	/// <summary>
	/// Longest gap in seconds, after steer returns to zero, that still lets a second press in the
	/// same direction count as a double tap.
	/// </summary>
	private const float doubleTapSpeed = 0.2f;

	/// <summary>
	/// Fixed key passed, together with racerType, to the tilt finetuning lookups.
	/// </summary>
	private const string deviceType = "phone";

	private TR_Racer_PlayerActionSet racerActions;

	private TR_Menu_PlayerActionSet menuActions;

	protected GamepadPlayerMapper.PlayerGamePad playerGamePad;

	private IngameHUDController hudController;

	private Coroutine driftCoroutine;

	/// <summary>
	/// Set while the throw action is held and consumed by getUseItem.
	/// </summary>
	private bool itemUseWasPressed;

	private bool personalBoostWasUsed;

	private bool personalBoostWasStopped;

	private bool breakButtonIsPressed;

	/// <summary>
	/// Button steering result of -1, 0 or 1: the latest press wins, and releasing one button while
	/// the other is held switches to the held one.
	/// </summary>
	private float buttonSteeringDir;

	/// <summary>
	/// Drift direction for button-style drift; it is nonzero only while a drift button stays held
	/// after being pressed with steer input.
	/// </summary>
	private int buttonDriftDir;

	/// <summary>
	/// Working direction of the double-tap coroutine; zero means no sequence is in progress.
	/// </summary>
	private int previousDir;

	private int doubletapDriftDir;

	private float tiltSteeringDirection;

	public RacerTypes racerType;

	/// <summary>
	/// Edge flag for getDriftPress, so that a non-button drift start is reported once until both
	/// drift directions are zero again.
	/// </summary>
	private bool noPrevDirPressed = true;

	//CAUTION!: Debugging only!
	public static RacerControllerUserInput debug_mainUserInput = null;

	/// <summary>
	/// In games that are not split-screen, subscribes to active-device changes and switches at once
	/// to the active gamepad if a player is mapped to it. The drift coroutine is restarted last, so
	/// it reads the final action set.
	/// </summary>
	public void SetPlayerGamePad (GamepadPlayerMapper.PlayerGamePad playerGamePad, TR_Racer_PlayerActionSet actions, TR_Menu_PlayerActionSet menuActions)
	{
		this.playerGamePad = playerGamePad;
		this.racerActions = actions;
		this.menuActions = menuActions;

		if(!WK_NetworkInfo.isSplitscreenGame && WonderSingleton<GamepadPlayerMapper>.Instance != null)
		{
			InputManager.OnActiveDeviceChanged += ChangeToAnotherGamepad;

			if(GamepadPlayerMapper.GamepadCount > 0 && WonderSingleton<GamepadPlayerMapper>.Instance.GetPlayerForCurrentActiveGamepad() != null)
			{
				ChangeToAnotherGamepad(InputManager.ActiveDevice);
			}
		}

		StopAllCoroutines();
		SetDriftStyle();
	}

	public void SetHUDController (IngameHUDHandler hud)
	{
		hudController = hud.hudController;
	}

	/// <summary>
	/// Stops the running drift coroutine, if any, and starts the one that matches the current drift
	/// style.
	/// </summary>
	private void SetDriftStyle ()
	{
		if(driftCoroutine != null)
		{
			StopCoroutine(driftCoroutine);
		}

		if(racerActions.DriftStyle == TR_Racer_PlayerActionSet.DriftStyles.doubleTap)
		{
			//	doubletap
			driftCoroutine = StartCoroutine(DriftByDoubleTapCo());
		}
		else
		{
			//	button
			driftCoroutine = StartCoroutine(DriftByButtonCo());
		}
	}

	/// <summary>
	/// Nothing changes when no player maps to the new active gamepad. Otherwise the old action set
	/// is returned to the previous pad, a fresh racer set is mapped for the new pad, the menu set
	/// is pointed at it, and drift restarts with the new set.
	/// </summary>
	private void ChangeToAnotherGamepad (InputDevice device)
	{
		GamepadPlayerMapper.PlayerGamePad newPlayerGamePad = WonderSingleton<GamepadPlayerMapper>.Instance.GetPlayerForCurrentActiveGamepad();
		if(newPlayerGamePad == null)
		{
			return;
		}

		playerGamePad.Return(racerActions);
		playerGamePad = newPlayerGamePad;

		racerActions = new TR_Racer_PlayerActionSet();
		racerActions.Device = playerGamePad.Gamepad;

		menuActions.Device = playerGamePad.Gamepad;

		TR_Racer_ActionMapper.MapActionsRacer(playerGamePad.Gamepad, racerActions);
		TR_Menu_ActionMapper.MapActionsMenu(menuActions);

		SetDriftStyle();
	}

	/// <summary>
	/// Returns the pad and action set to the mapper, then unsubscribes from device changes so the
	/// destroyed object receives no more callbacks.
	/// </summary>
	void OnDestroy()
	{
		if(WonderSingleton<GamepadPlayerMapper>.Instance != null)
		{
		   WonderSingleton<GamepadPlayerMapper>.Instance.Return(playerGamePad, racerActions);
		}

		InputManager.OnActiveDeviceChanged -= ChangeToAnotherGamepad;

		if(menuActions != null)
		{
			menuActions.Destroy();
		}
	}
	
	/// <summary>
	/// Tilt is sampled even during pause or countdown, so the tilt value is current when racing
	/// resumes.
	/// </summary>
	void Update ()
	{
		if(EventSystemController.Instance.IsTiltActive)
		{
			CalculateTilt();
		}

		if(IngameHUDHandler.IsPauseActive || RaceManager.instance.CountdownIsRunning)
		{
			return;
		}

		if(racerActions == null)
		{
			return;
		}

		if (racerActions.Pause.WasPressed || racerActions.Start.WasPressed || Input.GetKeyDown (KeyCode.Escape))
		{
			// The pause input is cleared after it opens the pause screen, so the same press is not
			// read again.
			racerActions.Pause.ClearInputState();
			IngameHUDHandler.EnablePauseScreen(true);
		}

		UpdateInControlInput();
	}

	private  void UpdateInControlInput()
	{
		UpdateItemThrow();
		HandleGamePadInput();
	}

	private void HandleGamePadInput()
	{
		if(racerActions == null)
		{
			return;
		}

		if(racerActions.Boost.WasPressed)
		{
			personalBoostWasUsed = true;
		}

		if(racerActions.BoostStop.WasPressed)
		{
			personalBoostWasStopped = true;
		}

		// Example: holding Left gives -1 and pressing Right gives 1; releasing Right while Left is
		// still held returns to -1, and releasing both gives 0.
		if(racerActions.SteeringStyle == TR_Racer_PlayerActionSet.SteeringStyles.buttons)
		{
			if(racerActions.Left.WasPressed)
			{
				buttonSteeringDir = -1;
			}

			if(racerActions.Right.WasPressed)
			{
				buttonSteeringDir = 1;
			}

			if(racerActions.Left.WasReleased)
			{
				if(racerActions.Right.IsPressed)
				{
					buttonSteeringDir = 1;
				}
				else
				{
					buttonSteeringDir = 0;
				}
			}

			if(racerActions.Right.WasReleased)
			{
				if(racerActions.Left.IsPressed)
				{
					buttonSteeringDir = -1;
				}
				else
				{
					buttonSteeringDir = 0;
				}
			}
		}
	}

	private bool useItemForward;

	private void UpdateItemThrow()
	{
		if(racerActions == null)
		{
			return;
		}

		// While throw is held the flag is set again each frame, and a throw direction below -0.8
		// marks the throw as backward.
		if(racerActions.ThrowItem.IsPressed)
		{
			itemUseWasPressed = useItemForward = true;

			if(racerActions.ThrowDirection.Value < -0.8f)
			{
				useItemForward = false;
			}
		}
	}

	/// <summary>
	/// On each frame that a drift button is held, steer is rounded to the nearest integer (0.7
	/// gives 1, 0.3 gives 0). A nonzero result is kept unchanged until both drift buttons are
	/// released, then it is reset to 0.
	/// </summary>
	IEnumerator DriftByButtonCo ()
	{
		buttonDriftDir = 0;

		while(true)
		{
			yield return null;

			if(racerActions == null)
			{
				continue;
			}

			if(racerActions.DriftLeft.IsPressed || racerActions.DriftRight.IsPressed)
			{
				buttonDriftDir = Mathf.RoundToInt (racerActions.Steer.RawValue);
			}

			if(buttonDriftDir == 0)
			{
				continue;
			}

			while(racerActions.DriftLeft.IsPressed || racerActions.DriftRight.IsPressed)
			{
				yield return null;
			}

			buttonDriftDir = 0;
		}
	}

	/// <summary>
	/// A double tap has three stages: steer is held one way, returns to zero, then is pressed the
	/// same way again within doubleTapSpeed seconds. Steering the opposite way at any stage drops
	/// the sequence. Example: tap right, release, and tap right again 0.1 s later sets
	/// doubletapDriftDir to 1.
	/// </summary>
	IEnumerator DriftByDoubleTapCo ()
	{
		previousDir = 0;
		doubletapDriftDir = 0;
		
		while(true)
		{
			if(racerActions == null)
			{
				yield return null;
				continue;
			}

			if(racerActions.Steer.RawValue < 0)
			{
				previousDir = -1;
			}

			if(racerActions.Steer.RawValue > 0 )
			{
				previousDir = 1;
			}

			if(previousDir == 0)
			{
				yield return null;
				continue;
			}

			float t = 0;

			while(true)
			{
				yield return null;

				if(racerActions.Steer.RawValue * previousDir < 0)
				{
					previousDir = 0;
					break;
				}

				if(racerActions.Steer.RawValue == 0)
				{
					break;
				}
			}

			if(previousDir == 0)
			{
				continue;
			}

			// The timer starts when steer returns to zero.
			t = 0;
			
			while(true)
			{
				yield return null;
				t += Time.deltaTime;
				
				// Example: 0.25 s after the release with no second tap exceeds the 0.2 s limit and
				// drops the sequence.
				if(racerActions.Steer.RawValue * previousDir < 0 || t > doubleTapSpeed)
				{
					previousDir = 0;
					break;
				}
				
				if(racerActions.Steer.RawValue * previousDir > 0)
				{
					break;
				}
			}
			
			if(previousDir == 0)
			{
				continue;
			}

			doubletapDriftDir = previousDir;

			// The drift lasts while the Left or Right action for the tapped direction stays
			// pressed; this loop reads those buttons, not Steer.
			while(previousDir < 0 && racerActions.Left.IsPressed || previousDir > 0 && racerActions.Right.IsPressed)
			{
				yield return null;
			}
			
			previousDir = 0;
			doubletapDriftDir = 0;
		}
	}

	/// <summary>
	/// Outside gamepad mode, a nonzero on-screen steering value is used when tilt is off, and the
	/// tilt value is used when tilt is on. Otherwise the gamepad's button or analog steering is
	/// used. Each result is clamped to [-1, 1].
	/// </summary>
	public override float getSteeringDirection ()
	{
		if (EventSystemController.Instance.CurrentInputType != Controltypes.GAMEPAD)
		{
			if (!EventSystemController.Instance.IsTiltActive && hudController.SteeringDir != 0)
			{
				return Mathf.Clamp(hudController.SteeringDir, -1f, 1f);
			}
			else if (EventSystemController.Instance.IsTiltActive)
			{
				return Mathf.Clamp(tiltSteeringDirection, -1f, 1f);
			}
		}
		if(racerActions == null)
		{
			return 0;
		}
		if(racerActions.SteeringStyle == TR_Racer_PlayerActionSet.SteeringStyles.buttons)
		{
			return Mathf.Clamp(buttonSteeringDir, -1f, 1f);
		}
		else
		{
			return Mathf.Clamp(racerActions.Steer.Value, -1f, 1f);
		}
	}

	/// <summary>
	/// These static accessors act on debug_mainUserInput, so that instance must be set before they
	/// are used.
	/// </summary>
	public static float debug_Sensitivity
	{
		get { return debug_mainUserInput.Sensitivity; }
		set { debug_mainUserInput.Sensitivity = value; }
	}

	public static float debug_Deadzone
	{
		get { return debug_mainUserInput.tiltDeadzone; }
		set { debug_mainUserInput.tiltDeadzone = value; }
	}

	public static float debug_Damping
	{
		get { return debug_mainUserInput.tiltDamping; }
		set { debug_mainUserInput.tiltDamping = value; }
	}

	/// <summary>
	/// Tuning values are looked up by racerType and the fixed deviceType key rather than held on
	/// this instance.
	/// </summary>
	public float Sensitivity
	{
		get { return RacerControllerUserInput_TiltFinetuning.GetSensitivity(racerType, deviceType); }
		set { RacerControllerUserInput_TiltFinetuning.SetSensitivity(racerType, deviceType, value); }
	}
	
	public float tiltDeadzone
	{
		get { return RacerControllerUserInput_TiltFinetuning.GetDeadzone(racerType, deviceType); }
		set { RacerControllerUserInput_TiltFinetuning.SetDeadzone(racerType, deviceType, value); }
	}
	
	public float tiltDamping
	{
		get { return RacerControllerUserInput_TiltFinetuning.GetDamping(racerType, deviceType); }
		set { RacerControllerUserInput_TiltFinetuning.SetDamping(racerType, deviceType, value); }
	}

	/// <summary>
	/// Takes the sideways acceleration past the deadzone, scales it by Sensitivity and clamps it,
	/// then bends the curve. Negative damping blends toward the square root of the magnitude, and
	/// positive damping blends toward its square. Example: acceleration 0.3, deadzone 0.1 and
	/// sensitivity 2 give 0.4; a damping of 0.5 gives lerp(0.4, 0.16, 0.5) = 0.28.
	/// </summary>
	void CalculateTilt()
	{
		if(!EventSystemController.Instance.IsTiltActive)
		{
			return;
		}

		float currentAcceleration = 0f;
		currentAcceleration = Input.acceleration.x;

		// Subtracting the deadzone makes the output rise from 0 at the deadzone edge instead of
		// jumping.
		if(currentAcceleration > tiltDeadzone)
			tiltSteeringDirection = (currentAcceleration - tiltDeadzone);
		else if(currentAcceleration < -tiltDeadzone)
			tiltSteeringDirection = (currentAcceleration + tiltDeadzone);
		else
			tiltSteeringDirection = 0f;

		tiltSteeringDirection *= Sensitivity;
		tiltSteeringDirection = Mathf.Clamp(tiltSteeringDirection, -1f, 1f);

		if(tiltDamping < 0)
		{
			tiltSteeringDirection = Mathf.Lerp(tiltSteeringDirection, Mathf.Sign(tiltSteeringDirection) * Mathf.Sqrt(Mathf.Abs(tiltSteeringDirection)), Mathf.Abs(tiltDamping));
		}
		else
		{
			tiltSteeringDirection = Mathf.Lerp(tiltSteeringDirection, Mathf.Sign(tiltSteeringDirection) * Mathf.Pow(tiltSteeringDirection, 2), tiltDamping);
		}
	}

	public override bool getBrake ()
	{
		if(racerActions == null)
		{
			return hudController.Braking;
		}

		// The HUD brake and the gamepad brake both count.
		return racerActions.Break.IsPressed || hudController.Braking;
	}

	/// <summary>
	/// A HUD request takes priority and gives its own direction; otherwise a pending gamepad press
	/// is consumed once. The out value holds the last gamepad direction even when false is
	/// returned.
	/// </summary>
	public override bool getUseItem (PickUpItem item, out bool forward)
	{
		forward = useItemForward;

		if(hudController.TryUsingItem)
		{
			forward = hudController.TryUsingItemForward;
			return true;
		}

		if(itemUseWasPressed)
		{
			itemUseWasPressed = false;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The HUD flag is reported as it stands without being cleared here, while the gamepad flag is
	/// cleared on read so that one press gives one true.
	/// </summary>
	public override bool getUsePersonalBoost ()
	{
		if(hudController.PersonalBoostWasUsed)
		{
			return true;
		}

		if(personalBoostWasUsed)
		{
			personalBoostWasUsed = false;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Same pattern as getUsePersonalBoost: the HUD flag is left as is, and the gamepad flag is
	/// cleared on read.
	/// </summary>
	public override bool getStopPersonalBoost ()
	{
		if(hudController.PersonalBoostWasStoped)
		{
			return true;
		}

		if(personalBoostWasStopped)
		{
			personalBoostWasStopped = false;
			return true;
		}
		
		return false;
	}

	public override bool getRecover ()
	{
		return racerActions == null ? false : racerActions.Recover.WasPressed;
	}

	/// <summary>
	/// A HUD double-tap direction overrides gamepad input; otherwise the value comes from whichever
	/// drift coroutine matches the style.
	/// </summary>
	public override int getDriftDirection ()
	{
		if(hudController.DoubletapDriftDir != 0)
		{
			return hudController.DoubletapDriftDir;
		}

		if(racerActions == null)
		{
			return 0;
		}

		if(racerActions.DriftStyle == TR_Racer_PlayerActionSet.DriftStyles.doubleTap)
		{
			return doubletapDriftDir;
		}
		else
		{
			return buttonDriftDir;
		}
	}

	/// <summary>
	/// In gamepad button-drift mode, returns true on the frame a drift button goes down. Otherwise
	/// returns true once when either double-tap direction becomes nonzero, then false until both
	/// are zero again.
	/// </summary>
	public override bool getDriftPress ()
	{
		if(EventSystemController.Instance.CurrentInputType == Controltypes.GAMEPAD && racerActions != null && racerActions.DriftStyle == TR_Racer_PlayerActionSet.DriftStyles.button)
		{
			return racerActions.DriftLeft.WasPressed || racerActions.DriftRight.WasPressed;
		}
		else
		{
			if(noPrevDirPressed && (doubletapDriftDir != 0 || hudController.DoubletapDriftDir != 0))
			{
				noPrevDirPressed = false;
				return true;
			}
			else if(doubletapDriftDir == 0 && hudController.DoubletapDriftDir == 0)
			{
				noPrevDirPressed = true;
			}
			
			return false;
		}
	}

	public override bool getUseSpecialItem ()
	{
		return false;
	}
}
