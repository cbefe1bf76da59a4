/*
 * Exercises game services in xUnit against a simulated engine. The services covered are sound
 * playback, device FPS tracking with graphics presets, leaderboard and score reporting, touch and
 * gyro input, waypoint link editing, and debug panels. Each test drives time explicitly with
 * Engine.Step, RunSeconds or RunUntil, and feeds input through TestInput. State persists through
 * PlayerPrefs and singletons such as SoundManager.instance and DeviceInfo.instance. The static
 * helpers at the end build race setups, one-frame touches, spline paths and labels, and invoke
 * methods by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ralrenix;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Tests are grouped by numbered feature headings; each section only uses the public behaviour of
/// the services plus the helpers below.
/// </summary>
public class ServiceTests : EngineTest
{
    // ---- 37. music, effects and loops ----

    [Fact]
    public void Music_effects_and_loops_play_at_the_profile_volumes()
    {
        // The sound manager reads volumes from the active profile, so the account must exist
        // before any sound is played.
        Profile.PlayerProfile profile = Profile.CreateAccount("Ann");
        profile.volumeSoundEffects = 0.5f;
        profile.volumeMusic = 0.6f;
        SoundManager sound = SoundManager.instance;

        Assert.True(sound.ChangeMusic(Sounds.Music.mainMenu));
        AudioSource music = sound.transform.Find("Music").GetComponent<AudioSource>();
        // The music source takes the profile's music volume 0.6 as set, with no scaling.
        Assert.Equal(("musicMainMenu", 0.6f, true), (music.clip.name, music.volume, music.isPlaying));
        profile.volumeMusic = 0.3f;
        // No step or call runs between the profile change and this check, so the music volume
        // follows the profile directly.
        Assert.Equal(0.3f, music.volume);

        sound.PlayLoop(Sounds.LoopSounds.applause, 0.8f);
        // Single fails unless exactly one playing source other than the music exists, which proves
        // the loop took one source.
        AudioSource loop = sound.GetComponentsInChildren<AudioSource>().Single(s => s.isPlaying && s != music);
        // Loop volume is the passed 0.8 times the effects volume 0.5, giving 0.4, and the applause
        // type maps to the cheering clip.
        Assert.Equal(("loopCheering", 0.4f, true), (loop.clip.name, loop.volume, loop.loop));

        AudioSource counter = new GameObject("ScoreCounter").AddComponent<AudioSource>();
        // The high-score sound plays on the caller's own source rather than a manager source, at
        // the plain effects volume 0.5.
        sound.PlayHighScoreSound(Sounds.HighscoreSounds.award, counter);
        Assert.Equal(("hsAward", 0.5f), (counter.clip.name, counter.volume));

        // A positional effect takes a pooled source, plays there and goes back when the clip ends.
        AudioSource kart = new GameObject("Kart").AddComponent<AudioSource>();
        // The pitch set here on the emitting source must carry over to the pooled source.
        kart.pitch = 1.5f;
        AudioClip clip = sound.mapper.GetClip(Sounds.RaceSounds.coinCollected);
        // Shortening the clip to 0.5 s lets the 0.6 s run below outlast it.
        clip.length = 0.5f;
        sound.PlayAudioAtPoint(kart, new Vector3(1, 2, 3), clip, profile.volumeSoundEffects);
        // Exactly one pooled point source must exist after a single positional effect.
        AudiosourceAtPoint point = Object.FindObjectsOfType<AudiosourceAtPoint>().Single();
        AudioSource pointSource = point.GetComponent<AudioSource>();
        Assert.Equal((new Vector3(1, 2, 3), clip, 0.5f, 1.5f), (point.transform.position, pointSource.clip, pointSource.volume, pointSource.pitch));
        Engine.RunSeconds(0.6f);
        // When the clip ends the pooled object is deactivated, not destroyed, so it can be reused.
        Assert.False(point.gameObject.activeSelf);

        // A menu sound is known to play until its clip ends.
        sound.mapper.GetClip(Sounds.MenuSounds.alertAchieved).length = 0.5f;
        // The clip was shortened to 0.5 s just above, so the 0.6 s run below ends it.
        sound.PlayMenuSound(Sounds.MenuSounds.alertAchieved);
        Assert.True(sound.IsMenuSoundPlaying(Sounds.MenuSounds.alertAchieved));
        // Only the requested menu sound counts as playing; another type reports false.
        Assert.False(sound.IsMenuSoundPlaying(Sounds.MenuSounds.click));
        Engine.RunSeconds(0.6f);
        Assert.False(sound.IsMenuSoundPlaying(Sounds.MenuSounds.alertAchieved));
    }

    [Fact]
    public void A_fade_out_stops_the_music_unless_a_new_track_starts()
    {
        // Music volume 0.8 is the level the fade starts from and the level a new track must return
        // to.
        Profile.CreateAccount("Ann").volumeMusic = 0.8f;
        SoundManager sound = SoundManager.instance;
        AudioSource music = sound.transform.Find("Music").GetComponent<AudioSource>();

        sound.ChangeMusic(Sounds.Music.mainMenu);
        sound.FadeOutMusic(1f);
        Engine.RunSeconds(0.5f);
        // Halfway through a 1 s fade the volume is about half of 0.8, so the range 0.35–0.45
        // checks a roughly linear ramp.
        Assert.InRange(music.volume, 0.35f, 0.45f);
        Engine.RunSeconds(0.6f);
        // At 1.1 s the fade is over and the source is stopped, not just silent.
        Assert.False(music.isPlaying);

        sound.ChangeMusic(Sounds.Music.mainMenu);
        sound.FadeOutMusic(1f);
        Engine.RunSeconds(0.5f);
        // Changing the track mid-fade must cancel the pending stop and the lowered volume.
        sound.ChangeMusic(Sounds.Music.claireLevel);
        Engine.RunSeconds(1f);
        Assert.True(music.isPlaying);
        Assert.Equal("musicClaireLevel", music.clip.name);
        // One second later the new track still plays at the full profile volume, to three
        // decimals.
        Assert.Equal(0.8f, music.volume, 3);
    }

    [Fact]
    public void A_loop_type_plays_on_one_source_until_it_is_stopped()
    {
        SoundManager sound = SoundManager.instance;
        // Counts playing, looping sources, so the music and one-shot sources are not included.
        Func<int> playing = () => sound.GetComponentsInChildren<AudioSource>().Count(s => s.isPlaying && s.loop);

        sound.PlayLoop(Sounds.LoopSounds.lastPlayer);
        // A repeated request for a loop type already playing adds no second source.
        sound.PlayLoop(Sounds.LoopSounds.lastPlayer);
        Assert.Equal(1, playing());
        sound.PlayLoop(Sounds.LoopSounds.itemAlarm);
        Assert.Equal(2, playing());

        // Stopping one type leaves the other loop running and frees the type to play again.
        sound.StopLoop(Sounds.LoopSounds.lastPlayer);
        Assert.Equal(1, playing());
        sound.PlayLoop(Sounds.LoopSounds.lastPlayer);
        Assert.Equal(2, playing());

        // After all loops stop (a round reset), a loop type plays again.
        sound.StopAllLoops();
        // After StopAllLoops only the newly started loop plays, so the count is 1, not 2.
        sound.PlayLoop(Sounds.LoopSounds.lastPlayer);
        Assert.Equal(1, playing());
    }

    // ---- 38. device FPS tracking and graphics presets ----

    [Fact]
    public void A_tracked_race_raises_the_quality_target_and_saves_the_device_fps()
    {
        // A fresh install on an Android device that the check ranks medium.
        Application.platform = RuntimePlatform.Android;
        // With no saved target, four cores on Android is ranked medium, the starting target for
        // this test.
        SystemInfo.processorCount = 4;
        DeviceInfo.instance.StartNewGameToTrack(Setup(RaceSetupVO.GameMode.SingleMatch));
        // 31 s of unpaused play in a single match is long enough for the round to be judged.
        Engine.RunSeconds(31f);
        // The round is evaluated when the kept object is torn down as the app quits; the next start reads it.
        Application.Quit();
        // One step lets the quit tear down the kept object, which evaluates and saves the round;
        // Reset then simulates the next start.
        Engine.Step();
        Engine.Reset();

        // The measured rate lifted the target from medium to fast.
        Assert.Equal((int)DeviceInfo.StrengthType.fast, PlayerPrefs.GetInt("info_deviceTargetStrength"));
        // The raised target set the preset at once.
        Assert.Equal(GraphicsSetup.QualitySetting.high, GraphicsSetup.instance.ParticleEffects);
        float fps = PlayerPrefs.GetFloat("info_deviceStrength");
        // The saved device strength is the measured FPS, expected between 55 and 61, and DeviceFPS
        // reports the same stored value.
        Assert.InRange(fps, 55f, 61f);
        Assert.Equal(fps, DeviceInfo.DeviceFPS);
    }

    [Fact]
    public void Only_long_unpaused_single_races_move_the_quality_target()
    {
        Application.platform = RuntimePlatform.Android;
        SystemInfo.processorCount = 4;
        // A time trial is tracked for the same 31 s but must not move the target.
        DeviceInfo.instance.StartNewGameToTrack(Setup(RaceSetupVO.GameMode.TimeTrial));
        Engine.RunSeconds(31f);
        // Destroying the instance triggers the evaluation without quitting; the next access to
        // DeviceInfo.instance gets a fresh object.
        Object.Destroy(DeviceInfo.instance.gameObject);
        Engine.Step();
        Assert.Equal((int)DeviceInfo.StrengthType.medium, PlayerPrefs.GetInt("info_deviceTargetStrength"));

        // Paused frames are not counted: 20 s of play is too short to judge.
        DeviceInfo.instance.StartNewGameToTrack(Setup(RaceSetupVO.GameMode.Cup));
        // With time scale 0 the 31 s run adds no counted play.
        Time.timeScale = 0f;
        Engine.RunSeconds(31f);
        Time.timeScale = 1f;
        // Only these 20 s count, which is too short, so the target stays medium although 51 s
        // passed in total.
        Engine.RunSeconds(20f);
        Object.Destroy(DeviceInfo.instance.gameObject);
        Engine.Step();
        Assert.Equal((int)DeviceInfo.StrengthType.medium, PlayerPrefs.GetInt("info_deviceTargetStrength"));
    }

    [Fact]
    public void The_graphics_preset_follows_the_device_strength()
    {
        GraphicsSetup g = GraphicsSetup.instance;
        // A fresh install on a weak Android device (2 cores) starts at the slow target.
        Application.platform = RuntimePlatform.Android;
        // Two cores on Android with no saved target ranks slow.
        SystemInfo.processorCount = 2;
        DeviceInfo.instance.UpdateQualitySettings();
        // The slow preset turns off shadows and fog, sets particles low and disables antialiasing.
        Assert.Equal((false, false, GraphicsSetup.QualitySetting.low, 0), (g.UseShadows, g.UseFog, g.ParticleEffects, QualitySettings.antiAliasing));

        // The next start reads the saved target, whatever the device, and the preset follows it.
        Object.Destroy(DeviceInfo.instance.gameObject);
        Engine.Step();
        // The saved target is read on start regardless of the device's core count.
        PlayerPrefs.SetInt("info_deviceTargetStrength", (int)DeviceInfo.StrengthType.slow);
        DeviceInfo.instance.UpdateQualitySettings();
        // Skidmarks and camera quality also follow the slow preset.
        Assert.Equal((false, false, GraphicsSetup.QualitySetting.low, 0), (g.UseShadows, g.UseSkidmarks, g.CameraQuality, QualitySettings.antiAliasing));

        Object.Destroy(DeviceInfo.instance.gameObject);
        Engine.Step();
        // A saved fast target gives shadows, fog, high particles and 2× antialiasing.
        PlayerPrefs.SetInt("info_deviceTargetStrength", (int)DeviceInfo.StrengthType.fast);
        DeviceInfo.instance.UpdateQualitySettings();
        Assert.Equal((true, true, GraphicsSetup.QualitySetting.high, 2), (g.UseShadows, g.UseFog, g.ParticleEffects, QualitySettings.antiAliasing));
    }

    // ---- 39. leaderboard and achievement reports ----

    [Fact]
    public void Leaderboard_and_achievement_screens_hand_back_control_though_sign_in_is_refused()
    {
        // Experience points give the level achievement something to report.
        Profile.CreateAccount("Ann").experiencePoints = 1200;
        var navigation = new List<bool>();
        // As the menu opens the service screen: gamepad navigation is handed back when it is done.
        WK_GameCenter.ShowLeaderBoard(WK_GameCenterFactory.CreateVOList(), WK_ApplicationFocusToggle.CreateInstance(navigation.Add), "board");
        WK_GameCenter.ShowAchievementUI(WK_ApplicationFocusToggle.CreateInstance(navigation.Add));
        int levelDone = 0;
        WK_GameCenter.LevelAchievement(3, () => levelDone++);
        // One step is enough for the refused sign-in to finish every request.
        Engine.Step();

        // Both screens returned control with true, although neither could open.
        Assert.Equal(new[] { true, true }, navigation);
        // The level achievement callback still runs exactly once.
        Assert.Equal(1, levelDone);
        // No overlay toggle object is left behind after the screens close.
        Assert.Null(GameObject.Find("GCOverlayToggle"));
    }

    [Fact]
    public void A_score_report_waits_for_every_answer_and_skips_unset_scores()
    {
        var sent = new List<string>();
        var answers = new List<Action<bool>>();
        var results = new List<bool>();
        var list = new List<WK_GameCenter.LeaderBoardVO>
        {
            new WK_GameCenter.LeaderBoardVO { leaderBoardID = "time", value = 61000 },
            new WK_GameCenter.LeaderBoardVO { leaderBoardID = "none", value = -1 },
            new WK_GameCenter.LeaderBoardVO { leaderBoardID = "score", value = 900 },
        };
        // The reporter receives the value, board id and an answer callback; results collects one
        // combined outcome per report.
        WK_AsyncWaiter.CreateReportScore((value, board, answer) => { sent.Add(board); answers.Add(answer); }, list, results.Add);
        // The entry with value -1 counts as unset and is never sent.
        Assert.Equal(new[] { "time", "score" }, sent);
        answers[0](true);
        // No result is given while one sent report is still unanswered.
        Assert.Empty(results);
        answers[1](false);
        // One failed answer makes the combined result false.
        Assert.Equal(new[] { false }, results);

        answers.Clear();
        // A one-entry report answered true yields true.
        WK_AsyncWaiter.CreateReportScore((value, board, answer) => answers.Add(answer), list.Take(1).ToList(), results.Add);
        answers[0](true);
        Assert.Equal(new[] { false, true }, results);

        // An unset last entry does not answer before the pending reports.
        answers.Clear();
        // Only "time" is sent from this list; the trailing unset entry must not finish the report
        // early.
        WK_AsyncWaiter.CreateReportScore((value, board, answer) => answers.Add(answer), list.Take(2).ToList(), results.Add);
        Assert.Equal(new[] { false, true }, results);
        answers[0](true);
        // The result comes only after the pending answer arrives.
        Assert.Equal(new[] { false, true, true }, results);
    }

    // ---- 40. touch and gyro parallax ----

    [Fact]
    public void Touches_reach_touch_objects_and_the_gyro_moves_parallax_layers()
    {
        // Screen points are mapped to world points through this orthographic main camera.
        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.orthographic = true;
        TouchObject pad = Spawn<TouchObject>("SwipePad");
        // The pad has no collider, so this setting is what lets touches hit it; dragable makes it
        // follow the finger.
        Set(pad, "touchWithoutCollider", true);
        Set(pad, "dragable", true);
        int touched = 0, dragged = 0, released = 0;
        pad.OnTouch += () => touched++;
        InputManager.I.Dragged += () => dragged++;
        InputManager.I.Released += () => released++;

        ParallaxManager parallax = Spawn<ParallaxManager>();
        Set(parallax, "HouseStrength", 0.5f);
        Parallax house = Spawn<Parallax>("House");
        Set(house, "layer", ParallaxManager.layers.House);
        // A first step lets the spawned objects start before any input arrives.
        Engine.Step();

        // The touch begins at screen x 960; every helper touch uses y 540.
        Finger(TouchPhase.Began, 960);
        Finger(TouchPhase.Moved, 1200);
        // After the move the pad sits under the finger: its x equals the world x of screen point
        // (1200, 540).
        Assert.Equal(cam.ScreenToWorldPoint(new Vector3(1200f, 540f)).x, pad.transform.position.x, 3); // dragged under the finger
        Finger(TouchPhase.Ended, 1200);
        // Began, Moved and Ended each raise their event exactly once.
        Assert.Equal((1, 1, 1), (touched, dragged, released));

        // Clearing the touches keeps finger input from moving the parallax layers.
        TestInput.SetTouches();
        Input.gyro.gravity = new Vector3(0.4f, 0.2f, 0f);
        Engine.RunSeconds(10f);
        // After 10 s the house layer settles at x -0.2, the opposite of gravity x 0.4 scaled by
        // HouseStrength 0.5.
        Assert.Equal(-0.2f, house.transform.position.x, 2);
        // The vertical offset settles at -0.05 for gravity y 0.2.
        Assert.Equal(-0.05f, house.transform.position.y, 2);
    }

    [Fact]
    public void Short_moves_and_pinches_are_no_drag()
    {
        new GameObject("Main Camera").AddComponent<Camera>().orthographic = true;
        int dragged = 0, pinched = 0;
        InputManager.I.Dragged += () => dragged++;
        InputManager.I.TwoFingerTouchEvent += (a, b, began) => pinched++;
        Engine.Step();

        Finger(TouchPhase.Began, 960);
        // Moves of 40 and 80 px from the start point stay too short to count as a drag.
        Finger(TouchPhase.Moved, 1000);
        Finger(TouchPhase.Moved, 1040);
        Assert.Equal(0, dragged);

        // A second finger beginning turns the gesture into a two-finger touch.
        Fingers(Touch(TouchPhase.Moved, 1300), Touch(TouchPhase.Began, 400));
        Fingers(Touch(TouchPhase.Moved, 1500), Touch(TouchPhase.Moved, 300));
        // Two two-finger events fire and no drag does, although the first finger moved 340 px from
        // the start.
        Assert.Equal((0, 2), (dragged, pinched));
    }

    // ---- 41. waypoint editing tools ----

    [Fact]
    public void Waypoints_are_built_from_the_path_and_mapped_along_the_lap()
    {
        AIWaypointManager manager = new GameObject("AIWaypointManager").AddComponent<AIWaypointManager>();
        // A closed 10-unit square; the lap length includes the edge back from (0,0,10) to the
        // origin.
        Path(new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10));

        // One waypoint is built per knot, each parented to the manager.
        AIWaypoint[] points = manager.SetupBaseWaypoints().Select(p => p.GetComponent<AIWaypoint>()).ToArray();
        Assert.Equal(4, points.Length);
        Assert.All(points, p => Assert.Equal(manager.transform, p.transform.parent));
        // The last waypoint links to the first, closing the lap.
        Assert.True(points[3].HasFollowPoint(points[0]));

        AIWaypointManager.StartPoint = points[0];
        manager.MapAllAlphas();
        // Each alpha is distance from the start over the 40-unit lap: 0, 10, 20 and 30 give 0,
        // 0.25, 0.5 and 0.75.
        Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f }, points.Select(p => p.distanceToStartAlpha));
        Assert.Equal(40f, AIWaypointManager.PathLength);
    }

    [Fact]
    public void Link_editing_refuses_loops_and_keeps_both_ends_in_step()
    {
        new GameObject("AIWaypointManager").AddComponent<AIWaypointManager>();
        AIWaypoint a = AIWaypointManager.CreateWaypoint(new Vector3(0, 0, 0));
        AIWaypoint b = AIWaypointManager.CreateWaypoint(new Vector3(10, 0, 0));
        AIWaypoint c = AIWaypointManager.CreateWaypoint(new Vector3(20, 0, 0));

        a.AddNewFollowpoint(b);
        // A duplicate link is ignored, a self-link is refused, and b→a is refused because it would
        // form a loop with a→b.
        a.AddNewFollowpoint(b);
        a.AddNewFollowpoint(a);
        b.AddNewFollowpoint(a);
        Assert.Equal((1, 0), (a.FollowPointCount, b.FollowPointCount));
        // Adding a→b also records a as b's previous point, so both ends stay in step.
        Assert.Equal(new[] { a }, b.GetAllPreviousPoints());

        b.AddNewFollowpoint(c);
        // Merging b into c reroutes a's link to go straight to c.
        b.MergePointIntoOtherPoint(c);
        Assert.True(a.HasFollowPoint(c));
        Assert.Equal(new[] { a }, c.GetAllPreviousPoints());

        // Breaking the link from c's side also removes a's forward link.
        c.BreakConnection(a);
        Assert.Equal(0, a.FollowPointCount);
        Assert.Empty(c.GetAllPreviousPoints());

        // Merging a point into the one before it drops the link between them instead of making a self-link.
        AIWaypoint d = AIWaypointManager.CreateWaypoint(new Vector3(30, 0, 0));
        a.AddNewFollowpoint(c);
        c.AddNewFollowpoint(d);
        // a drops its link to c rather than linking to itself, and takes over c's follower d.
        c.MergePointIntoOtherPoint(a);
        Assert.False(a.HasFollowPoint(a));
        Assert.True(a.HasFollowPoint(d));
        Assert.Equal(1, a.FollowPointCount);
    }

    [Fact]
    public void The_path_tool_resamples_the_second_spline_into_fifty_knots()
    {
        MegaShape shape = Path(new Vector3(0, 0, 0), new Vector3(1, 0, 0));
        // The second spline runs from 0 to 50 and is the one resampled.
        shape.splines.Add(new MegaSpline { knots = { new MegaKnot { p = Vector3.zero }, new MegaKnot { p = new Vector3(50, 0, 0) } } });
        AIPathScript tool = Spawn<AIPathScript>();
        // A leftover child must be replaced, not kept, by the generated knots.
        new GameObject("old knot").transform.SetParent(tool.transform);

        tool.generatePath = true;
        // Runs the editor's gizmo pass directly, since that is where generation happens.
        Call(tool, "OnDrawGizmos"); // the editor's gizmo pass
        // Generation clears its own flag so it runs only once.
        Assert.False(tool.generatePath);
        Assert.Equal(50, tool.transform.childCount);
        // Fifty knots at spacing 1 start at 0, so knot 49 sits at x 49, not at 50.
        Assert.Equal(new Vector3(49, 0, 0), tool.transform.GetChild(49).position);
    }

    // ---- 42. debug tools ----

    [Fact]
    public void Quick_start_races_one_lap_and_the_tilt_panel_tunes_the_main_racer()
    {
        // Quick start writes one lap into shared course data, so the original count is restored in
        // finally.
        int laps = Courses.allCourses[0].lapCount;
        try
        {
            RaceScene.BuildMenu();
            Debug_QuickstartButton quick = Spawn<Debug_QuickstartButton>();
            quick.button = RaceScene.Inactive("QuickStart");
            Engine.Step();
            // The button is hidden until the quick-start component activates it on its first step.
            Assert.True(quick.button.activeSelf);

            quick.Click_Start();
            // RunUntil returns true once the race starts within its bound.
            Assert.True(Engine.RunUntil(() => RaceManager.instance.RaceIsStarted, 1500));
            RaceSetupVO setup = RaceManager.instance.raceSetupVO;
            // Quick start sets one lap, 100cc and a single match.
            Assert.Equal((1, RaceSpeed.ccm100, RaceSetupVO.GameMode.SingleMatch), (setup.raceTrack.lapCount, setup.raceSpeed, setup.gameMode));
            // The loaded scene is the chosen track's map.
            Assert.Equal(setup.raceTrack.mapName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            GameObject panelGO = RaceScene.Inactive("TiltPanel");
            Debug_SiriFinetuning panel = panelGO.AddComponent<Debug_SiriFinetuning>();
            Text[] labels = { Label("Sensitivity"), Label("Deadzone"), Label("Damping") };
            Set(panel, "sensitivityText", labels[0]);
            Set(panel, "deadzoneText", labels[1]);
            Set(panel, "dampingText", labels[2]);
            float sensitivity = RacerControllerUserInput.debug_Sensitivity;
            // Activating the panel fills the labels with the current tuning values.
            panelGO.SetActive(true);
            Assert.Equal(sensitivity.ToString(), labels[0].text);
            panel.Click_TiltSensitivity_more();
            // Each click adds 0.1 to the sensitivity, compared to four decimals.
            Assert.Equal(sensitivity + 0.1f, RacerControllerUserInput.debug_Sensitivity, 4);
            Assert.Equal(RacerControllerUserInput.debug_Sensitivity.ToString(), labels[0].text);
            // The static sensitivity is restored so later tests start from the same value.
            RacerControllerUserInput.debug_Sensitivity = sensitivity;
        }
        finally
        {
            Courses.allCourses[0].lapCount = laps;
        }
    }

    [Fact]
    public void The_split_screen_test_racer_joins_with_the_first_free_look()
    {
        RaceScene.BuildMenu();
        WK_NetworkHandler.instance.InitializeNetwork();
        WK_NetworkHandler.instance.StartLocalServer();
        // The local server must spawn the primary player before a second racer can join.
        Assert.True(Engine.RunUntil(() => WK_NetworkPlayer.primaryLocalPlayer != null, 120));
        Spawn<Debug_SplitscreenScreen>();

        TestInput.SetKey(KeyCode.N, true);
        // N is held for exactly one frame, so one racer joins.
        Engine.Step();
        TestInput.SetKey(KeyCode.N, false);

        Assert.Equal(2, WK_NetworkPlayer.localPlayerCount);
        RacerPlayer added = WK_NetworkInfo.AllPlayers.Cast<RacerPlayer>().Single(p => p != WK_NetworkPlayer.primaryLocalPlayer);
        // The added racer is picked out as the player that is not primary and must use the boy
        // racer type.
        Assert.Equal(RacerTypes.boy, added.VisualSetup.racerType);
    }

    [Fact]
    public void The_post_effects_panel_shows_and_switches_the_race_cameras_effects()
    {
        // The panel works on a camera object with this name.
        GameObject cam = new GameObject("Main Camera Fast(Clone)");
        foreach (Type t in new[] { typeof(UnityStandardAssets.ImageEffects.CameraMotionBlur), typeof(UnityStandardAssets.ImageEffects.DepthOfFieldDeprecated),
            typeof(UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration), typeof(AmplifyMotionCamera), typeof(UnityStandardAssets.ImageEffects.Antialiasing) })
        {
            cam.AddComponent(t);
        }
        // Motion blur starts off so the toggle state read on activation can be checked against it.
        cam.GetComponent<UnityStandardAssets.ImageEffects.CameraMotionBlur>().enabled = false;

        GameObject panelGO = RaceScene.Inactive("PostEffects");
        Debug_PostProcessEffects panel = panelGO.AddComponent<Debug_PostProcessEffects>();
        var toggles = new Dictionary<string, Toggle>();
        foreach (string name in new[] { "cameraMotionBlur", "depthOfField", "vignette", "amplifyMotionCam", "antiAliasing" })
        {
            Toggle toggle = new GameObject(name).AddComponent<Toggle>();
            // Each toggle change is forwarded to the panel with the toggle that changed.
            toggle.onValueChanged.AddListener(on => panel.OnToggle(toggle));
            Set(panel, name, toggles[name] = toggle);
        }
        // Activating the panel sets each toggle from the matching effect's enabled state.
        panelGO.SetActive(true);
        Assert.False(toggles["cameraMotionBlur"].isOn);
        Assert.True(toggles["vignette"].isOn);

        // A click flips each toggle, and the panel copies the new state onto the camera effect.
        toggles["vignette"].OnPointerClick(null);
        toggles["cameraMotionBlur"].OnPointerClick(null);
        Assert.False(cam.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().enabled);
        Assert.True(cam.GetComponent<UnityStandardAssets.ImageEffects.CameraMotionBlur>().enabled);
    }

    // ---- helpers ----

    static RaceSetupVO Setup(RaceSetupVO.GameMode mode)
    {
        // An empty setup with only the game mode set, enough for FPS tracking.
        RaceSetupVO setup = RaceSetupVO.CreateEmpty();
        setup.gameMode = mode;
        return setup;
    }

    static Touch Touch(TouchPhase phase, float x)
    {
        // Screen y 540 is fixed, so only x varies between touches.
        return new Touch { phase = phase, position = new Vector2(x, 540) };
    }

    static void Finger(TouchPhase phase, float x)
    {
        Fingers(Touch(phase, x));
    }

    /// <summary>One frame with these fingers down; on a phone the mouse position follows the first touch.</summary>
    static void Fingers(params Touch[] touches)
    {
        TestInput.SetTouches(touches);
        // touches[0] must exist; an empty call throws here.
        TestInput.SetMousePosition(touches[0].position);
        Engine.Step();
    }

    static MegaShape Path(params Vector3[] knots)
    {
        MegaShape shape = new GameObject("Path").AddComponent<MegaShape>();
        var spline = new MegaSpline();
        // Knots are added in order, and that order fixes the waypoint and lap order.
        spline.knots.AddRange(knots.Select(p => new MegaKnot { p = p }));
        shape.splines.Add(spline);
        return shape;
    }

    static Text Label(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    static void Call(object o, string method)
    {
        // Public and non-public instance methods are found; a missing name makes GetMethod return
        // null and Invoke throw.
        o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, null);
    }
}
