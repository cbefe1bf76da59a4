using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;


public class WK_HUDScreenManager : WK_BasicScreenManager 
{
	#region properties

	private static WK_HUDScreenManager _i;
	public static WK_HUDScreenManager instance
	{
		get{return _i;}
	}

	private RectTransform menuParent;
	
	[Header("Pause Menu Screens")]
	[SerializeField]
	public WK_BasicHUDMenu pauseScreen;

	[SerializeField]
	public WK_BasicHUDMenu optionsScreen;
	
	[Header("Race Finished Screens")]
	[SerializeField]
	public WK_BasicHUDMenu rankingScreen;

	[SerializeField]
	public WK_BasicHUDMenu scoreScreen;
	
	[SerializeField]
	public WK_BasicHUDMenu cupScreen;
	
	[SerializeField]
	public WK_BasicHUDMenu victoryScreen;

	[SerializeField] 
	public WK_BasicHUDMenu timeTrialScreen;

	[Header("Cinematics")]
	[SerializeField]
	public WK_CinematicBorders cinematicBorders;

	#endregion

	#region monobehaviour

	/// <summary>
	/// Singleton; the last manager to wake wins.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();

		_i = this;
		this.menuParent = transform.FindChild("ModalMenues").GetComponent<RectTransform>();
		// Each screen is hidden through HideScreen so its blur and HUD requests are released, not
		// just deactivated.
		foreach (WK_BasicHUDMenu screen in menuParent.gameObject.GetComponentsInChildren<WK_BasicHUDMenu>())
		{
			HideScreen(screen);
		}
		
		// spawn far away so it isnt visible in the menu that opens at the start of the scene
		transform.position = Vector3.up * 2000;
	}

	private void OnDestroy()
	{
		// HideScreen still runs after this, so every screen field must be assigned or it throws.
		if (_i == this) _i = null;

		// deactivate all screens: (only needs to be done once per game)
		HideScreen(pauseScreen);
		HideScreen(optionsScreen);
		HideScreen(rankingScreen);
		HideScreen(scoreScreen);
		HideScreen(cupScreen);
		HideScreen(victoryScreen);
		HideScreen(timeTrialScreen);
		HideScreen(cinematicBorders);
	}

	private void Start()
	{
		if (Application.isEditor && EventSystem.current == null)
		{
			// enable the menus for designers to edit them properly
			transform.FindChild("ModalMenues").gameObject.SetActive(true);
			// delete eventsystem if its still in the scene
			EventSystem eventsystem = GetComponentInChildren<EventSystem>();
			if (eventsystem != null)
			{
				eventsystem.transform.parent = null;
			}
		}
	}
	
	protected override void OnEnable()
	{
		base.OnEnable ();

		// The canvas must render through the particle camera so menus draw in screen-space camera
		// mode.
		this.GetComponent<Canvas>().worldCamera = ParticleCamera.camera;
		this.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}

	#endregion
	
	#region actions
	
	public void Click_Exit()
	{
		RaceManager.instance.ExitGameround();
	}
	
	
	/// <summary>
	/// Passing null starts the race-finished sequence. Passing a screen advances: ranking, then cup
	/// (Cup mode only), then score, then victory, next cup race or exit. The time-trial screen
	/// leads to score.
	/// </summary>
	public void Click_NextScreen(WK_BasicHUDMenu _currentScreen)
	{
		if (_currentScreen != null)
		{
			// The score screen stays visible while the next screen or race loads.
			if (!LeaveScreenActive(_currentScreen))
			{
				HideScreen(_currentScreen);
			}
		}
		else
		{
			IngameHUDHandler.CompletlyDisableAllHUDs();

			// The HUD is already disabled here, so a tutorial ends with no screen at all.
			if (RaceManager.instance.raceSetupVO.isTutorialGame) return; // nothing should popup in tutorial

			// deactivate any other split screen racer cameras
			if (WK_NetworkInfo.isSplitscreenGame)
			{
				RacerFollowCam.ActivateOneWinnerCam();
			}

			// the first screen is all wildly different, so we need these do split the activation logic to a more specific place
   			if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.TimeTrial) // time trial activates a different race finished screen
			{
				ShowScreen(timeTrialScreen);
			}
			else
			{
				ShowScreen(rankingScreen);
			}

			return;
		}
		// screens always pop up in a specific order:
		
		// rankung is the first screen for every race. it can only jump to the next screen
		if (_currentScreen == rankingScreen)
		{
			if (WK_NetworkInfo.isServer)
			{
				// since the player has been skipped at the last screen, we need to make sure the array gets set correctly here:
				TrackManager.instance.LetAllRacersWinInCurrentOrder();
			}

			if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.Cup)
			{
				ShowScreen(cupScreen);
			}
			else
			{
				ShowScreen(scoreScreen);
			}
		}
		else if (_currentScreen == cupScreen)
		{
			ShowScreen(scoreScreen);
		}
		else if (_currentScreen == scoreScreen)
		{
			if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.Cup)
			{
				if (RaceManager.instance.raceSetupVO.lastRaceInCup)
				{
					// in the last race of a cup:
					HideScreen(_currentScreen);
					ShowScreen(victoryScreen);
				}
				else
				{
					StartNextCupRace();
				}
			}
			else
			{
				// in all other gamemodes the race score screen exits the gameround:
				Click_Exit();
			}
		}
		else if (_currentScreen == timeTrialScreen)
		{
			if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.TimeTrial)
			{
				ShowScreen(scoreScreen);
			}
			// if more than one game mode uses the timetrial screen this needs to be changed
			else
			{
				Click_Exit();
			}
		}
		else if (_currentScreen == victoryScreen)
		{
			Click_Exit();
		}
	}

	private void StartNextCupRace()
	{
		if (WK_NetworkInfo.isServer)
		{
			Racer_ServerManager.instance.StartNextCupRace(RaceManager.instance.raceSetupVO);
		}
		else
		{
			// Clients only wait for the server to start the next race.
			if (LoadingScreen.instance != null)
			{
				LoadingScreen.instance.ActivateWaitingScreen(false);
			}
		}
	}

	private void StartNextRandomSingleMatch()
	{
		Debug.Log("SingleMatch");
		RaceSetupVO setup = RaceManager.instance.raceSetupVO;

		// preset cup and racetrack ids!
		SetRandomAchievedRaceTrack(setup);


		if (WK_NetworkInfo.isServer)
		{
			Racer_ServerManager.instance.StartNextSingleRace(setup);
		}
		else
		{
			if (LoadingScreen.instance != null)
			{
				LoadingScreen.instance.ActivateWaitingScreen(false);
			}
		}
	}

	/// <summary>
	/// Shuffle-bag of track ids: each achieved track is drawn once before any repeats. Static, so
	/// the bag persists across rounds.
	/// </summary>
	private static List<int> currentAvailableTrackIDs = new List<int>(); 
	private static List<int> totalAvailableTrackIDs = new List<int>();
	private static List<int> lastAvailableTotalTrackIDs = new List<int>();

	private void SetRandomAchievedRaceTrack(RaceSetupVO setup)
	{
		GetAllAchievedTracks(setup, totalAvailableTrackIDs);
		// Only the count is compared, so newly achieved tracks are appended to the bag without
		// refilling it.
		if (lastAvailableTotalTrackIDs.Count != totalAvailableTrackIDs.Count)
		{
			Debug.Log("There must be a new Track available, old Count is: " + lastAvailableTotalTrackIDs.Count + "new Count is: " + totalAvailableTrackIDs.Count);

			for (int i = 0; i < totalAvailableTrackIDs.Count; i++)
			{
				if (!lastAvailableTotalTrackIDs.Contains(totalAvailableTrackIDs[i]))
				{
					currentAvailableTrackIDs.Add(totalAvailableTrackIDs[i]);
					Debug.Log("Added Track with ID: " + totalAvailableTrackIDs[i]);
				}
			}
			lastAvailableTotalTrackIDs.Clear();
			lastAvailableTotalTrackIDs.AddRange(totalAvailableTrackIDs);
		}

		if (currentAvailableTrackIDs.Count <= 0)
		{
			currentAvailableTrackIDs.AddRange(totalAvailableTrackIDs);
			Debug.Log("Randomization has used up all Tracks that can be driven, resetting to all available tracks");
		}
		// With no achieved tracks, track id 0 is used.
		int trackID = 0;
		if (currentAvailableTrackIDs.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, currentAvailableTrackIDs.Count);
			trackID = currentAvailableTrackIDs[index];
			currentAvailableTrackIDs.RemoveAt(index);
		}


		// Four tracks per cup, e.g. id 6 gives cup 1; the id itself indexes Courses.allCourses.
		setup.cupID = trackID / 4;
		setup.raceTrackID = trackID;
		Debug.Log("PICKING CUP: " + setup.cupID + " WITH TRACK: " + setup.raceTrackID);
	}
					   
	/// <summary>
	/// Overwrites setup.cupID while collecting ids; SetRandomAchievedRaceTrack sets it again
	/// afterwards.
	/// </summary>
	private void GetAllAchievedTracks(RaceSetupVO setup, List<int> allTracks)
	{
		allTracks.Clear();
		// check if cup is achieved
		if (WK_AchievementManager.Instance().IsAchieved(AchievmentLock.cup_claire, setup))
		{
			setup.cupID = 0;
			GetAchievedTracks(setup, allTracks);

		}
		// check if cup is achieved
		if (WK_AchievementManager.Instance().IsAchieved(AchievmentLock.cup_baboo, setup))
		{
			setup.cupID = 1;
			GetAchievedTracks(setup, allTracks);
		}
		return;
	}

	private void GetAchievedTracks(RaceSetupVO setup, List<int> availableTrackIDs)
	{
		// Track ids are cupID*4 plus the track index 0 to 3.
		int baseID = setup.cupID * 4;
		

		if (WK_AchievementManager.Instance().IsAchieved(AchievmentLock.racetrack_01, setup))
		{
			availableTrackIDs.Add(0 + baseID);
		}
		if (WK_AchievementManager.Instance().IsAchieved(AchievmentLock.racetrack_02, setup))
		{
			availableTrackIDs.Add(1 + baseID);
		}
		if (WK_AchievementManager.Instance().IsAchieved(AchievmentLock.racetrack_03, setup))
		{
			availableTrackIDs.Add(2 + baseID);
		}
		if (WK_AchievementManager.Instance().IsAchieved(AchievmentLock.racetrack_04, setup))
		{
			availableTrackIDs.Add(3 + baseID);
		}
	}

	private bool LeaveScreenActive(WK_BasicHUDMenu screen)
	{
		if(screen == scoreScreen)
			return true;
		return false;
	}

	#endregion
	
	#region gamecenter/highscores
	
	public void EnterGameCenterTrackScore()
	{
		Profile.Save();
		string leaderBoardID = WK_GameCenterFactory.FindCorrectLeaderBoardID(RaceManager.instance.raceSetupVO);
		Action callback = WK_ApplicationFocusToggle.CreateInstance(EventSystemController.Instance.ToggleGamePadNavigation);
		WK_GameCenter.ShowLeaderBoard(WK_GameCenterFactory.CreateVOList(), callback, leaderBoardID);
	}

	public void EnterGameCenterTimeTrial()
	{
		Profile.Save();
		string leaderBoardID = WK_GameCenterFactory.FindCorrectLeaderBoardID(RaceManager.instance.raceSetupVO);
		Action callback = WK_ApplicationFocusToggle.CreateInstance(EventSystemController.Instance.ToggleGamePadNavigation);
		WK_GameCenter.ShowLeaderBoard(WK_GameCenterFactory.CreateVOList(), callback, leaderBoardID);
	}

	public void EnterGameCenterAchievements()
	{
		Profile.Save();
		Action callback = WK_ApplicationFocusToggle.CreateInstance(EventSystemController.Instance.ToggleGamePadNavigation);
		WK_GameCenter.ShowAchievementUI(callback);
	}

	#endregion

	#region debug transition

	public void AddNewMenu(GameObject prefab)
	{
		RectTransform mainMenu = (Instantiate(prefab) as GameObject).GetComponent<RectTransform>();
		mainMenu.SetParent(menuParent, false);
	}

	#endregion
	
	#region cinematic effects
	
	/// <summary>
	/// Split screen always takes the hide path. Hiding waits for the fade callback before releasing
	/// the screen.
	/// </summary>
	public void ShowBlackBorders (bool enable)
	{
		if (WK_NetworkInfo.isSplitscreenGame)
		{
			enable = false;
		}
		if (enable)
		{
			// Activated before ShowScreen so OnEnable picks the border pair for the aspect and
			// starts the fade-in.
			cinematicBorders.gameObject.SetActive(enable);
			ShowScreen(cinematicBorders);
		}
		else
		{
			cinematicBorders.FadeBorders(false, () => {
                HideScreen(cinematicBorders);
            });
		}
	}
	
	#endregion
}
