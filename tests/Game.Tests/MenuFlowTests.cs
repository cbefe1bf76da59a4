using System.Reflection;
using InControl;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 7-11: race setup in the menu, options, highscores, loading overlays, alerts.</summary>
public class MenuFlowTests : EngineTest
{
    /// <summary>
    /// Set only by BuildMenu; MenuPanel, Settle and State read through it and fail on null if the
    /// test never built the menu.
    /// </summary>
    MainMenuManager menu;
    /// <summary>
    /// Default parent for every Panel created without an explicit one, made in the constructor so
    /// each test gets its own canvas.
    /// </summary>
    Transform canvas;

    public MenuFlowTests()
    {
        canvas = new GameObject("MainMenu_Canvas").AddComponent<Canvas>().transform;
    }

    /// <summary>
    /// Panels start inactive unless asked otherwise, so menu screens stay hidden until the menu
    /// manager shows them; labels and grid rows pass true.
    /// </summary>
    GameObject Panel(string name, Transform parent = null, bool active = false)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        // Passing false keeps the panel's local layout values instead of preserving its world
        // position under the new parent.
        go.transform.SetParent(parent ?? canvas, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// An active child panel carrying a Text, used wherever a component field expects a label.
    /// </summary>
    Text Label(Transform parent)
    {
        return Panel("Label", parent, true).AddComponent<Text>();
    }

    /// <summary>The main menu scene: the menu manager and its panels.</summary>
    void BuildMenu()
    {
        // The back button is active and carries both a Button and the GUIElementAnimator that the
        // backButton field takes.
        RaceScene.BuildMenu();
        GameObject back = Panel("Back", null, true);
        back.AddComponent<Button>();
        menu = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
        Set(menu, "backButton", back.AddComponent<GUIElementAnimator>());
        Set(menu, "fullscreenControlOverviewPanel", Panel("Overview").AddComponent<MainMenuControlOverviewPanel>());
        menu.blockScreen = Panel("Block");
        // Each of these nine menu fields gets its own inactive panel under the canvas, named after
        // the field so it can be found by name.
        foreach (string f in new[] { "androidGuideButton", "mainMenu_main", "modeselect_main", "TimeTrialButton", "championship_main", "characterEditor_main", "settings_main", "highscoreScreen_main", "levelselect_main" })
        {
            Set(menu, f, Panel(f));
        }
        // Only the level select screen gets the canvas group and fader; the other screens are bare
        // panels.
        MenuPanel("levelselect_main").AddComponent<CanvasGroup>();
        MenuPanel("levelselect_main").AddComponent<UGUIFader>();
    }

    GameObject MenuPanel(string field)
    {
        // Get throws MissingFieldException for an unknown name, and the cast fails if the field
        // does not hold a GameObject.
        return (GameObject)Get(menu, field);
    }

    void Settle()
    {
        // Three frames pass before the wait begins, so a flag that is still false right after a
        // click is not taken as settled; RunUntil gives up after 300 frames and the assertion then
        // fails the test.
        Engine.RunFrames(3);
        Assert.True(Engine.RunUntil(() => !(bool)Get(menu, "isChangingState"), 300));
    }

    string State()
    {
        // The enum value's name, so tests compare against strings such as "mainMenu".
        return Get(menu, "currentState").ToString();
    }

    // ---- Job 7: mode, speed, cup and track ----

    [Fact]
    public void Cup_at_100kW_chosen_in_the_menu_reaches_the_network_handler()
    {
        // The account must exist before the menu is built and settles, or the menu would not be
        // expected to open on "mainMenu".
        Profile.CreateAccount("ANNA");
        BuildMenu();
        Settle();
        Assert.Equal("mainMenu", State());

        // The cup path runs main menu, driver editor, mode, speed selection and level select,
        // settling after every click.
        menu.Click_Championship();
        Settle();
        Assert.Equal("characterEditor", State());
        menu.CharacterWasChosen();   // the driver editor's confirm
        Settle();
        menu.Click_Cup();
        Settle();
        Assert.Equal("speedSelection", State());
        menu.Click_Start100ccLevel();
        Settle();
        Assert.Equal("levelSelect", State());
        // Cup index 1 is expected to start with its first course, courses[0], on the track.
        menu.Click_SelectCup(1);

        RaceSetupVO setup = RaceManager.instance.raceSetupVO;
        // The handler takes the round once the local player is seated, marks the cup's first race and adds the AI.
        Assert.True(Engine.RunUntil(() => setup.currentCupTrackID == 0, 100));
        Assert.Equal(RaceSetupVO.GameMode.Cup, setup.gameMode);
        Assert.Equal(RaceSpeed.ccm100, setup.raceSpeed);
        Assert.Equal(CupSetup.cups[1].courses[0].mapName, setup.raceTrack.mapName);
        // A full single-player grid: the player list is filled up to maxPlayerCount, so the AI
        // racers are seated.
        Assert.True(WK_NetworkInfo.isSingleplayerGame);
        Assert.Equal(WK_NetworkInfo.maxPlayerCount, WK_NetworkInfo.AllPlayers.Length);
    }

    [Fact]
    public void Single_race_waits_for_a_track_picked_from_the_named_cup_buttons()
    {
        Profile.CreateAccount("ANNA");
        BuildMenu();
        // The level select's cup board: per cup a label and four course buttons.
        GameObject board = Panel("Cups", MenuPanel("levelselect_main").transform, true);
        for (int i = 0; i < 6; i++)
        {
            Transform cup = Panel("Cup" + i, board.transform, true).transform;
            Label(cup);
            for (int j = 0; j < 4; j++)
            {
                GameObject course = Panel("Course" + j, cup, true);
                course.AddComponent<Button>();
                Label(course.transform);
            }
        }
        // Added only after all six cups and their buttons exist under the board.
        CupRenaming renaming = board.AddComponent<CupRenaming>();
        Settle();
        menu.Click_Championship();
        Settle();
        menu.CharacterWasChosen();
        Settle();
        menu.Click_Single();
        Settle();
        menu.Click_Start150ccLevel();
        Settle();

        // Child 2 of the board is the third cup, cups[2]; its child 1 is the first course button
        // and child 2 the second, which is expected blank and disabled.
        Transform robotCup = board.transform.GetChild(2);
        Assert.Equal(CupSetup.cups[2].name, robotCup.GetChild(0).GetComponent<Text>().text);
        Assert.Equal(CupSetup.cups[2].courses[0].courseName, robotCup.GetChild(1).GetComponentInChildren<Text>().text);
        Assert.Equal("", robotCup.GetChild(2).GetComponentInChildren<Text>().text);
        Assert.False(robotCup.GetChild(2).GetComponent<Button>().enabled);

        // Outside cup mode the cup only selects the board; nothing starts until a track is picked.
        menu.Click_SelectCup(0);
        Engine.RunFrames(10);
        // Only the local player is seated: picking a cup alone starts no race.
        Assert.Equal(1, WK_NetworkInfo.AllPlayers.Length);
        // The handler name counts from one while the indexes are zero-based: Cup1_Level3 is
        // expected to load cups[0].courses[2].
        renaming.Click_Cup1_Level3();
        Assert.True(Engine.RunUntil(() => WK_NetworkInfo.AllPlayers.Length == WK_NetworkInfo.maxPlayerCount, 100));
        RaceSetupVO setup = RaceManager.instance.raceSetupVO;
        Assert.Equal(CupSetup.cups[0].courses[2].mapName, setup.raceTrack.mapName);
        Assert.Equal(RaceSpeed.ccm150, setup.raceSpeed);
        // Outside cup mode the cup track index stays at -1, where the cup test waits for 0.
        Assert.Equal(-1, setup.currentCupTrackID);
    }

    // ---- Job 8: options ----

    Menu_Options BuildOptions()
    {
        // The options component sits on the settings screen, which stays inactive until
        // Click_Settings shows it.
        GameObject panel = MenuPanel("settings_main");
        Menu_Options options = panel.AddComponent<Menu_Options>();
        foreach (string f in new[] { "siriIconTilt", "siriIconTouch", "tabletIconTilt", "tabletIconTouch", "noGamepadIndicator", "firstSelectionObject", "tiltToggleObj", "touchToggleObj" })
        {
            Set(options, f, Panel(f, panel.transform, true));
        }
        foreach (string f in new[] { "musicToggle", "soundToggle", "touchControlToggle", "tiltControlToggle" })
        {
            Set(options, f, Panel(f, panel.transform, true).AddComponent<Toggle>());
        }
        // One format line holding up to four objects; the gamepad test counts the icons created as
        // children of that line.
        WK_Grid grid = Panel("Grid", panel.transform, true).AddComponent<WK_Grid>();
        Set(grid, "formatLines", new[] { Panel("Line", grid.transform, true).transform });
        Set(grid, "objectsPerLine", 4);
        Set(options, "controllerGrid", grid);
        Menu_ControlInfoManager info = Panel("ControlInfo", panel.transform, true).AddComponent<Menu_ControlInfoManager>();
        // The touch setup panel starts inactive while the touch controls panel is active.
        Set(info, "touchSetup", Panel("TouchSetup", info.transform));
        MainMenuControlOverviewPanel touchPanel = Panel("TouchControls", info.transform, true).AddComponent<MainMenuControlOverviewPanel>();
        UiImageAnimation anim = touchPanel.gameObject.AddComponent<UiImageAnimation>();
        foreach (string f in new[] { "steerImage", "driftImage", "counterSteerImage", "useImage", "useBoostImage", "BackwardsImage" })
        {
            // All six image fields share the same UiImageAnimation.
            Set(touchPanel, f, anim);
        }
        Set(info, "touchControlls", touchPanel);
        Set(options, "infoManager", info);
        // The controller icon prefab: one child per kind of controller.
        GameObject icon = RaceScene.Prefab("ControllerIcon", typeof(RectTransform));
        Menu_Options_IconSwitcher switcher = icon.AddComponent<Menu_Options_IconSwitcher>();
        foreach (string f in new[] { "gamepad", "remote", "siriRemote" })
        {
            Set(switcher, f, Panel(f, icon.transform, true));
        }
        Set(options, "controllerRectPrefab", icon);
        return options;
    }

    [Fact]
    public void Options_mute_and_tilt_choice_are_saved_in_the_profile_on_leaving()
    {
        Profile.CreateAccount("ANNA");
        BuildMenu();
        Menu_Options options = BuildOptions();
        Settle();
        menu.Click_Settings();
        Settle();
        Toggle music = (Toggle)Get(options, "musicToggle");
        // The music toggle is on when music is muted: it starts off, turns on after
        // Click_ToggleMusic, and the reloaded profile has muteMusic true.
        Assert.False(music.isOn);
        Assert.True(((Toggle)Get(options, "touchControlToggle")).isOn);

        // Choosing tilt switches the live input at once, checked through EventSystemController
        // before anything is saved.
        options.Click_SelectTiltControl((Toggle)Get(options, "tiltControlToggle"));
        options.Click_ToggleMusic(music);
        Assert.True(music.isOn);
        Assert.True(EventSystemController.Instance.IsTiltActive);
        // Leaving through the back button is the step this test expects to write the profile file.
        menu.Click_Back();
        Settle();
        Assert.Equal("mainMenu", State());

        // A fresh start reads the profile back from its file.
        ForgetGameStatics();
        // After the statics are forgotten nothing is in memory, so the values below can only come
        // from the file under the test's data folder.
        Assert.True(Profile.LoadProfiles());
        Assert.True(Profile.LoadedProfile.muteMusic);
        Assert.False(Profile.LoadedProfile.muteSound);
        Assert.Equal(Controltypes.TILT, Profile.LoadedProfile.controlType);
    }

    [Fact]
    public void Options_show_one_gamepad_icon_per_controller_and_the_hint_without_one()
    {
        Profile.CreateAccount("ANNA");
        BuildMenu();
        Menu_Options options = BuildOptions();
        Settle();
        menu.Click_Settings();
        Settle();
        GameObject hint = (GameObject)Get(options, "noGamepadIndicator");
        Transform line = ((WK_Grid)Get(options, "controllerGrid")).transform.GetChild(0);
        // With no device attached the hint shows and the grid line is empty.
        Assert.True(hint.activeSelf);

        InputDevice pad = new InputDevice("Pad");
        InputManager.AttachDevice(pad);
        // One frame after attaching is enough for the screen to hide the hint and add one icon,
        // with only its gamepad child active.
        Engine.Step();
        Assert.False(hint.activeSelf);
        Assert.Equal(1, line.childCount);
        Transform icon = line.GetChild(0);
        Assert.True(icon.Find("gamepad").gameObject.activeSelf);
        Assert.False(icon.Find("remote").gameObject.activeSelf);
        Assert.False(icon.Find("siriRemote").gameObject.activeSelf);

        InputManager.DetachDevice(pad);
        // Detaching and stepping once removes the icon again and brings the hint back.
        Engine.Step();
        Assert.True(hint.activeSelf);
        Assert.Equal(0, line.childCount);
    }

    // ---- Job 9: highscores ----

    static void Player(string name, int xp, int level)
    {
        Profile.CreateAccount(name);
        Profile.LoadedProfile.experiencePoints = xp;
        Profile.LoadedProfile.playerLevel = level;
        Profile.Save();
    }

    [Fact]
    public void Highscores_list_profiles_by_points_with_level_and_stars()
    {
        Player("ANNA", 50, 1);
        Player("BEN", 300, 5);
        GlobalRaceData races = Profile.LoadedProfile.GetGlobalRaceData;
        // These edits land on BEN, the profile loaded at this point, so BEN's row expects 2 + 3 =
        // 5 stars while the others show 0.
        races.CupBySpeedAndID(RaceSpeed.ccm50, 0).TrackByID(0).highestStarCount = 2;
        races.CupBySpeedAndID(RaceSpeed.ccm200, 1).TrackByID(7).highestStarCount = 3;
        Player("CARL", 120, 3);
        BuildMenu();
        GameObject screen = MenuPanel("highscoreScreen_main");
        Transform grid = Panel("Grid", screen.transform, true).transform;
        // Twelve prebuilt rows, each with four labels in the order name, level, points, stars;
        // only as many rows as there are profiles get filled.
        for (int i = 0; i < 12; i++)
        {
            WK_HighscoreLevelDataRowVO row = Panel("Row" + i, grid, true).AddComponent<WK_HighscoreLevelDataRowVO>();
            row.labelPlayerName = Label(row.transform);
            row.labelLevel = Label(row.transform);
            row.labelPoints = Label(row.transform);
            row.labelStars = Label(row.transform);
        }
        HighscoreManager scores = screen.AddComponent<HighscoreManager>();
        Set(scores, "grid", grid);
        Set(scores, "gamecenterIcon", Panel("GameCenter", screen.transform));
        Set(scores, "googlePlayIcon", Panel("GooglePlay", screen.transform));
        Settle();
        menu.Click_Highscore();
        Settle();

        string Row(int i)
        {
            WK_HighscoreLevelDataRowVO r = grid.GetChild(i).GetComponent<WK_HighscoreLevelDataRowVO>();
            return r.labelPlayerName.text + " " + r.labelLevel.text + " " + r.labelPoints.text + " " + r.labelStars.text;
        }
        // Rows are ordered by points, highest first: 300, 120, 50, each with its level and star
        // total, and the fourth row is hidden.
        Assert.Equal("BEN 5 300 5", Row(0));
        Assert.Equal("CARL 3 120 0", Row(1));
        Assert.Equal("ANNA 1 50 0", Row(2));
        Assert.False(grid.GetChild(3).gameObject.activeSelf);

        // Leaderboard button: nobody is signed in, so it returns at once and gives the menu back.
        scores.OpenGameCenter();
        Engine.Step();
        // No overlay toggle object is created when nobody is signed in.
        Assert.Null(GameObject.Find("GCOverlayToggle"));
    }

    // ---- Job 10: loading, waiting and connecting overlays ----

    LoadingScreen BuildLoadingScreen()
    {
        // The root starts inactive and is only activated after every field is wired.
        GameObject go = Panel("LoadingScreen");
        LoadingScreen screen = go.AddComponent<LoadingScreen>();
        Set(screen, "whiteBG", go.AddComponent<Image>());
        Set(screen, "transparentColor", new Color(1f, 1f, 1f, 0f));
        Set(screen, "solidColor", Color.white);
        Set(screen, "disableButton", Panel("Cancel", go.transform));
        LoadingScreenInfo info = Panel("Info", go.transform, true).AddComponent<LoadingScreenInfo>();
        info.header = Label(info.transform);
        Set(screen, "loadingInfo", info);
        GameObject load = Panel("Load", go.transform);
        load.AddComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
        Set(screen, "loadScreen", load);
        GameObject download = Panel("Download", go.transform);
        LoadingText text = download.AddComponent<LoadingText>();
        text.texts = new[] { Label(download.transform) };
        text.progressBar = download.AddComponent<Image>();
        // The tachometer's loading field shares the same LoadingText the download screen uses.
        Set(download.AddComponent<Tachometer>(), "loading", text);
        download.AddComponent<DownloadScreen>();
        Set(screen, "downloadScreen", download);
        GameObject track = Panel("Track", go.transform);
        track.AddComponent<TrackLoadingScreen>().loadingText = track.AddComponent<LoadingText>();
        Set(screen, "trackLoadingScreen", track);
        go.SetActive(true);
        return screen;
    }

    string Header(LoadingScreen screen)
    {
        return ((LoadingScreenInfo)Get(screen, "loadingInfo")).header.text;
    }

    [Fact]
    public void A_faded_scene_change_shows_the_loading_screen_until_it_is_dismissed()
    {
        LoadingScreen screen = BuildLoadingScreen();
        // Fades out and in over 0.2 seconds each with the standard loading screen in between.
        AutoFade.LoadScenePredefinedColorFade("HelpScene", 0.2f, 0.2f, AutoFade.LoadingScreenType.StandardLoadingScreen);

        Assert.True(Engine.RunUntil(() => screen.IsVisible, 60));
        Assert.Equal("Loading", Header(screen));
        // A standard loading screen has no cancel option, unlike the waiting screen below.
        Assert.False(screen.IsDeactivatable);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "HelpScene", 60));
        // Half a second after the new scene is active the screen is still up, with its background
        // at the solid white colour.
        Engine.RunSeconds(0.5f);
        Assert.True(screen.IsVisible);   // kept across the load, now covering the new scene
        Assert.Equal(Color.white, ((Image)Get(screen, "whiteBG")).color);

        // Deactivating hides the screen and turns off its load panel in the same call.
        screen.Deactivate();
        Assert.False(screen.IsVisible);
        Assert.False(((GameObject)Get(screen, "loadScreen")).activeSelf);
    }

    [Fact]
    public void Waiting_connecting_and_download_screens_follow_their_rules()
    {
        LoadingScreen screen = BuildLoadingScreen();
        WK_NetworkManager network = WK_NetworkManager.LazyInstance;
        int cancelled = 0;

        // A waiting screen with a cancel callback can be dismissed by the player.
        screen.ActivateWaitingScreen(true, () => cancelled++);
        Assert.Equal("Please wait", Header(screen));
        Assert.True(screen.IsDeactivatable);
        network.OnClientConnectionTimeout();   // closes only a connecting screen
        Assert.True(screen.IsVisible);
        screen.Click_Disable();
        // The second click finds the screen already closed, so the callback runs exactly once.
        screen.Click_Disable();
        Assert.Equal(1, cancelled);
        Assert.False(screen.IsVisible);

        // Starting a connection opens the connecting screen by itself, and a timeout then closes
        // it.
        network.OnClientStartingToConnect();
        Assert.True(screen.IsVisible);
        Assert.Equal("Connecting", Header(screen));
        network.OnClientConnectionTimeout();
        Assert.False(screen.IsVisible);

        // The progress callback feeds the bar: a returned 0.5 becomes a fillAmount of 0.5.
        screen.ActivateDownloadScreen("Baboo City", () => 0.5f);
        GameObject download = (GameObject)Get(screen, "downloadScreen");
        Assert.True(download.activeSelf);
        Assert.Equal("Baboo City", download.GetComponent<LoadingText>().texts[0].text);
        Assert.Equal(0.5f, download.GetComponent<LoadingText>().progressBar.fillAmount);
        screen.ActivateDownloadScreen("Baboo City");   // without progress there is nothing to show
        Assert.False(download.activeSelf);
        Assert.False(screen.IsVisible);
    }

    // ---- Job 11: alerts and achievement pop-ups ----

    WK_AlertViewManager BuildAlerts()
    {
        // Both views get a label for each of the four text fields; the optional panels are set
        // only where the view type has the field, because Set throws MissingFieldException
        // otherwise.
        RaceScene.BuildMenu();
        GameObject go = Panel("Alerts");
        WK_AlertViewManager alerts = go.AddComponent<WK_AlertViewManager>();
        WK_AlertView view = Panel("AlertView", go.transform).AddComponent<WK_AlertView>();
        WK_AchievementView achievement = Panel("AchievementView", go.transform).AddComponent<WK_AchievementView>();
        foreach (MonoBehaviour v in new MonoBehaviour[] { view, achievement })
        {
            foreach (string f in new[] { "textBody", "textAchievement", "textSubline", "textTitle" })
            {
                Set(v, f, Label(v.transform).gameObject);
            }
            foreach (string f in new[] { "btContinue", "btCancel", "btTilt", "btTouch", "btGamepad", "btSiriTilt", "btSiriTouch", "itemBox", "boxShadow", "boxOpenEffect", "contentScreen", "rays" })
            {
                if (v.GetType().GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
                {
                    Set(v, f, Panel(f, v.transform, true));
                }
            }
            // A full-size background with Image and Button, stored in imageContentBackground on
            // each view.
            GameObject background = Panel("Background", v.transform, true);
            background.AddComponent<Image>();
            background.AddComponent<Button>();
            Set(v, "imageContentBackground", background);
        }
        // These image fields exist only on the achievement view.
        foreach (string f in new[] { "imageBody", "backgroundImageSmall", "backgroundImageLarge", "whiteBackground" })
        {
            Set(achievement, f, Panel(f, achievement.transform, true).AddComponent<Image>());
        }
        Set(alerts, "simpleAlertView", view);
        Set(alerts, "achievementView", achievement);
        go.SetActive(true);
        return alerts;
    }

    static string TextOf(MonoBehaviour view, string field)
    {
        // Each text field holds a GameObject whose Text component carries the visible string.
        return ((GameObject)Get(view, field)).GetComponent<Text>().text;
    }

    [Fact]
    public void An_alert_shows_its_localized_question_and_answers_once()
    {
        Profile.CreateAccount("ANNA");
        WK_AlertViewManager alerts = BuildAlerts();
        WK_AlertView view = (WK_AlertView)Get(alerts, "simpleAlertView");
        int yes = 0, no = 0;

        // The title greets the loaded profile by name in capitals, "HI ANNA!", and the cancel
        // button is shown for this question.
        alerts.AlertPlayTutorial(() => yes++, () => no++);
        Assert.True(alerts.IsScreenActive);
        Assert.True(view.gameObject.activeInHierarchy);
        Assert.Equal("HI ANNA!", TextOf(view, "textTitle"));
        Assert.Equal("Do you want to play the tutorial?", TextOf(view, "textBody"));
        Assert.True(view.btCancel.activeSelf);

        alerts.Click_Cancel(view);
        // Only the first answer counts: cancel fires the no callback, the later continue does
        // nothing, giving (0, 1).
        alerts.Click_Continue(view);
        Assert.Equal((0, 1), (yes, no));
        Assert.False(alerts.IsScreenActive);
        Assert.False(view.gameObject.activeSelf);
    }

    [Fact]
    public void An_achievement_raised_during_an_alert_pops_up_after_it_in_two_steps()
    {
        Profile.CreateAccount("ANNA");
        WK_AlertViewManager alerts = BuildAlerts();
        WK_AlertView view = (WK_AlertView)Get(alerts, "simpleAlertView");
        WK_AchievementView pop = (WK_AchievementView)Get(alerts, "achievementView");
        // The music source is the "Music" child of the sound manager; applying the profile volume
        // sets the 0.8 level checked later.
        AudioSource music = SoundManager.instance.transform.Find("Music").GetComponent<AudioSource>();
        SoundManager.instance.ChangeMusicVolume(Profile.LoadedProfile.volumeMusic);

        alerts.AlertNoNetworkConnection();
        // Raised while the alert is open, the achievement waits hidden and only appears once the
        // alert is continued.
        alerts.AlertAchievementAchieved(Achievement.Create(AchievmentLock.character_migo, RaceSpeed.ccm50, CupSetup.CupType.Girl, Courses.CourseNo.BlankCourse), false);
        Assert.False(pop.gameObject.activeSelf);
        alerts.Click_Continue(view);
        Assert.True(pop.gameObject.activeSelf);
        // After 1.5 seconds the texts are filled and the music is lowered to 0.8 × 0.7 = 0.56.
        Engine.RunSeconds(1.5f);
        Assert.Equal("CONGRATULATIONS, ANNA!", TextOf(pop, "textTitle"));
        Assert.Equal("MIGO", TextOf(pop, "textAchievement"));
        Assert.Equal(0.8f * 0.7f, music.volume, 3);

        pop.Click_Continue(alerts);   // opens the box
        Assert.True(((GameObject)Get(pop, "contentScreen")).activeSelf);
        Assert.True(alerts.IsScreenActive);
        // The second continue closes the pop-up and the music returns to 0.8.
        pop.Click_Continue(alerts);
        Assert.False(alerts.IsScreenActive);
        Assert.False(pop.gameObject.activeSelf);
        Assert.Equal(0.8f, music.volume, 3);
    }
}
