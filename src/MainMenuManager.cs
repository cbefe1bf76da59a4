/*
 * Runs the main menu as a state machine in which each State maps to one root GameObject through
 * GetMainObjectForState. ChangeState queues requests in newStateStack, and the EnterState
 * coroutine works through them one at a time: it fades out and hides the current root, runs any
 * setup for the new state, then shows the new root and waits for its fade-in. stateStack is the
 * back-navigation history: forward moves push the state being left, moves flagged goBack push
 * nothing, and Click_Back pops the newest entry. isChangingState and blockScreen hold off input
 * while a transition runs. The static enterState picks the first screen after the scene loads.
 * Button handlers write race settings into RaceManager's raceSetupVO and start rounds or
 * networking through WK_NetworkHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralrenix;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine.EventSystems;
using UnityEngine.Networking;

/// <summary>
/// Scene singleton: Awake registers the newest instance and OnDestroy clears it, so the static Load
/// can tell whether the menu scene is already open.
/// </summary>
public class MainMenuManager : MonoBehaviour {
	private const string ACHIEVEMENT_UNLOCK_STRING = "4641";

	/// <summary>
	/// currentState starts at none, the enum default, so the first transition pushes nothing onto
	/// the history.
	/// </summary>
	private enum State {
		none,
		waitForTouch,
		OBS_createProfile,
		startScreen,
		introScreen,
		profileCreation,
		profileSelection,
		inAppPurchase,
		highscoreScreen,
		creditsScreen,
		mainMenu,
		options,
		settings,
		loadTrack,
		speedSelection,
		characterEditor,
		levelSelect,
		modeSelect,
		network_welcome,
		network_join,
		network_startServer,
		network_lobby,
		network_loading,
		guideAndManual
	}

	/// <summary>
	/// One queued transition request; goBack true means the state being left is not pushed onto
	/// stateStack.
	/// </summary>
	private class NewStateStackItem {
		public State newState;
		public bool goBack;
	}

	[SerializeField]
	private GUIElementAnimator backButton;

	/// <summary>
	/// Animators of the most recently entered root, filled by GetAllAnimators; ExitCurrentState
	/// fades these out, so they must belong to the screen currently shown.
	/// </summary>
	private GUIElementAnimator[] activeElements = new GUIElementAnimator[0];
	/// <summary>
	/// History used as a stack: the last element is where Click_Back goes next.
	/// </summary>
	private List<State> stateStack = new List<State>();
	/// <summary>
	/// Used as a FIFO queue: EnterState always takes index 0, so requests run in the order they
	/// were made.
	/// </summary>
	private List<NewStateStackItem> newStateStack = new List<NewStateStackItem>();
	private static MainMenuManager instance;

	public static MainMenuManager Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// The setter does nothing when RaceManager.instance is null; the getter reads it directly.
	/// </summary>
	public RaceSetupVO raceSetupVO {
		get {
			return RaceManager.instance.raceSetupVO;
		}
		set {
			if (RaceManager.instance == null) {
				return;
			}
			RaceManager.instance.raceSetupVO = value;
		}
	}

	/// <summary>
	/// Active while a transition runs; Update and BackButtonActive ignore Escape and Cancel while
	/// it is shown.
	/// </summary>
	public GameObject blockScreen;
	private State currentState;
	/// <summary>
	/// True when no profile exists; it hides submenu buttons and makes Click_StartGame go to
	/// profile creation instead of starting.
	/// </summary>
	private bool firstTime = false;

	private WK_InControlInputModule menuInputModule;
	/// <summary>
	/// Set for the whole run of EnterState; ChangeState starts a new coroutine only when it is
	/// false, otherwise the running loop picks up the queued request.
	/// </summary>
	private bool isChangingState = false;

	/// <summary>
	/// Static, so it survives scene reloads: Load writes it before the menu scene loads and Awake
	/// and Start read it.
	/// </summary>
	private static State enterState = State.waitForTouch;

	#region waitForTouch
	[SerializeField]
	private GameObject waitForTouch_main;
	#endregion

	#region profile
	[SerializeField]
	private GameObject profile_main;
	[SerializeField]
	private Text profile_nameField;
	[SerializeField]
	private Text profile_nameFieldPlaceholder;

	[SerializeField]
	private LayoutElement keyboardSpace;
	/// <summary>
	/// Handle of the keyboard watcher started when profileCreation is entered; ExitCurrentState
	/// stops it.
	/// </summary>
	private Coroutine checkKeyboardVisibility;
	#endregion

	#region submenu
	[SerializeField]
	private GameObject submenuAndroidScreen_main;
	[SerializeField]
	private GameObject submenuIOSScreen_main;

	/// <summary>
	/// Set in Start to the iOS submenu root and returned for State.startScreen.
	/// </summary>
	private GameObject submenuScreen_main;
	#endregion

	#region more apps
	[SerializeField]
	private MoreAppsViewControllerGUI moreAppsController;
	#endregion

	#region android guide button
	[SerializeField]
	private GameObject androidGuideButton;
	#endregion

	#region introScreen
	[SerializeField]
	private GameObject introScreen_main;
	[SerializeField]
	private GameObject startScreenButton;
	#endregion

	#region settings
	[SerializeField]
	private GameObject settings_main;

	[SerializeField]
	private MainMenuControlOverviewPanel fullscreenControlOverviewPanel;
	#endregion

	#region highscoreScreen
	[SerializeField]
	private GameObject highscoreScreen_main;
	#endregion

	#region creditsScreen
	[SerializeField]
	private GameObject creditsScreen_main;
	#endregion

	#region mainMenu
	[SerializeField]
	private GameObject mainMenu_main;
	#endregion

	#region profileCreation
	[SerializeField]
	private GameObject profileCreation_main;
	[SerializeField]
	private InputField input;
	[SerializeField]
	private GameObject inputPlaceholder;
	/// <summary>
	/// Set when the special profile name is entered and consumed by the next profile creation,
	/// which then unlocks all achievements.
	/// </summary>
	private bool unlockAchievements;
	#endregion

	#region profileSelection
	[SerializeField]
	private GameObject profileSelection_main;
	#endregion

	#region inAppPurchase
	[SerializeField]
	private GameObject inAppPurchase_main;
	#endregion

	#region settings
	[SerializeField]
	private GameObject options_main;
	#endregion


	#region championship
	[SerializeField]
	private GameObject championship_main;
	[SerializeField]
	private DropdownMenu championship_dropdown;
	#endregion

	#region selectRaceMode
	[SerializeField]
	private GameObject modeselect_main;
	[SerializeField]
	private GameObject TimeTrialButton;
	[SerializeField]
	private GameObject cupSelectionButton;
	#endregion

	#region levelselect
	[SerializeField]
	private GameObject levelselect_main;
	#endregion

	#region CharacterEditor
	[SerializeField]
	private GameObject characterEditor_main;

	#endregion

	#region Network

	[SerializeField]
	private GameObject net_welcome_main;

	[SerializeField]
	private GameObject net_loading_main;

	[SerializeField]
	private Text net_loading_text;

	[SerializeField] private CharacterEditorRacerPreview defaultRacer;

	[SerializeField]
	private GameObject net_joinGame_main;

	[SerializeField]
	private GameObject net_startserver_main;

	[SerializeField]
	private GameObject net_lobby_main;

	[SerializeField]
	private Text net_lobby_readyText;
	/// <summary>
	/// Handle of the running lobby countdown so EndNetworkCountdown can stop it.
	/// </summary>
	private Coroutine countdown;
	#endregion

	void Awake(){
		// Profiles are loaded only when no other manager is registered; OnDestroy clears instance,
		// so each fresh scene load reloads them.
		if(instance == null){
			Profile.LoadProfiles();
		}

		WK_NetworkInfo.currentState = WK_NetworkInfo.NetworkStates.disconnected;

		instance = this;

		// The default entry value is turned into the main menu: on a first launch enterState is
		// waitForTouch and becomes mainMenu here.
		if(enterState == State.waitForTouch){
			enterState = State.mainMenu;
		}


		// Without a loaded profile the entry state is overridden: zero saved profiles leads to
		// profile creation with firstTime set, otherwise to the profile picker.
		if(!Profile.IsProfileLoaded){
			if(Profile.AllProfiles.Count == 0){
				firstTime = true;
				enterState = State.profileCreation;
			}else{
				enterState = State.profileSelection;
			}
		}

		// keeps the screen from turning off after specified time
		Screen.sleepTimeout = 180;
	}

	/// <summary>
	/// Runs as a coroutine so the white quad is drawn for a frame before the loading screen is
	/// hidden and the first state is entered.
	/// </summary>
	IEnumerator Start(){
		submenuScreen_main = submenuIOSScreen_main;

		androidGuideButton.SetActive(false);

		yield return StartCoroutine(Toolbox.DrawWhiteQuadForFrames(1));

		if(LoadingScreen.instance != null) {
			LoadingScreen.instance.Deactivate();
		}

		// The back button starts hidden and non-interactive; UpdateBackbutton shows it once
		// history exists.
		if(RaceManager.instance == null){
			Debug.LogError("RaceManager is null but should not be null");
		}else{
			backButton.FadeOut();
			backButton.GetComponent<Button>().interactable = false;
			SoundManager.instance.ChangeMusic(Sounds.Music.mainMenu);
		}

		
		Debug.Log(enterState);

		// Returning from a race straight to level select pre-fills the history, so Back walks
		// levelSelect, speedSelection, modeSelect, characterEditor, then mainMenu.
		if(enterState == State.levelSelect){
			stateStack.Add(State.mainMenu);
			stateStack.Add(State.characterEditor);
			stateStack.Add(State.modeSelect);
			stateStack.Add(State.speedSelection);
		}

		// currentState is still none here, so this first transition pushes nothing even though
		// goBack is false.
		ChangeState(enterState, false);

		// Input-device switch callbacks are skipped on Android TV; OnDestroy removes them under
		// the same condition.
		if (!CommonUtils.isAndroidTv() && EventSystemController.Instance != null) {
			EventSystemController.Instance.OnSwitchToGamepad += OnSwitchToGamepadCallback;
			EventSystemController.Instance.OnSwitchToTouch += OnSwitchToTouchCallback;
		}

	}

	private void OnSwitchToGamepadCallback() {
		SelectButtonOfTheScreen();
		UpdateBackbutton();
		refreshSettingsScreen();
	}

	private void OnSwitchToTouchCallback() {
		EventSystemController.DeselectButton();
		UpdateBackbutton();
		refreshSettingsScreen();
	}
	
	/// <summary>
	/// Polled every frame for Escape and the gamepad Cancel action.
	/// </summary>
	void Update(){
		if (EventSystemController.Instance == null) {
			return;
		}

		//handle back button
		if (Input.GetKeyDown(KeyCode.Escape) && stateStack.Count == 0 && !WK_AlertViewManager.Instance.IsScreenActive
			&& !LoadingScreen.loadingScreenIsActive && !blockScreen.activeSelf) {
			Application.Quit();
		}
		// Back input goes first to the parental gate, then to a cancelable loading screen, then to
		// the more-apps view, and only otherwise pops the menu history; guideAndManual ignores it.
		if(BackButtonActive()){
			if (WKParentalGate.Instance != null && WKParentalGate.Instance.isVisible) {
				WKParentalGate.Instance.closeParentalGate();
			} else if (LoadingScreen.instance != null && LoadingScreen.instance.IsVisible && LoadingScreen.instance.IsDeactivatable) {
				LoadingScreen.instance.Click_Disable();
			} else if (moreAppsController.isViewVisible) {
				moreAppsController.TouchExit();
				SelectButtonOfTheScreen();
			}else if(currentState != State.guideAndManual){
				Click_Back();
			}
		}
	}
	/// <summary>
	/// Back counts only with history to return to and no transition running; on platforms other
	/// than Android it also needs gamepad input or the open more-apps view.
	/// </summary>
	private bool BackButtonActive(){
		return (EventSystemController.Instance.MenuActions.Cancel.WasPressed || Input.GetKeyDown(KeyCode.Escape))
			&& stateStack.Count > 0
			&& !isChangingState
			&& !blockScreen.activeSelf 
			&& (Application.platform == RuntimePlatform.Android || EventSystemController.IsGamepad || moreAppsController.isViewVisible)
			&& !WK_AlertViewManager.Instance.IsScreenActive
			&& !fullscreenControlOverviewPanel.gameObject.activeSelf
			&& LoadingScreen.loadingScreenIsInactiveOrCanBeCanceled;
	}

	/// <summary>
	/// The on-screen back button exists for touch input only; gamepad users use Cancel instead.
	/// </summary>
	public bool ShouldBackbuttonBeVisible() {
		return !EventSystemController.IsGamepad && stateStack.Count > 0 && currentState != State.guideAndManual 
			&& !fullscreenControlOverviewPanel.gameObject.activeSelf
			&& !(LoadingScreen.instance != null && LoadingScreen.instance.IsVisible);
	}

	/// <summary>
	/// The button's interactable flag records whether it is shown, so a fade plays only when
	/// visibility actually changes and repeated calls do nothing.
	/// </summary>
	public void UpdateBackbutton(){
		if (backButton.GetComponent<Button>().interactable) {
			if(!ShouldBackbuttonBeVisible()){
				backButton.GetComponent<Button>().interactable = false;
				backButton.FadeOut();
			}
		} else {
			if(ShouldBackbuttonBeVisible()){
				backButton.GetComponent<Button>().interactable = true;
				backButton.FadeIn();
			}
		}
	}

	/// <summary>
	/// Only enqueues the request; two quick clicks both get queued and the second runs after the
	/// first has finished fading in.
	/// </summary>
	void ChangeState(State newState, bool goBack = false){
		NewStateStackItem stackItem = new NewStateStackItem();
		stackItem.newState = newState;
		stackItem.goBack = goBack;

		newStateStack.Add(stackItem);

		// this != null uses Unity's destroyed-object check, so no coroutine is started on a
		// manager that is already destroyed.
		if(!isChangingState && this != null){
			StartCoroutine(EnterState());
		}
	}

	/// <summary>
	/// Drains the request queue, holding isChangingState and blockScreen for the whole run so
	/// nothing else starts a transition meanwhile.
	/// </summary>
	IEnumerator EnterState(){
		isChangingState = true;
		blockScreen.SetActive(true);

		while(newStateStack.Count > 0){
			NewStateStackItem stackItem = newStateStack[0];
			State newState = stackItem.newState;
			newStateStack.RemoveAt(0);

			// A request for the screen already shown is dropped without any fade.
			if(newState == currentState){
				continue;
			}
			
			//End previous state
			if(!stackItem.goBack &&
				currentState != State.none){
				stateStack.Add(currentState);
			}
			
			// The old root is faded out and deactivated before the new one is set up.
			yield return StartCoroutine(ExitCurrentState());

			GameObject stateMain = GetMainObjectForState(newState);
			// States without a root end the coroutine here, and later queued requests are not
			// taken from the queue in this run.
			if(stateMain == null){
				switch(newState){
				case State.guideAndManual:					
					// Cleared before showing the gate so the gate's callbacks can start a new
					// transition; passing loads HelpScene, cancelling returns to the start screen.
					isChangingState = false;
					currentState = newState;
					WKParentalGate.Show("MainMenu_Canvas", ()=>{
						Debug.Log("ACCESSED PARENTAL LAYER".Green());
						AutoFade.LoadScenePredefinedColorFade("HelpScene", 0.5f, 0.5f, AutoFade.LoadingScreenType.StandardLoadingScreen, true);
					},()=>{
						Click_StartScreen();
					});

					SelectButtonOfTheScreen();
					break;
				}
				UpdateBackbutton();
				yield break;
			}
			
			switch(newState){
			case State.profileCreation:
				input.text = string.Empty;

				// A z of -1 is the unset marker of keyboardSpaceInitialPosition, so the panel's
				// original position is captured once and restored on every entry, undoing a raise
				// left by an earlier visit.
				if(keyboardSpaceInitialPosition.z == -1.0f) {
				    keyboardSpaceInitialPosition = keyboardSpace.transform.parent.transform.localPosition;
				}
				keyboardSpace.transform.parent.transform.localPosition = keyboardSpaceInitialPosition;

				checkKeyboardVisibility = StartCoroutine(CheckKeyboardVisibility());
				break;
			case State.characterEditor:
			break;
			case State.startScreen:

				// The start screen resets the race setup, stops any network session, and makes
				// mainMenu the only history entry, so Back leads to the main menu.
				raceSetupVO = new RaceSetupVO();
				if (WK_NetworkHandler.instance != null) {
					WK_NetworkHandler.instance.ShutDownNetwork(false);
				}

				// On a first launch the submenu's buttons and profile button are hidden because
				// there is no profile yet.
				if(firstTime){
					submenuScreen_main.transform.FindChild("Buttons").gameObject.SetActive(false);
					submenuScreen_main.transform.FindChild("ProfileButton").gameObject.SetActive(false);
				}else{
					TextLocalization.LoadLanguage(CommonUtils.getLanguage());
					WK_AchievementManager achievementManager = WK_AchievementManager.Instance();
					achievementManager.updateAchievements(false);
				}

				stateStack.Clear();
				stateStack.Add(State.mainMenu);
			break;
			case State.introScreen:
				if (WK_NetworkHandler.instance != null) {
					WK_NetworkHandler.instance.ShutDownNetwork(false);
				}

				if(firstTime){
					startScreenButton.SetActive(false);
				}else{
					TextLocalization.LoadLanguage(CommonUtils.getLanguage());
					WK_AchievementManager achievementManager = WK_AchievementManager.Instance();
					achievementManager.updateAchievements(false);
				}

				// The intro screen becomes a history root, so Back is unavailable there.
				stateStack.Clear();
			break;
			case State.settings:
				// Waits a single frame when no profile is loaded and then continues either way.
				if(Profile.LoadedProfile == null){
					yield return null;
				}
			break;
			// The main menu is always a root: network shut down, input-device lock from
			// Click_Splitscreen released, rotation unlocked, race setup emptied and history
			// cleared.
			case State.mainMenu:
				if (WK_NetworkHandler.instance != null) {
					WK_NetworkHandler.instance.ShutDownNetwork(false);
				}

				TextLocalization.LoadLanguage(CommonUtils.getLanguage());
				WK_AchievementManager.Instance().updateAchievements(true);
				WK_AchievementManager.Instance().updateAchievements(false);

				EventSystemController.Instance.ToggleInputDeviceLock(false);

				Screen.orientation = ScreenOrientation.AutoRotation;

				raceSetupVO = RaceSetupVO.CreateEmpty();
				stateStack.Clear();
			break;
			case State.modeSelect:
				// Time trial is offered only for single-device offline play.
				TimeTrialButton.SetActive( !WK_NetworkInfo.isNetworkGame && !WK_NetworkInfo.isSplitscreenGame);
			break;
			case State.network_lobby:
				// check if the connection is connected
				if (Application.internetReachability == NetworkReachability.NotReachable) {
					// if not present
					WK_AlertViewManager.Instance.AlertNoNetworkConnection(NoNetworkConnectionCallback);
				}
			break;
			case State.network_loading:
				LoadingScreen.instance.ActivateConnectingScreen();
			break;
			case State.levelSelect:
			break;
			case State.network_welcome:
			break;
			case State.network_join:
			break;
			case State.network_startServer:
			break;
			}
			
			// GetAllAnimators also activates the root; currentState changes only after setup, so
			// setup code above still sees the previous state.
			GetAllAnimators(stateMain);
			stateMain.SetActive(true);
			currentState = newState;
		
			// Waits for the longest fade-in among the screen's animators; level select uses its
			// UGUIFader coroutine instead.
			if(currentState != State.levelSelect){
				yield return new WaitForSeconds(TriggerAllAnimators(true));
			}else{
				//Waiting for guielement UGUIFader
				yield return StartCoroutine(stateMain.GetComponent<UGUIFader>().FadeInCoroutine());
			}
		}

		// One frame later the default button is chosen, unless an alert view currently holds the
		// selection.
		yield return null;

		//update currentselected item on each scene
		if(EventSystem.current.currentSelectedGameObject == null || !(EventSystem.current.currentSelectedGameObject).transform.IsChildOf(WK_AlertViewManager.Instance.transform)){
			SelectButtonOfTheScreen();
		}
		
		UpdateBackbutton();
		isChangingState = false;

		blockScreen.SetActive(false);
	}

	/// <summary>
	/// Public wrapper so callbacks and input switches can start the delayed selection.
	/// </summary>
	public void SelectButtonOfTheScreen() {
		StartCoroutine(SelectButtonOfTheScreenCo());
	}

	private IEnumerator SelectButtonOfTheScreenCo() {
		// The 0.35 second delay lets the new screen's fade-in settle before a button is selected.
		yield return new WaitForSeconds(0.35f);
		
		// With touch input only the character editor, also used for the lobby, selects a button;
		// other screens keep no selection.
		if (!EventSystemController.IsGamepad) {
			if (currentState == State.characterEditor || currentState == State.network_lobby) {
				characterEditor_main.GetComponent<Menu_CharacterEditor>().SelectFirstButton();
				Debug.Log("selecting first button of Menu_CharacterEditor");
			}
			yield break;
		}

		// For gamepad input the order is parental gate, then guide (nothing), loading screen
		// (nothing), alert continue button, then the current screen.
		if (WKParentalGate.Instance != null && WKParentalGate.Instance.isVisible) {
			Debug.Log("ParentalGame is visible");
			EventSystemController.SelectButton(WKParentalGate.Instance.getButton1().gameObject);
			yield break;
		} else if (currentState == State.guideAndManual) {
			yield break;
		}
		
		if (LoadingScreen.instance.IsVisible) {
			Debug.Log("Loading screen is visible");
			yield break;
		}

		Button firstSelectedButton = null;
		if (WK_AlertViewManager.Instance.IsScreenActive) {
			firstSelectedButton = WK_AlertViewManager.Instance.GetContinueButton().GetComponent<Button>();
		} else {
			if (currentState == State.characterEditor || currentState == State.network_lobby) {
				Debug.Log("Currentstate is charactereditor or network_lobby");
				characterEditor_main.GetComponent<Menu_CharacterEditor>().SelectFirstButton();
				yield break;
			}
			if (currentState == State.profileSelection) {
				yield break;
			}
			bool trackButtonSelected = false;
			// In knockout, single-match and time-trial modes the first track button is preferred
			// when it is unlocked.
			if (currentState == State.levelSelect) {
				if (raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace || raceSetupVO.gameMode == RaceSetupVO.GameMode.SingleMatch || raceSetupVO.gameMode == RaceSetupVO.GameMode.TimeTrial) {
					if (!levelselect_main.GetComponent<LevelSelectionManager>().trackButtons.GetChild(0).GetComponent<WK_UIButton>().IsLocked()) {
						firstSelectedButton = levelselect_main.GetComponent<LevelSelectionManager>().trackButtons.GetChild(0).GetComponent<WK_UIButton>();
						trackButtonSelected = true;
					}
				}
			}
			if (!trackButtonSelected) {
				Button[] buttons = GetMainObjectForState(currentState).GetComponentsInChildren<Button>(false);
				// Fallback when every button is locked: the first active button is kept even
				// though it is locked.
				firstSelectedButton = GetMainObjectForState(currentState).GetComponentInChildren<Button>(false);
				for(int i = 0; i < buttons.Length; i++){
					// && binds tighter than ||, so a button is skipped when its achievement lock
					// is unmet or its purchase lock is unmet.
					if(buttons[i].GetComponent<WK_BtAchievementLockAddon>() != null && !WK_AchievementManager.Instance().IsAchieved(buttons[i].GetComponent<WK_BtAchievementLockAddon>().lockKey, raceSetupVO)
						|| buttons[i].GetComponent<WK_BtPurchaseLockAddon>() != null && !WK_AchievementManager.Instance().IsPurchased(buttons[i].GetComponent<WK_BtPurchaseLockAddon>().lockKey)){
						continue;
					}else{
						firstSelectedButton = buttons[i];
						break;
					}
				}
			}
		}
		// A screen with no active buttons gives the focus to the back button.
		if(firstSelectedButton == null){
			EventSystemController.SelectButton(backButton.gameObject);
		}else{
			EventSystemController.SelectButton(firstSelectedButton.gameObject);
		}
	}
	
	/// <summary>
	/// Screen-less states have nothing to hide, so exiting them returns at once.
	/// </summary>
	IEnumerator ExitCurrentState(){
		GameObject stateMain = GetMainObjectForState(currentState);
		if(stateMain == null){
			yield break;
		}
		
		switch(currentState){
		case State.profileCreation:
			// The keyboard watcher loops forever, so it must be stopped when leaving profile
			// creation.
			StopCoroutine(checkKeyboardVisibility);
			break;
		case State.characterEditor:
			break;
		case State.settings:
			// Leaving settings saves the profile, so changes persist whichever way the screen is
			// left.
			Profile.Save();
			break;
		case State.network_lobby:
			break;
		case State.network_loading:
			LoadingScreen.instance.Deactivate();
			break;
		case State.levelSelect:
			yield return StartCoroutine(GetMainObjectForState(currentState).GetComponent<UGUIFader>().FadeOutCoroutine());
			break;
		default:
			break;
		}
		
		// Other screens fade out the animators collected when they were entered and wait for the
		// longest one.
		if(currentState != State.levelSelect){
			//Trigger animations
			yield return new WaitForSeconds(TriggerAllAnimators(false));
		}
		
		stateMain.SetActive(false);

		yield return null;
	}
	
	/// <summary>
	/// speedSelection shares championship_main; none, guideAndManual, loadTrack and any unlisted
	/// value give null, which EnterState treats as a screen-less state.
	/// </summary>
	GameObject GetMainObjectForState(State state){
		switch(state){
		case State.none:
			return null;
			
		case State.waitForTouch:
			return waitForTouch_main;
			
		case State.OBS_createProfile:
			return profile_main;

		case State.startScreen:
			return submenuScreen_main;
			
		case State.introScreen:
			return introScreen_main;
			
		case State.highscoreScreen:
			return highscoreScreen_main;
			
		case State.creditsScreen:
			return creditsScreen_main;
			
		case State.mainMenu:
			return mainMenu_main;
			
		case State.profileCreation:
			return profileCreation_main;
			
		case State.profileSelection:
			return profileSelection_main;
			
		case State.inAppPurchase:
			return inAppPurchase_main;

		case State.options:
			return options_main;
			
		case State.settings:
			return settings_main;
			
		case State.guideAndManual:
			return null;
			
		case State.loadTrack:
			return null;
			
		case State.speedSelection:
			return championship_main;
			
		case State.network_join:
			return net_joinGame_main;
			
		case State.network_lobby:
			return net_lobby_main;
			
		case State.network_startServer:
			return net_startserver_main;
			
		case State.network_welcome:
			return net_welcome_main;
		
		case State.network_loading:
			return net_loading_main;
			
		case State.characterEditor:
			return characterEditor_main;
			
		case State.levelSelect:
			return levelselect_main;
		case State.modeSelect:
			return modeselect_main;
		}

		return null;
	}
	
	void GetAllAnimators(GameObject main){
		// Activation must come first because GetComponentsInChildren without includeInactive skips
		// inactive objects.
		main.SetActive(true); //activate
		activeElements = main.GetComponentsInChildren<GUIElementAnimator>();
	}
	
	
	/// <summary>
	/// Returns the longest duration reported by the animators: durations 0.3, 0.5 and 0.2 give 0.5,
	/// and an empty array gives 0, so no wait follows.
	/// </summary>
	float TriggerAllAnimators(bool fadeIn){
		float longestDuration = 0.0f;
		foreach(GUIElementAnimator a in activeElements){
			// Destroyed animators compare equal to null in Unity and are skipped.
			if(a == null){
				Debug.Log("a is null");
				continue;
			}
			
			float duration = 0.0f; //animation length
			if(fadeIn){
				duration = a.FadeIn();
			}else{
				duration = a.FadeOut();
			}
			
			longestDuration = longestDuration < duration ? duration : longestDuration;
		}
		
		
		return longestDuration;
	}
	
	public void Click_waitForTouchButton() {
		if(!Profile.IsProfileLoaded){
			ChangeState(State.OBS_createProfile);
		}else{
			ChangeState(State.mainMenu);
		}
	}

	public void Click_SaveProfile() {
		Profile.CreateAccount(profile_nameField.text);
		ChangeState (State.mainMenu);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	/// <summary>
	/// Polls the on-screen keyboard and tweens the input panel's parent to local y 50 when it
	/// appears and back to the saved y when it hides.
	/// </summary>
	private IEnumerator CheckKeyboardVisibility() {
		float time = 0f;

		bool buttonIsUp = false;
		bool tweening = false;
		while(true) {
			// While a tween runs the loop only waits, so no second tween starts on the same
			// transform.
			if(tweening){
				yield return new WaitForSeconds(0.1f);
				continue;
			}

			if(TouchScreenKeyboard.visible && !buttonIsUp) {
				tweening = true;
				keyboardSpace.transform.parent.transform.DOLocalMoveY(50.0f, 0.7f, false).SetEase(Ease.InOutCirc).OnComplete(()=>{
					// buttonIsUp changes only on completion; a killed tween just clears tweening,
					// so the move is tried again on the next pass.
					buttonIsUp = true;
					tweening = false;
				})
				.OnKill(()=>{
					tweening = false;
				});
			} else if(!TouchScreenKeyboard.visible && buttonIsUp) {
				tweening = true;
				keyboardSpace.transform.parent.transform.DOLocalMoveY(keyboardSpaceInitialPosition.y, 0.5f, false).SetEase(Ease.InOutCirc).OnComplete(()=>{
					buttonIsUp = false;
					tweening = false;
				})
				.OnKill(()=>{
					tweening = false;
				});
			} else {
				yield return new WaitForSeconds(0.05f);
			}
		}
	}

	/// <summary>
	/// A z of -1 marks the position as not yet captured.
	/// </summary>
	private Vector3 keyboardSpaceInitialPosition = new Vector3(-1f, -1f, -1f);

	/// <summary>
	/// A new profile that has not played the tutorial gets it once, with the flag saved first so it
	/// will not repeat.
	/// </summary>
	public void Click_StartGame(){
		if(firstTime){
			ChangeState(State.profileCreation);
		}else if(!Profile.LoadedProfile.playedTutorial){
			Profile.LoadedProfile.playedTutorial = true;
			Profile.Save();
			StartTutorial(Profile.AllProfiles.Count);
		}else{
			ChangeState(State.mainMenu);
			SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
		}
	}

	private void StartTutorial(int profileNumber){
		// With more than one profile the player is asked first; accepting calls the parameterless
		// StartTutorial, declining opens the main menu. One profile starts it directly.
		if(profileNumber > 1){ //Upgrading to split screen mode
			WK_AlertViewManager.Instance.AlertPlayTutorial(StartTutorial,()=>{
				Debug.Log("No tutorial");
				ChangeState(State.mainMenu);
			});
		}else{
			StartTutorial(); //single player game
		}
	}

	public void Click_Highscore(){
		ChangeState (State.highscoreScreen);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void OpenGameCenter() {
		// The action returned by WK_ApplicationFocusToggle.CreateInstance is passed as the
		// callback run when the leaderboard finishes.
		Action endTaskActions = WK_ApplicationFocusToggle.CreateInstance(EventSystemController.Instance.ToggleGamePadNavigation);
		WK_GameCenter.ShowLeaderBoard(WK_GameCenterFactory.CreateVOList(), endTaskActions);
	}

	public void OpenGameCenterAchievementsUI() {
		Action endTaskActions = WK_ApplicationFocusToggle.CreateInstance(EventSystemController.Instance.ToggleGamePadNavigation);
		WK_GameCenter.ShowAchievementUI(endTaskActions);
	}

	public void Click_Shop(){
		ChangeState(State.inAppPurchase);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_Settings(){
		ChangeState(State.settings);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_Credits(){
        ChangeState(State.creditsScreen);
        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}
	
	public void Click_Profile(){
		ChangeState(State.profileSelection);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_GuideAndManual(){
		
		// The guide needs internet access; without it only an alert is shown.
		if(Application.internetReachability == NetworkReachability.NotReachable){
			WK_AlertViewManager.Instance.AlertNoNetworkConnection();
		}else{
			ChangeState(State.guideAndManual);
			SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
		}
	}

	public void Click_StartScreen() {
		// The loading screen is closed first, since this is also the parental gate's cancel
		// callback.
		LoadingScreen.instance.Click_Disable();
		ChangeState (State.startScreen);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	/// <summary>
	/// Deletes the loaded profile and sends the player to profile creation (none left) or profile
	/// selection.
	/// </summary>
	public void ResetProfileCallback(){
		Profile.DeleteProfile(Profile.LoadedProfile);
		
		if(Profile.AllProfiles.Count == 0){
			firstTime = true;
			ChangeState(State.profileCreation);
		}else{
			ChangeState(State.profileSelection);
		}

		// Cleared after ChangeState because EnterState runs synchronously up to its first yield
		// and has already pushed the old state, so this removes it and the profile screen becomes
		// the root.
		stateStack.Clear();
	}

	public void refreshSettingsScreen() {
		settings_main.GetComponent<Menu_Options> ().Refresh ();
	}

	public void Click_Options() {
		ChangeState(State.options);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}
	/// <summary>
	/// Two-step confirm: the first press focuses the input and submits to it, the second press,
	/// with the input focused, uses the entered name.
	/// </summary>
	public void Click_ConfirmProfile(){ 		//Enter plus/Speichern button pressed
		if(EventSystem.current.currentSelectedGameObject != input.gameObject) {
			EventSystemController.SelectButton(input.gameObject);
			ExecuteEvents.Execute(input.gameObject, null, ExecuteEvents.submitHandler);
			inputPlaceholder.SetActive(false);
		}else{
			inputPlaceholder.SetActive(true);

			// An empty name is ignored and nothing is created.
			if(input.text == string.Empty){
				return;
			}

			// The special name replaces the input text, flags unlockAchievements and shows an
			// alert whose callback calls this method again.
			if(profile_nameField.text == ACHIEVEMENT_UNLOCK_STRING){ //secret profilename
				input.text = "MIRABEL";
				WK_AlertViewManager.Instance.AlertUnlockedAllAchievements(Click_ConfirmProfile);
				unlockAchievements = true;
			}else{
				blockScreen.SetActive(true);
				// The creation root is hidden directly, outside the state machine, behind the
				// block screen.
				profileCreation_main.SetActive(false);
				Profile.CreateAccount(profile_nameField.text);
				if(unlockAchievements){
					unlockAchievements = false;
					WK_AchievementManager.Instance().UnlockAllAchievements();
				}
				SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);

				// firstTime must be cleared before Click_StartGame, which otherwise would route
				// straight back to profile creation.
				if(firstTime){
					firstTime = false;
				}
				
				Click_StartGame();
			}
		}
	}

	public void OnNameChange() {
		// Keeps the entered name in upper case on every edit.
		input.text = input.text.ToUpper();
	}

	public void Click_CreateProfile(){
		ChangeState(State.profileCreation);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_SelectionProfile(Profile.PlayerProfile profile){
		Profile.LoadedProfile = profile;
		ChangeState(State.mainMenu);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.select);
	}

	public void Click_Championship() {
		//Single player championship
		if(isChangingState){return;}
		WK_NetworkHandler.instance.InitializeNetwork();
		WK_NetworkHandler.instance.StartLocalServer();
		raceSetupVO.networkType = WK_NetworkInfo.NetworkTypes.singleplayer;
		
		ChangeState(State.characterEditor);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_Splitscreen() {
		// On Android TV split screen needs two gamepads; elsewhere fewer than two means sideways
		// touch split screen, with a notice when exactly one gamepad is connected.
		if (CommonUtils.isAndroidTv()) {
			if(GamepadPlayerMapper.GamepadCount < 2){
				WK_AlertViewManager.Instance.AlertNoGamepadWasFound();
				return;
			}
		} else {
			if (GamepadPlayerMapper.GamepadCount <= 1) {
				if (GamepadPlayerMapper.GamepadCount == 1) {
					WK_AlertViewManager.Instance.AlertOnlyOneController();
				}
				EventSystemController.Instance.TiltDisabed();
				EventSystemController.Instance.SwitchToTouch();
				RaceManager.instance.raceSetupVO.isSidewaysSplitscreen = true;
			} else {
				EventSystemController.Instance.SwitchToGamepad();
				RaceManager.instance.raceSetupVO.isSidewaysSplitscreen = false;
			}

			// Locks the chosen input device; entering the main menu releases the lock again.
			EventSystemController.Instance.ToggleInputDeviceLock(true);

			//set uihandler orientation rotation
			if (RaceManager.instance.raceSetupVO.isSidewaysSplitscreen) {
				if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft) {
					Screen.orientation = ScreenOrientation.LandscapeLeft;
				} else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
					Screen.orientation = ScreenOrientation.LandscapeRight;
				} else {
					Screen.orientation = ScreenOrientation.LandscapeLeft;
				}
			}
		}

		StartSplitscreen();

	}

	private void StartSplitscreen() {
		//Local multiplayer(splitscreen) championship
		if(isChangingState){return;}
		WK_NetworkHandler.instance.InitializeNetwork();
		WK_NetworkHandler.instance.StartLocalServer();
		raceSetupVO.networkType = WK_NetworkInfo.NetworkTypes.splitScreen;

		ChangeState(State.characterEditor);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_ChangeProfile(){
		profile_nameFieldPlaceholder.text = Profile.LoadedProfile.PlayerName;
		// OBS_createProfile shows profile_main with the current name as placeholder.
		ChangeState(State.OBS_createProfile);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_Start50ccLevel(){
		// Each speed button stores its speed and moves on to track selection.
		raceSetupVO.raceSpeed = RaceSpeed.ccm50;
		ShowLevelSelect();
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_Start100ccLevel(){
		raceSetupVO.raceSpeed = RaceSpeed.ccm100;
		ShowLevelSelect();
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_Start150ccLevel(){
		raceSetupVO.raceSpeed = RaceSpeed.ccm150;
		ShowLevelSelect();
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_Start200ccLevel(){
		raceSetupVO.raceSpeed = RaceSpeed.ccm200;
		ShowLevelSelect();
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}
	//select mode
	public void Click_Cup() {
		raceSetupVO.gameMode = RaceSetupVO.GameMode.Cup;
		raceSetupVO.spawnAI = true;
		raceSetupVO.spawnItemBoxes = true;
		ChangeState(State.speedSelection);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_Single(){
		raceSetupVO.gameMode = RaceSetupVO.GameMode.SingleMatch;
		raceSetupVO.spawnAI = true;
		raceSetupVO.spawnItemBoxes = true;
		ChangeState(State.speedSelection);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_KO(){
		raceSetupVO.gameMode = RaceSetupVO.GameMode.koRace;
		raceSetupVO.spawnAI = true;
		raceSetupVO.spawnItemBoxes = true;
		ChangeState(State.speedSelection);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_Time(){
		raceSetupVO.gameMode = RaceSetupVO.GameMode.TimeTrial;
		// Time trial is the one mode without AI racers and item boxes.
		raceSetupVO.spawnAI = false;
		raceSetupVO.spawnItemBoxes = false;
		ChangeState(State.speedSelection);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	private void ShowLevelSelect(){
		ChangeState(State.levelSelect);

	}

	/// <summary>
	/// Cup mode starts the cup's first course at once; other modes only store the cup and stay on
	/// level select. playSound false keeps it silent.
	/// </summary>
	public void Click_SelectCup(int _cup, bool playSound = true) {
		raceSetupVO.cupID = _cup;
		if(raceSetupVO.gameMode == RaceSetupVO.GameMode.Cup) {
			Click_SelectLevel(1);
		}
		if(playSound){
			SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.select);
		}
	}

	public void Click_SelectLevel(int _level){

		// Input is blocked here and this method does not release it.
		blockScreen.SetActive(true);
		EventSystemController.DeselectButton ();

		CupSetup setup = raceSetupVO.cup;
		// _level is 1-based: level 1 reads courses[0].
		Courses c = setup.courses[_level - 1];
		raceSetupVO.raceTrack = c;
		if(WK_NetworkInfo.isNetworkGame){ //needed for next server request to inform clients
			// In network games a waiting screen appears; cancelling it stops waiting for players
			// and restores the back button and selection.
			LoadingScreen.instance.ActivateWaitingScreen(true, ()=>{
				Racer_ServerManager.instance.BreakWaitingForPlayer();
				UpdateBackbutton();
				SelectButtonOfTheScreen();
			});
			if(EventSystemController.IsGamepad) {
				EventSystemController.DeselectButton();
			}
			UpdateBackbutton();
		}

		StartGameround(raceSetupVO);

		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.start);
	}

	public static void StartGameround(RaceSetupVO setup) {
		WK_NetworkHandler.instance.StartGameround(setup);
	}

	public void DisableBlockScreen(){
		blockScreen.SetActive(false);
	}

	public void Click_CharacterEditor(){
		ChangeState(State.characterEditor);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void CharacterWasChosen(){
		ChangeState(State.modeSelect);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.racerSelect);
	}

	/// <summary>
	/// Starts a local single-player server and replaces the race setup with a tutorial round: cup
	/// 0, its first course, single match at 50cc, no AI.
	/// </summary>
	public void StartTutorial(){
		WK_NetworkHandler.instance.InitializeNetwork();
		WK_NetworkHandler.instance.StartLocalServer();
		raceSetupVO.networkType = WK_NetworkInfo.NetworkTypes.singleplayer;

		RaceSetupVO setup = new RaceSetupVO();
		setup.cupID = 0;
		setup.raceTrack = setup.cup.courses[0];
		setup.gameMode = RaceSetupVO.GameMode.SingleMatch;
		setup.isTutorialGame = true;
		setup.spawnAI = false;
		setup.raceSpeed = RaceSpeed.ccm50;

		RaceManager.instance.raceSetupVO = setup;

		StartGameround(setup);
	}

	public void Click_Multiplayer (){
		if(isChangingState){return;}

		// The multiplayer info is shown once per profile and saved; the alert's callback calls
		// this method again, which then continues past this check.
		if(!Profile.LoadedProfile.showedMultiplayerInfo){
			Profile.LoadedProfile.showedMultiplayerInfo = true;
			Profile.Save();
			WK_AlertViewManager.Instance.AlertMultiplayerInfo(Click_Multiplayer);
			return;
		}

		// Network events are subscribed here and removed in UnregisterFromNetwork, which OnDestroy
		// and a network shutdown also call.
		WK_NetworkManager.onStartHost += OnStartHost;
		WK_NetworkManager.onClientConnected += OnClientConnected;
		WK_NetworkManager.onNetworkShutdown += OnNetworkShutdown;
		WK_NetworkManager.onPlayerCreated += OnPlayerCreated;
		WK_NetworkManager.onPlayerDestroyed += OnPlayerDestroyed;
		WK_NetworkManager.onClientDisconnect += OnClientDisconnect;
		WK_NetworkManager.onClientStartGameroundLoadscene += OnStartGameround;

		// Outside a running network game this sets up LAN play, shows the connecting screen and
		// starts LAN discovery.
		if(WK_NetworkInfo.isNetworkGame == false){
			raceSetupVO.networkType = WK_NetworkInfo.NetworkTypes.LAN;
			ChangeState (State.network_loading);

			WK_NetworkAchievementManager.Spawn();
			WK_NetworkHandler.instance.InitializeNetwork();
			WK_NetworkHandler.instance.StartLanGameDiscovery();
			SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
		}
	}

	public void OnNetworkShutdown(){
		UnregisterFromNetwork();
	}

	void OnStartHost(){ //server
		// goBack true keeps the connecting screen out of the history, so Back from the lobby skips
		// it.
		ChangeState (State.network_lobby, true);
	}

	void OnClientConnected(NetworkConnection conn){ //server and client
		ChangeState(State.network_lobby, true);
	}
		
	void OnPlayerCreated(WK_NetworkPlayer player) { //server and client
	}

	void OnPlayerDestroyed(WK_NetworkPlayer player){ //player was destroyed
	}

	void OnClientDisconnect(NetworkConnection conn){ //client (server has this information too)
		// After losing the connection input is unblocked and the connecting screen is entered
		// again.
		blockScreen.SetActive(false);
		LoadingScreen.instance.Deactivate();
		ChangeState(State.network_loading);
	}

	void OnStartGameround(){
		// Blocks menu input while the round's scene loads.
		blockScreen.SetActive(true);
	}
	
	public void Network_ConnectedToLAN(){
		ChangeState (State.network_lobby, true);
	}

	public void Click_Disconnect() {
		WK_NetworkHandler.instance.ShutDownNetwork(false);

		Disconnected();
	}

	/// <summary>
	/// Stops listening to network events and returns to the previous screen.
	/// </summary>
	public void Disconnected () {
		UnregisterFromNetwork();
		Click_Back();
	}

	void UnregisterFromNetwork() {
		// Removing a handler that was never added leaves a C# event unchanged, so this is harmless
		// when Click_Multiplayer never subscribed.
		WK_NetworkManager.onStartHost -= OnStartHost;
		WK_NetworkManager.onClientConnected -= OnClientConnected;
		WK_NetworkManager.onNetworkShutdown -= OnNetworkShutdown;
		WK_NetworkManager.onPlayerCreated -= OnPlayerCreated;
		WK_NetworkManager.onPlayerDestroyed -= OnPlayerDestroyed;
		WK_NetworkManager.onClientDisconnect -= OnClientDisconnect;
		WK_NetworkManager.onClientStartGameroundLoadscene -= OnStartGameround;
	}

	public void Click_JoinGame() {
		//You can only connect to another open game:
		if(WK_NetworkInfo.isNetworkGame){
			return;
		}
		
		ChangeState(State.network_join);
	}

	public void Click_StartServer() {
		//You can only start a server if you are not already playing in a server
		if(WK_NetworkInfo.isNetworkGame){
			return;
		}

		ChangeState(State.network_lobby);
	}


	public void Click_CreateServer(){
		Click_EnterLobby();
	}

	public void Click_EnterLobby(){
		ChangeState(State.network_lobby, true);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
	}

	public void Click_StartMultiplayerRace() {
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
		if(!WK_NetworkInfo.isServer) { //only server is allowed to continue!
			return;
		}
	}
	
	/// <summary>
	/// Returns false only when a server has at most one connected player; otherwise the local
	/// player is marked ready and true is returned.
	/// </summary>
	public bool Click_Ready(){
		if(WK_NetworkInfo.isServer){
			if(WK_NetworkInfo.connectedPlayerCount <= 1) {
				WK_AlertViewManager.Instance.AlertWaitForMorePlayers();
				return false;
			}
		}

		WK_NetworkPlayer.primaryLocalPlayer.IsReady = true;

		// The server goes on to mode selection; a client hides the editor and waits, and
		// cancelling that wait clears ready and restores the editor.
		if (WK_NetworkInfo.isServer) {
			ChangeState(State.modeSelect);
			SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
			return true;
		}

		GetMainObjectForState(State.characterEditor).SetActive(false);
		LoadingScreen.instance.ActivateWaitingScreen(true, () => {
			WK_NetworkPlayer.primaryLocalPlayer.IsReady = false;
			SelectButtonOfTheScreen();
			GetMainObjectForState(State.characterEditor).SetActive(true);
			UpdateBackbutton();
		});
		
		if(EventSystemController.IsGamepad) {
			EventSystemController.DeselectButton();
		}

		UpdateBackbutton();
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.start);
		return true;
	}

	public void StartNetworkCountdown(int countdownFrom){
		countdown = StartCoroutine(NetworkCountdownCo(countdownFrom));
	}

	/// <summary>
	/// Counts down once per second: starting at 3 it shows "3...", "2...", "1..." and then "GO!"; 0
	/// or less shows "GO!" at once.
	/// </summary>
	IEnumerator NetworkCountdownCo(int currentCount) {
		while(currentCount>0){
			net_lobby_readyText.text = currentCount + "...";
			currentCount--;
			yield return new WaitForSeconds(1);
		}
		net_lobby_readyText.text = "GO!";
	}

	/// <summary>
	/// After stopping, the label offers the opposite of the player's ready state.
	/// </summary>
	public void EndNetworkCountdown() {
		if(countdown == null){return;}
		StopCoroutine(countdown); 
		if(WK_NetworkPlayer.primaryLocalPlayer.IsReady){
			net_lobby_readyText.text = "Cancel...";
		}else{
			net_lobby_readyText.text = "READY!";
		}
	}

	public void NoNetworkConnectionCallback() {
		Click_Back();
	}
	
	/// <summary>
	/// Pops the newest history entry and enters it with goBack so it is not pushed again.
	/// </summary>
	public void Click_Back(){
		EventSystemController.DeselectButton();

		if(stateStack.Count > 0){
			// ChangeState may run EnterState up to its first yield right here, but a goBack move
			// pushes nothing, so the following RemoveAt still removes the intended entry. With
			// empty history only the sound plays.
			ChangeState(stateStack[stateStack.Count - 1], true);
			stateStack.RemoveAt(stateStack.Count - 1);
		}
		
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.back);
	}

	void OnDestroy(){
		// Clearing instance lets Load reload the menu scene and lets the next Awake reload
		// profiles.
		instance = null;
		StopAllCoroutines();

		if (!CommonUtils.isAndroidTv() && EventSystemController.Instance != null) {
			EventSystemController.Instance.OnSwitchToGamepad -= OnSwitchToGamepadCallback;
			EventSystemController.Instance.OnSwitchToTouch -= OnSwitchToTouchCallback;
		}

		// Static network events would otherwise keep calling this destroyed manager.
		UnregisterFromNetwork();
	}

	/// <summary>
	/// Static so a race scene can return to the menu; the scene is loaded only when no menu
	/// instance exists. goBackToTrackSelect enters the level select instead of the main menu.
	/// </summary>
	public static void Load(bool goBackToTrackSelect = false){
		Debug.Log("Called Main Menu Load");
		if(RaceManager.instance != null){
			RaceManager.instance.ResetVariables();
		}

		// With a menu already open only enterState changes, and it takes effect on the next menu
		// scene load.
		enterState = goBackToTrackSelect ? State.levelSelect : State.mainMenu;

		if(Instance == null){
			// The scene is loaded with zero fade durations and the standard loading screen.
			AutoFade.LoadScenePredefinedColorFade("MainMenu", 0, 0, AutoFade.LoadingScreenType.StandardLoadingScreen, false);
		}
	}
}
