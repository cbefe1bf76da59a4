/*
 * Keeps a single persistent controller that tracks whether menus are driven by touch or by gamepad
 * and wires InControl menu actions into the input module. Awake keeps the first instance, builds
 * the default action set and installs it, then picks gamepad with a permanent lock on Android TV,
 * or touch elsewhere. Update then switches the type when touches or gamepad input appear. Each
 * switch saves the type to the loaded profile, toggles gamepad navigation and raises
 * OnSwitchToGamepad or OnSwitchToTouch. A temporary lock freezes the reported device and disables
 * the component, which stops Update. OverrideMenuInput and ReenableDefaultMenuInput swap which
 * action set feeds the module.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using InControl;

using System;

public class EventSystemController : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; the static members read device state through it.
	/// </summary>
	private static   EventSystemController _i;
			         Controltypes          currentInputType;
			         /// <summary>
			         /// The device IsGamepad reports while any lock is held, captured when the lock
			         /// is taken.
			         /// </summary>
			         Controltypes          foreverOrTempInputDevice;  //hack, sorry
			         bool                  tiltActive = false;

			         WK_InControlInputModule		inputModule;
			         TR_Menu_PlayerActionSet		menuActions;
			         TR_Menu_PlayerActionSet		overrideMenuActions;
			
			         bool                   _lockedForever; 	//hack als je hele spel op 1 device moet laten draaien
			         bool                   _lockedTemporarily; //hack als het tijdelijk moet kunnen
			
			         /// <summary>
			         /// Last value given to ToggleGamePadNavigation; it is reapplied to whichever
			         /// action set gets installed.
			         /// </summary>
			         bool                   navigatable;


	/* Public:
	 * 
	 * -----------------------------------------------------------------------
	 */
	
	public event Action OnSwitchToGamepad;
	public event Action OnSwitchToTouch;
    
	/* Static Properties:
     * 
     * ------------------------------------------------------------------------
	 */

	public static EventSystemController Instance
	{
		get{ return _i;}
	}

	public static bool IsGamepad
	{
		get
		{
			// With no instance yet, IsGamepad reports false.
			if(_i == null){
				return false;
			}
			// While locked, the captured device wins over any later switch.
			if(_i.IsCurrentlyLocked){
				return _i.foreverOrTempInputDevice == Controltypes.GAMEPAD;
			}
			else{
				return _i.currentInputType == Controltypes.GAMEPAD;
			}
		}
	}

	public static bool IsRemoteCurrentlyUsed
	{
		get
		{
			return GamepadPlayerMapper.IsRemote(InputManager.ActiveDevice);
		}
	}

    /* Properties:
     * 
     * ------------------------------------------------------------------------
     */

    public bool IsCurrentlyLocked
			{
				get
				{
					return _lockedForever || _lockedTemporarily;
				}
			}
			
			public Controltypes CurrentInputType
			{
				get
				{
					return currentInputType;
				}
				// Every assignment also writes the type into the loaded profile and saves it, so
				// each switch persists.
				private set
				{
					currentInputType = value;
                    Profile.LoadedProfile.controlType = value;
                    Profile.Save();
				}
			}
	
			public bool IsTiltActive
			{
				get
				{
					return tiltActive;
				}
			}
	

			/// <summary>
			/// Only the profile's stored type changes; currentInputType is left as it was.
			/// </summary>
			public void TiltEnabled()
			{
				tiltActive = true;
                Profile.LoadedProfile.controlType = Controltypes.TILT;
                Profile.Save();
            }
	
			public void TiltDisabed()
			{
				tiltActive = false;
                // Stores GAMEPAD in the profile whatever device is actually in use.
                Profile.LoadedProfile.controlType = Controltypes.GAMEPAD; 
                Profile.Save();
            }

			public WK_InControlInputModule InputModule
			{
				get
				{
					return inputModule;
				}
			}
	
			public TR_Menu_PlayerActionSet MenuActions
			{
				get
				{
					return menuActions;
				}
			}

    /* Flow:
     * 
     * -------------------------------------------------------------------
     */
    
			void Awake()
			{
				if(_i == null){
					_i = this;
				}
				// hack om het aan staan te houden, zolang er 1 instance in de scene staat
				else {
					// Only this component is destroyed; the duplicate skips the rest of the setup.
					Destroy(this);
					return;
				}
		
				// The module on the same GameObject must exist, since ReenableDefaultMenuInput
				// writes to it.
				inputModule = this.GetComponent<WK_InControlInputModule>();
		
				menuActions = new TR_Menu_PlayerActionSet();
				TR_Menu_ActionMapper.MapActionsMenu(menuActions);
		
				// Installs the default set while navigatable is still false, so menu actions stay
				// disabled until a gamepad switch enables them.
				ReenableDefaultMenuInput();
		
				DontDestroyOnLoad(gameObject);
		
                // The gamepad switch runs before the lock, so the lock captures GAMEPAD as the
                // device.
                if(Ralrenix.CommonUtils.isAndroidTv()){
					SwitchToGamepad();
					LockInputDeviceForever();
				}
				else {
					SwitchToTouch();
				}

                Profile.LoadProfiles();

                // A saved tilt preference is reapplied once profiles are loaded.
                if(Profile.LoadedProfile.controlType == Controltypes.TILT) {
                    TiltEnabled();
                }

		}
			
			void LockInputDeviceForever()
			{
				_lockedForever = true;
				// Captures the type current at lock time, so the switch must come first.
				foreverOrTempInputDevice = currentInputType;
			}
			
			public void ToggleInputDeviceLock(bool locked)
			{
				// A permanent lock can't be lifted or replaced by a temporary one.
				if(_lockedForever){
					return;
				}
				
				_lockedTemporarily = locked;
				if(locked) {
					foreverOrTempInputDevice = currentInputType;
				}
                // Disabling the component stops Update from switching devices; unlocking enables
                // it again.
                enabled = !locked;
			}
			
			public void ToggleGamePadNavigation(bool enable)
			{
				// While locked, the navigation state is left unchanged.
				if(IsCurrentlyLocked){
					return;
				}
				if(menuActions == null){
					return;
				}
		
				// The value is remembered so that a later set swap applies the same state.
				menuActions.Enabled = navigatable = enable;
		
				if(overrideMenuActions != null){
					overrideMenuActions.Enabled = enable;
				}
			}
	
			public void ReenableDefaultMenuInput()
			{
				// With the override dropped, later navigation toggles reach only the default set.
				overrideMenuActions = null;
		
				inputModule.SubmitAction = menuActions.Submit;
				inputModule.CancelAction = menuActions.Cancel;
				inputModule.MoveAction = menuActions.Move;
		
				menuActions.Enabled = navigatable;
			}
	
			public void OverrideMenuInput(TR_Menu_PlayerActionSet actionSet)
			{
				// A null set is ignored and the current binding stays.
				if(actionSet == null){
					return;
				}
		
				overrideMenuActions = actionSet;
		
				inputModule.SubmitAction = overrideMenuActions.Submit;
				inputModule.CancelAction = overrideMenuActions.Cancel;
				inputModule.MoveAction = overrideMenuActions.Move;
		
				overrideMenuActions.Enabled = navigatable;
			}
		
			void OnDestroy()
			{
				if(menuActions != null){
					menuActions.Destroy();
				}
		
				if(inputModule == null){
					return;
				}
		
				inputModule.SubmitAction = null;
				inputModule.CancelAction = null;
				inputModule.MoveAction = null;
			}

            void Update()
			{
				// Android TV never switches automatically; the lock taken in Awake stands.
				if(Ralrenix.CommonUtils.isAndroidTv()){
					return;
				}
		
				// Touch is checked first, so when touch and gamepad input arrive in the same
				// frame, touch wins.
				if(currentInputType != Controltypes.TOUCH && Input.touchCount > 0){
					SwitchToTouch();
				}
				else if(currentInputType != Controltypes.GAMEPAD && GetGamepadButtonsPressed()){
					SwitchToGamepad();
				}
				}

            /* API:
     * 
     * -------------------------------------------------------------------
     */
		
			bool GetGamepadButtonsPressed()
			{
				// Any button press or left-stick change on the active device this frame counts as
				// gamepad use.
				return InputManager.ActiveDevice.AnyButton.WasPressed || InputManager.ActiveDevice.LeftStick.HasChanged;
			}
			
			public static void DeselectButton()
			{
				// Skips the change while the EventSystem is already in the middle of a selection.
				if(EventSystem.current.alreadySelecting){
					return;
				}
		
				EventSystem.current.SetSelectedGameObject(null);
			}
			
			public static void SelectButton(GameObject button)
			{
				if(EventSystem.current.alreadySelecting){
					return;
				}
		
				EventSystem.current.SetSelectedGameObject(button);
			}
			
			public static GameObject GetSelectedButton()
			{
				if(EventSystem.current == null){
					return null;
				}
		
				return EventSystem.current.currentSelectedGameObject;
			}
			
			public void SwitchToGamepad()
			{
				if(currentInputType == Controltypes.GAMEPAD){
					return;
				}
		
				Debug.LogWarning(typeof(EventSystemController)+" switched to gamepad".Bold().Green());
		
				// The type is stored before navigation is enabled; the toggle does nothing while a
				// lock is held.
				CurrentInputType = Controltypes.GAMEPAD;
				ToggleGamePadNavigation(true);

                if (OnSwitchToGamepad != null)
                {
                    OnSwitchToGamepad();
                }
			}
		
			public void SwitchToTouch()
			{
				// Tilt counts as touch here, so touches while tilt is active leave the type alone.
				if(currentInputType == Controltypes.TOUCH || currentInputType == Controltypes.TILT){
					return;
				}
		
				Debug.LogWarning(typeof(EventSystemController)+"switched to touch".Bold().Red());
		
				// Navigation is turned off before the type changes, the reverse of the order in
				// SwitchToGamepad.
				ToggleGamePadNavigation(false);
				CurrentInputType = Controltypes.TOUCH;

                if (OnSwitchToTouch != null)
                {
                    OnSwitchToTouch();
                }
            }
		}
