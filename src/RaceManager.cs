/*
 * Runs one race round as a single persistent object that reacts to the network manager's round
 * events. When setup starts, OnSetupGameround spawns the missing level, item and HUD helpers. When
 * every client is ready, StartGame runs StartGameCo, which plays the start animations and the
 * countdown and then hands control to the racers. Update counts race time only after the
 * countdown. FinishedRace plays the end sounds and moves the HUD on. ResetVariables clears the
 * per-round state, and it runs on cleanup, disconnect, restart and exit. Pausing changes
 * Time.timeScale only outside network games.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.Runtime.CompilerServices;


/// <summary>
/// The RaceManager is for setting-up the race with tracks, racers, checkpoints, ai-setup etc.
/// From here the race will also be ended.
/// </summary>
public class RaceManager : MonoBehaviour
{

    #region configure in Inspector

    /// <summary>
    /// Start and OnSetupGameround instantiate each of these prefabs only when the matching
    /// singleton's instance is still null.
    /// </summary>
    [Header("Setup Prefabs")]
    public GameObject racerAnimationHandler_RacerPrefab;
    public GameObject racerAnimationHandler_KartPrefab;
    public GameObject soundManagerPrefab;
    public GameObject aiRubberbandingPrefab;
    public GameObject networkPrefab;
    public GameObject tutorialManagerPrefab;
    public GameObject racerFactoryPrefab;
    public GameObject itemFactoryPrefab;
    public GameObject levelObjectFactoryPrefab;
    public GameObject hudScreenManagerPrefab;
    public GameObject inputSystemPrefab;

    #endregion


    [HideInInspector]
    public List<Racer> allRacers;
    public int playerStartPos;

    /// <summary>
    /// Read-only view of _i, which the first surviving instance sets in Awake and clears again in
    /// OnDestroy.
    /// </summary>
    public static RaceManager instance { get { return _i; } }

    static RaceManager _i;


    public int countMax;
    public RaceSetupVO raceSetupVO;

    public RacerVisualSetup _debugPlayerSetup = new RacerVisualSetup();


    public static System.Action onRacerSpawned;

    #region public properties

    /// <summary>
    /// Returns false while no RaceManager exists, so it is safe to query before any race is set up.
    /// </summary>
    public static bool IsTimeTrial { get { return instance != null && instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.TimeTrial; } }
    public WK_ScoreMenu.CategoryData CategoriesData { get { return categoriesData; } }
    public float RaceTime { get { return raceTime; } }
    public bool RaceIsLoaded { get { return raceIsLoaded; } }
    public bool RaceIsStarted { get { return raceIsStarted; } }
    public bool CountdownIsRunning { get { return countdownIsRunning; } }

    #endregion


    //Data to collect after race-end
    WK_ScoreMenu.CategoryData categoriesData = new WK_ScoreMenu.CategoryData();
    public AwardLayer.AwardCheckValues awardValues = new AwardLayer.AwardCheckValues();


    /// <summary>
    /// Created on the first StartGame and reset on later ones, so a single collector serves every
    /// round.
    /// </summary>
    DataCollector collector;


    /// <summary>
    /// Accumulated in Update only while raceIsStarted is true, and zeroed by ResetVariables.
    /// </summary>
    float raceTime;
    bool isFinished;
    /// <summary>
    /// Blocks a second StartGame until ResetVariables clears it.
    /// </summary>
    bool raceIsLoaded;
    bool raceIsStarted;
    /// <summary>
    /// True only while the resume countdown inside ChangeTimeScale is running.
    /// </summary>
    bool countdownIsRunning;

    bool _curScreenSplit = true;


    #region Actions

    /// <summary>
    /// Invoked once per StartGameCo, after the track setup and the loading-screen wait and before
    /// the countdown.
    /// </summary>
    public System.Action onStartRace;
    /// <summary>
    /// Triggered after 3-2-1-go has completed and player has control over his hover-device.
    /// </summary>
    public System.Action onFinishedCountdown;

    #endregion


    #region unity functions


    /// <summary>
    /// A duplicate destroys itself and returns before subscribing, so only the kept instance hooks
    /// the four network events. ResetVariables runs before the subscriptions, so the first round
    /// starts from cleared state.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            _i = this;
        }

        ResetVariables();

        WK_NetworkManager.onClientStartSetupGameround += OnSetupGameround;
        WK_NetworkManager.onClientEveryoneFinishedSetupGameround += StartGame;
        WK_NetworkManager.onClientDisconnect += OnClientDisconnect;
        WK_NetworkManager.onClientGameroundCleanup += ResetVariables;
    }

    /// <summary>
    /// Removes the same four handlers. A duplicate that was destroyed in Awake never added them,
    /// and removing a handler that is absent from a C# event changes nothing.
    /// </summary>
    void OnDestroy()
    {
        WK_NetworkManager.onClientStartSetupGameround -= OnSetupGameround;
        WK_NetworkManager.onClientEveryoneFinishedSetupGameround -= StartGame;
        WK_NetworkManager.onClientDisconnect -= OnClientDisconnect;
        WK_NetworkManager.onClientGameroundCleanup -= ResetVariables;

        if (_i == this)
        {
            _i = null;
        }
    }

    /// <summary>
    /// A disconnect is treated as the end of the round.
    /// </summary>
    void OnClientDisconnect(NetworkConnection conn)
    {
        ResetVariables();
    }

    /// <summary>
    /// Spawns each helper singleton that does not exist yet, so a scene can start without them.
    /// </summary>
    void Start()
    {
        //spawn racer handler if not exists
        if (RacerAnimationHandler_Character.instance == null)
        {
            Instantiate(racerAnimationHandler_RacerPrefab, Vector3.zero, Quaternion.identity);
        }
        if (RacerAnimationHandler_Kart.instance == null)
        {
            Instantiate(racerAnimationHandler_KartPrefab, Vector3.zero, Quaternion.identity);
        }

        if (AiRubberbandingSetup.instance == null)
        {
            Instantiate(aiRubberbandingPrefab);
        }

        if (RacerFactory.instance == null)
        {
            Instantiate(racerFactoryPrefab);
        }

        if (WK_NetworkHandler.instance == null)
        {
            Instantiate(networkPrefab);
        }

        //make sure input mapper is spawned
        //InputSystem must spawn in before default events spawns in
        if (GamepadPlayerMapper.Instance == null)
        {
            Instantiate(inputSystemPrefab);
        }

        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// A network game cannot be frozen locally, so losing focus resets the round and shuts the
    /// network down. A local race that has started and is not finished shows the pause screen
    /// instead.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            if (WK_NetworkInfo.isNetworkGame)
            {
                ResetVariables();
                WK_NetworkHandler.instance.ShutDownNetwork(true);
            }
            else if (raceIsStarted
                && WK_NetworkInfo.currentState == WK_NetworkInfo.NetworkStates.inGameround
                && isFinished == false)
            {
                IngameHUDHandler.PauseGame(true);
                IngameHUDHandler.EnablePauseScreen(this.isActiveAndEnabled);
            }
        }
    }
    #endregion


    #region public methods

    /// <summary>
    /// This is called ones before countdown starts and after everyone connected successfully.
    /// It loads needed prefabs and setup everything for the trackleader.
    /// </summary>
    void OnSetupGameround()
    {
        //clean-up assets needed for match-setup
        Resources.UnloadUnusedAssets();

        //Setup white camera for sideways splitscreen background
        if (WK_NetworkInfo.isSplitscreenGame && instance.raceSetupVO.isSidewaysSplitscreen)
        {
            // With depth -1 and culling mask 0, this camera draws no objects, only a white clear
            // behind the player cameras.
            GameObject go = new GameObject("White BG Cam");
            Camera cam = go.AddComponent<Camera>();
            cam.backgroundColor = Color.white;
            cam.depth = -1;
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.cullingMask = 0;
        }

        //spawn environment, startpositions,...
        if (StartPositionHandler.instance != null)
        {
            StartPositionHandler.instance.Setup(WK_NetworkInfo.freeSlotCount == 5);
        }


        //Try to spawn track-prefabs
        if (LevelObjectFactory.instance == null)
        {
            Instantiate(levelObjectFactoryPrefab);
        }

        //Try to spawn item-prefabs
        if (ItemFactory.instance == null)
        {
            Instantiate(itemFactoryPrefab);
        }
        // Only the server initialises the item factory. Clients still get the instance spawned
        // above.
        if (WK_NetworkInfo.isServer)
        {
            ItemFactory.instance.Init();
        }

        //if no hudmanager exists, spawn
        if (WK_HUDScreenManager.instance == null)
        {
            Instantiate(hudScreenManagerPrefab);
        }

        //No items, disable item-boxes 
        if (!raceSetupVO.spawnItemBoxes)
        {
            // Every object tagged "pickupItem" is deactivated when the setup has item boxes turned
            // off.
            GameObject[] boxes = GameObject.FindGameObjectsWithTag("pickupItem");
            foreach (GameObject b in boxes)
            {
                b.SetActive(false);
            }
        }

        if (raceSetupVO.isTutorialGame)
        {
            Instantiate(tutorialManagerPrefab);
        }

        TrackManager.instance.onRacerKO += OnRacerKO;
    }

    void OnRacerKO(RacerTrackData data)
    {
        SoundManager.instance.PlayRaceSound(Sounds.RaceSounds.voiceOverKO, null, true);
    }

    /// <summary>
    /// Frees assets after each scene load.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        //clean-up after the match
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// StartCoroutine runs only up to the coroutine's first yield, a 0.1 s wait, so the collector
    /// below is ready before any race step runs.
    /// </summary>
    public void StartGame()
    {
        if (raceIsLoaded)
        {
            return;
        }

        raceIsLoaded = true;
        isFinished = false;
        StartCoroutine(StartGameCo());

        if (collector == null)
        {
            collector = DataCollector.CreateNew(Racer.mainRacer, raceSetupVO, categoriesData);
        }
        else
        {
            collector.Reset(Racer.mainRacer, raceSetupVO, categoriesData);
        }
    }
    /// <summary>
    /// Passes the rank straight to StartPositionHandler, which decides what it maps to.
    /// </summary>
    public Transform GetStartPosition(int startRank)
    {
        return StartPositionHandler.instance.GetPosition(startRank);
    }


    #endregion

    #region private methods

    /// <summary>
    /// Runs in this order: track setup, wait for the tutorial text, onStartRace, start animations,
    /// countdown, onFinishedCountdown, HUD and music, then vehicle start. raceIsStarted becomes
    /// true only after the countdown.
    /// </summary>
    IEnumerator StartGameCo()
    {
        yield return new WaitForSeconds(0.1f);

        TrackManager.instance.Setup(raceSetupVO.raceTrack.lapCount);
        while (LoadingScreen.instance != null && LoadingScreen.instance.showTutorialText)
        {
            yield return null;
        }

        //trigger oneshot-action
        if (onStartRace != null)
        {
            onStartRace.Invoke();
        }

        // Only local games add this one-second pause before the start animations.
        if (!WK_NetworkInfo.isNetworkGame)
        {
            yield return new WaitForSeconds(1);
        }

        //Set startpositions
        foreach (Racer r in allRacers)
        {
            r.StartRaceAnim();
        }

        //start in animation and waiting
        foreach (Racer r in allRacers)
        {
            r.CountdownStart();
        }

        SoundManager.instance.PlayRaceSound(Sounds.RaceSounds.raceStarted);

        //START COUNTDOWN
        yield return IngameHUDHandler.CountDownCo();

        // Set after the countdown, so Update's timer starts at "go" and not during 3-2-1.
        raceIsStarted = true;

        //trigger oneshot-action
        if (onFinishedCountdown != null)
        {
            onFinishedCountdown.Invoke();
        }

        IngameHUDHandler.ToggleAllHUDs(true);
        SoundManager.instance.ChangeMusic(raceSetupVO.raceTrack.music);

        // Each racer jumps and gets its vehicle started in the same frame.
        foreach (Racer r in allRacers)
        {
            r.Jump();
            r.StartVehicle();
        }
        StartPositionHandler.instance.FadeOutPositions();

        yield return new WaitForSeconds(0.5f);

        DeviceInfo.instance.StartNewGameToTrack(raceSetupVO);

        //refresh now empty teamsplitscreen at start
        IngameHUDHandler.ReSetupAllSplitscreens(false);

    }






    /// <summary>
    /// Uses scaled time, so a pause with timeScale 0 freezes the race clock.
    /// </summary>
    void Update()
    {
        if (!raceIsStarted)
        {
            return;
        }

        if (raceIsStarted)
        {
            raceTime += Time.deltaTime;
        }

        IngameHUDHandler.UpdateAllTimers(raceTime);
    }


    /// <summary>
    /// Ramps timeScale from its current value to the target over 0.2 s. The ramp advances by
    /// Time.fixedDeltaTime, which does not shrink with timeScale, so it still progresses when
    /// starting from 0. With 0.02 s steps, going to 0 takes 10 frames: 1, 0.9, 0.8 and so on. If
    /// the pause is opened again during the optional countdown, the coroutine stops and leaves
    /// timeScale as it was.
    /// </summary>
    IEnumerator ChangeTimeScale(float targetScale, bool countDown = false, bool unmuteRacer = false)
    {
        float time = 0.0f;
        float duration = 0.2f;
        float timeScale = Time.timeScale;

        if (countDown)
        {
            SoundManager.instance.PlayRaceSound(Sounds.RaceSounds.raceStarted);
            countdownIsRunning = true;
            yield return IngameHUDHandler.CountDownCo();
            countdownIsRunning = false;
            if (IngameHUDHandler.IsPauseActive)
            {
                yield break;
            }
        }

        foreach (Racer r in allRacers)
        {
            r.MuteRacer(!unmuteRacer);
        }

        while (time < duration)
        {
            Time.timeScale = Mathf.Lerp(timeScale, targetScale, time / duration);
            yield return null;
            time += Time.fixedDeltaTime;
        }

        Time.timeScale = targetScale;
    }

    /// <summary>
    /// Records whether the screen was set to never sleep before the pause, so UnpauseGame can
    /// restore that setting.
    /// </summary>
    bool _neverSleep;


    /// <summary>
    /// Outside network games, this freezes time and lets the screen sleep after 180 s. Racers are
    /// muted in every game.
    /// </summary>
    public void PauseGame(bool instant = false)
    {
        if (!WK_NetworkInfo.isNetworkGame)
        {
            if (!instant)
            {
                StartCoroutine(ChangeTimeScale(0));
            }
            else
            {
                Time.timeScale = 0;
            }
            _neverSleep = Screen.sleepTimeout == SleepTimeout.NeverSleep;
            Screen.sleepTimeout = 180;
        }
        foreach (Racer r in allRacers)
        {
            r.MuteRacer(true);
        }
    }
    /// <summary>
    /// Racers are unmuted here only for instant calls. Otherwise ChangeTimeScale does it after the
    /// countdown and ramp, and that coroutine runs only outside network games.
    /// </summary>
    public void UnpauseGame(bool instant = false, bool unmuteRacer = true, bool showCountdown = false)
    {
        if (!WK_NetworkInfo.isNetworkGame)
        {
            if (!instant)
            {
                StartCoroutine(ChangeTimeScale(1, showCountdown, unmuteRacer));
            }
            else
            {
                Time.timeScale = 1;
            }
            if (_neverSleep)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
        }
        if (instant)
        {
            foreach (Racer r in allRacers)
            {
                r.MuteRacer(!unmuteRacer);
            }
        }
    }



    public void RestartRace()
    {
        ResetVariables();
        isFinished = false;
        WK_NetworkHandler.instance.RestartGameround();
    }

    /// <summary>
    /// isFinished makes repeated calls no-ops until a reset. Applause plays unless this is a KO
    /// race won by the local player.
    /// </summary>
    public void FinishedRace()
    {
        if (isFinished)
        {
            return;
        }
        isFinished = true;

        if (raceSetupVO.gameMode != RaceSetupVO.GameMode.koRace
            || !TrackManager.instance.GetRacerByPosition(1).player.isLocalPlayer)
        {
            SoundManager.instance.PlayRaceSound(Sounds.RaceSounds.raceFinishedApplause);
        }

        StartCoroutine(WaitForFinishScreenCo());

        SoundManager.instance.StopMusic();
        waitForJingle = StartCoroutine(WaitForJingleToFinish());
    }

    /// <summary>
    /// KO races hold the result for 3 s before the next HUD screen. Other modes advance after one
    /// frame.
    /// </summary>
    IEnumerator WaitForFinishScreenCo()
    {
        if (raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace)
        {
            yield return new WaitForSeconds(3f);
        }
        else
        {
            yield return null;
        }

        WK_HUDScreenManager.instance.Click_NextScreen(null);
    }

    /// <summary>
    /// Kept so that ResetVariables can stop a pending jingle when the round is reset.
    /// </summary>
    Coroutine waitForJingle;
    /// <summary>
    /// Waits for the race-ended clip length minus 0.2 s; a 2.5 s clip gives a 2.3 s wait. If a KO
    /// race's first place is not local, the clip is not played, only waited for. Otherwise the
    /// coroutine stops early when a reset cleared raceIsStarted or the main menu exists. After the
    /// wait it mutes the racers, moves the object named Listener 1000 units up and switches to the
    /// finish music.
    /// </summary>
    IEnumerator WaitForJingleToFinish()
    {

        if (raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace
            && !TrackManager.instance.GetRacerByPosition(1).player.isLocalPlayer)
        {
            yield return new WaitForSeconds(SoundManager.instance.FxRaceEnded.length - 0.2f);
        }
        else
        {
            SoundManager.instance.PlayRaceSound(Sounds.RaceSounds.raceEnded);
            yield return new WaitForSeconds(SoundManager.instance.FxRaceEnded.length - 0.2f);
            //when race has restarted
            if (!raceIsStarted)
            {
                yield break;
            }
            if (MainMenuManager.Instance != null)
            {
                yield break;
            }
        }

        MuteAllRacers(true);
        GameObject.Find("Listener").transform.position = Vector3.up * 1000f;
        SoundManager.instance.ChangeMusic(Sounds.Music.raceFinished);
    }

    /// <summary>
    /// The order is: stop the loops, clear the racers and flags, cancel the jingle coroutine, stop
    /// one-shots, and restore timeScale to 1 so that a paused round does not leave the next one
    /// frozen.
    /// </summary>
    public void ResetVariables()
    {
        if (SoundManager.instance != null)
        {
            SoundManager.instance.StopAllLoops();
        }
        allRacers.Clear();
        raceIsStarted = false;
        raceIsLoaded = false;
        raceTime = 0.0f;
        if (waitForJingle != null)
        {
            StopCoroutine(waitForJingle);
        }
        SoundManager.instance.StopAllGlobalOneshots();
        isFinished = false;

        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// The server returns to the main menu in a local game or quits the round in a network game. A
    /// client shuts its network down instead.
    /// </summary>
    public void ExitGameround()
    {
        Time.timeScale = 1.0f;
        ResetVariables();
        SoundManager.instance.StopMusic();
        if (WK_NetworkInfo.isServer)
        {
            if (WK_NetworkInfo.isNetworkGame)
            {
                WK_NetworkHandler.instance.QuitGameround();
            }
            else
            {
                MainMenuManager.Load(true);
            }
        }
        else
        {
            WK_NetworkHandler.instance.ShutDownNetwork(true);
        }
    }

    public void MuteAllRacers(bool mute)
    {
        foreach (Racer r in allRacers)
        {
            r.MuteRacer(mute);
        }
    }
    #endregion

}
