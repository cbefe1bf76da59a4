/*
 * Drives the title screen and the main menu by building their scene trees by hand and stepping the
 * engine frame by frame. BuildMenu puts the alert view, loading screen, MainMenuManager and one
 * inactive object per menu state under an inactive root, and writes private fields by name through
 * reflection. An optional callback adds the components one screen needs, and only then is the root
 * activated, so every Awake already sees the wired fields. Each test creates profiles first, then
 * presses buttons or calls menu methods and runs frames until transitions finish. It then checks
 * which screen is active, the profile store and the saved files. ResetAccounts drops the cached
 * account list so that a reload proves what was written to disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using InControl;
using Xunit;

/// <summary>Title screen, main menu navigation, profiles and the driver choice (jobs 2-6).</summary>
public class MenuTests : EngineTest
{
    /// <summary>
    /// Covers public and private, instance and static members, so private fields and static caches
    /// can be reached by name.
    /// </summary>
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>
    /// Passing null as the target writes a static field. GetField returns null for an unknown name,
    /// so a misspelt field name throws a NullReferenceException here.
    /// </summary>
    static void SetStatic(Type t, string field, object v) { t.GetField(field, All).SetValue(null, v); }
    /// <summary>Forgets the loaded accounts, so the next load reads the saved files.</summary>
    static void ResetAccounts() { SetStatic(typeof(Profile).GetNestedType("PlayerAccounts", All), "playerAccounts", null); }

    /// <summary>An object under parent with the given components (added while the root is inactive, so fields can be set before Awake).</summary>
    static GameObject Go(string name, Transform parent, params Type[] comps)
    {
        var go = new GameObject(name);
        // With worldPositionStays false the child keeps its default local position, rotation and
        // scale under the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        // Components added under an inactive root do not run Awake until that root is activated.
        foreach (Type t in comps) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Returns a root that is already inactive, so nothing created under it wakes until
    /// SetActive(true) is called.
    /// </summary>
    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>The main menu scene: alert host, loading screen, back button and the state screens (inactive).</summary>
    sealed class MenuScene
    {
        public MainMenuManager menu;
        public Button back;
        public WK_AlertView alert;
        public InputField input;
        /// <summary>
        /// Keyed by the part of the field name before the underscore, for example
        /// "highscoreScreen_main" becomes "highscoreScreen".
        /// </summary>
        public readonly Dictionary<string, GameObject> screens = new Dictionary<string, GameObject>();
        /// <summary>
        /// Single throws if no screen or more than one screen is active, so every check on Active
        /// also proves that a transition left exactly one state visible.
        /// </summary>
        public GameObject Active { get { return screens.Values.Single(s => s.activeSelf); } }
    }

    static MenuScene BuildMenu(Action<MenuScene> addToScreens = null)
    {
        RaceScene.BuildMenu();
        var m = new MenuScene();
        // Everything below is wired while this root is inactive. Activating it at the end runs
        // every Awake with the fields already set.
        GameObject root = Inactive("MainMenu");
        Transform canvas = Go("MainMenu_Canvas", root.transform, typeof(Canvas)).transform;

        var alerts = Go("Alerts", canvas, typeof(WK_AlertViewManager)).GetComponent<WK_AlertViewManager>();
        m.alert = Go("AlertView", alerts.transform, typeof(WK_AlertView)).GetComponent<WK_AlertView>();
        // The alert's four text fields are children of the alert, so tests can read them back with
        // transform.Find.
        foreach (string f in new[] { "textBody", "textAchievement", "textSubline", "textTitle" })
            Set(m.alert, f, Go(f, m.alert.transform, typeof(Text)));
        // Each button field gets a GameObject carrying both Image and Button; the manager receives
        // the object, not the Button.
        foreach (string f in new[] { "btContinue", "btCancel", "btTilt", "btTouch", "btGamepad", "btSiriTilt", "btSiriTouch", "imageContentBackground" })
            Set(m.alert, f, Go(f, m.alert.transform, typeof(Image), typeof(Button)));
        // Tests press the alert by invoking these onClick events, which forward to the manager's
        // continue and cancel handlers with this view.
        m.alert.btContinue.GetComponent<Button>().onClick.AddListener(() => alerts.Click_Continue(m.alert));
        m.alert.btCancel.GetComponent<Button>().onClick.AddListener(() => alerts.Click_Cancel(m.alert));
        // The manager shows its alerts through this single view.
        Set(alerts, "simpleAlertView", m.alert);

        var loading = Go("LoadingScreen", root.transform, typeof(LoadingScreen)).GetComponent<LoadingScreen>();
        foreach (string f in new[] { "loadScreen", "downloadScreen", "trackLoadingScreen", "disableButton" })
            Set(loading, f, Go(f, loading.transform));

        m.menu = Go("MainMenuManager", root.transform, typeof(MainMenuManager)).GetComponent<MainMenuManager>();
        var back = Go("BackButton", canvas, typeof(Image), typeof(Button), typeof(GUIElementAnimator));
        m.back = back.GetComponent<Button>();
        // Invoking the back button calls Click_Back; its interactable flag tells whether the
        // current state has a way back.
        m.back.onClick.AddListener(m.menu.Click_Back);
        Set(m.menu, "backButton", back.GetComponent<GUIElementAnimator>());
        m.menu.blockScreen = Go("BlockScreen", canvas);
        Set(m.menu, "androidGuideButton", Go("GuideButton", canvas));
        // Closed panels: more apps and the control overview.
        GameObject moreApps = Go("MoreApps", canvas, typeof(MoreAppsViewControllerGUI)), overview = Go("ControlOverview", canvas, typeof(MainMenuControlOverviewPanel));
        moreApps.SetActive(false);
        overview.SetActive(false);
        Set(m.menu, "moreAppsController", moreApps.GetComponent<MoreAppsViewControllerGUI>());
        Set(m.menu, "fullscreenControlOverviewPanel", overview.GetComponent<MainMenuControlOverviewPanel>());
        // Eight state screens, all inactive, so the menu itself decides which one to show first.
        foreach (string f in new[] { "mainMenu_main", "profileCreation_main", "profileSelection_main", "highscoreScreen_main", "creditsScreen_main", "settings_main", "characterEditor_main", "modeselect_main" })
        {
            GameObject screen = Go(f, canvas);
            screen.SetActive(false);
            // The nested assignment stores the screen under its short key and passes the same
            // object to Set.
            Set(m.menu, f, m.screens[f.Substring(0, f.IndexOf('_'))] = screen);
        }
        // The options component on the settings screen gets its four toggles as children.
        var options = m.screens["settings"].AddComponent<Menu_Options>();
        foreach (string f in new[] { "musicToggle", "soundToggle", "touchControlToggle", "tiltControlToggle" })
            Set(options, f, Go(f, options.transform, typeof(Toggle)).GetComponent<Toggle>());
        Set(m.menu, "TimeTrialButton", Go("TimeTrial", m.screens["modeselect"].transform));

        // Profile creation: the name field with its label, the placeholder, and the panel the keyboard raises.
        Transform creation = m.screens["profileCreation"].transform;
        m.input = Go("NameField", creation, typeof(InputField)).GetComponent<InputField>();
        m.input.textComponent = Go("Label", m.input.transform, typeof(Text)).GetComponent<Text>();
        // Every text change calls OnNameChange, as typing would, so setting input.text in a test
        // reaches the menu.
        m.input.onValueChanged.AddListener(_ => m.menu.OnNameChange());
        Set(m.menu, "input", m.input);
        Set(m.menu, "profile_nameField", m.input.textComponent);
        Set(m.menu, "inputPlaceholder", Go("Placeholder", m.input.transform));
        Set(m.menu, "keyboardSpace", Go("KeyboardSpace", Go("Panel", creation).transform, typeof(LayoutElement)).GetComponent<LayoutElement>());

        // The callback runs while the root is still inactive, so the components it adds are wired
        // before they wake too.
        if (addToScreens != null) addToScreens(m);
        root.SetActive(true);
        // One second of frames lets the menu finish its startup and settle on its first state.
        Engine.RunSeconds(1f);
        return m;
    }

    [Fact]
    public void Title_screen_seats_random_racers_and_the_start_button_loads_the_main_menu()
    {
        RaceScene.BuildMenu();
        // Like BuildMenu, the start screen is assembled under an inactive root so its manager's
        // fields are set before it wakes.
        GameObject root = Inactive("Startscreen");
        Go("Foreground_Canvas", root.transform, typeof(Canvas));
        Transform bg = Go("Background_Canvas", root.transform, typeof(Canvas)).transform;
        var scrolling = Go("Clouds", bg, typeof(RectTransform), typeof(ParallaxScrolling)).GetComponent<ParallaxScrolling>();
        // Three kart parents, each with an "Anchor" child. The manager is expected to place one
        // kart as the first child of each anchor.
        var parents = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            parents[i] = Go("Kart" + i, root.transform);
            Go("Anchor", parents[i].transform);
        }
        var title = Go("Title", root.transform, typeof(AudioSource), typeof(WK_StartScreenManager)).GetComponent<WK_StartScreenManager>();
        var startButton = Go("StartButton", root.transform, typeof(Image), typeof(Button));
        Set(title, "parentGOs", parents);
        Set(title, "startButton", startButton);
        Set(title, "logoImage", Go("Logo", root.transform, typeof(Image)).GetComponent<Image>());
        var cam = Go("CamRotator", root.transform, typeof(RotatorScript)).GetComponent<RotatorScript>();
        var racers = Go("RacerRotator", root.transform, typeof(RotatorScript)).GetComponent<RotatorScript>();
        Set(title, "camRotator", cam);
        Set(title, "racerRotator", racers);
        // Pressing start calls StopAnimation, which begins the freeze frame and then the menu
        // load.
        startButton.GetComponent<Button>().onClick.AddListener(title.StopAnimation);
        root.SetActive(true);

        // 1.5 seconds gives the intro time to spawn the karts and fade in the start button.
        Engine.RunSeconds(1.5f);
        // Every start kart carries a kart with a different driver seated in it.
        var drivers = parents.Select(p => p.transform.Find("Anchor").GetChild(0).GetComponent<RacerAnimationManager_Kart>()
            .seatCenter.GetComponentInChildren<RacerAnimationManager_Character>().name).ToList();
        Assert.Equal(3, drivers.Distinct().Count());
        Assert.Equal(1f, startButton.GetComponent<Image>().color.a); // the intro faded the start button in
        Assert.Equal("musicStartScreen", SoundManager.instance.transform.Find("Music").GetComponent<AudioSource>().clip.name);

        startButton.GetComponent<Button>().onClick.Invoke();
        // The freeze frame: the camera spin and the background scrolling come to a stop, then the menu loads.
        Engine.RunSeconds(1.1f);
        Assert.Equal(0f, cam.angularVelocity);
        Assert.Equal(0f, Get<float>(scrolling, "speed"));
        // RunUntil returns whether the condition became true within its limit of 300, so a menu
        // that never loads fails here.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 300));
    }

    [Fact]
    public void Menu_keeps_a_state_stack_that_the_back_button_and_gamepad_cancel_walk_back()
    {
        // The account exists before the menu wakes, so the menu opens on the main menu and not on
        // profile creation.
        Profile.CreateAccount("ANNA");
        MenuScene m = BuildMenu();
        Assert.Same(m.screens["mainMenu"], m.Active);
        Assert.False(m.back.interactable); // the root has no way back
        // A second scene's event system only drops its controller; the profile is not read again.
        Profile.LoadedProfile.showedMultiplayerInfo = true;
        new GameObject("EventSystem 2", typeof(WK_InControlInputModule), typeof(EventSystemController));
        Engine.Step();
        Assert.True(Profile.LoadedProfile.showedMultiplayerInfo);

        // Two pushes: highscore over main, then credits over highscore. One back press should
        // therefore return to highscore.
        m.menu.Click_Highscore();
        Engine.RunSeconds(1f);
        m.menu.Click_Credits();
        Engine.RunSeconds(1f);
        Assert.Same(m.screens["creditsScreen"], m.Active);
        Assert.True(m.back.interactable);

        m.back.onClick.Invoke();
        Engine.RunSeconds(1f);
        Assert.Same(m.screens["highscoreScreen"], m.Active);

        // Cancel on a gamepad goes back as well; the main menu is the root again.
        var pad = new InputDevice("Pad");
        // A simulated pad. Action2 is held for two frames and then released, so the input module
        // sees a full cancel press.
        InputManager.AttachDevice(pad);
        pad.GetControl(InputControlType.Action2).UpdateWithValue(1f);
        Engine.RunFrames(2);
        pad.GetControl(InputControlType.Action2).UpdateWithValue(0f);
        Engine.RunSeconds(1f);
        Assert.Same(m.screens["mainMenu"], m.Active);
        // Back at the root, the state stack holds nothing; main menu is not stored as an entry.
        Assert.Empty(Get<System.Collections.IList>(m.menu, "stateStack"));
    }

    [Fact]
    public void Create_profile_refuses_an_empty_name_and_saves_the_typed_one_in_capitals()
    {
        Profile.CreateAccount("BEN");
        MenuScene m = BuildMenu();
        m.menu.Click_CreateProfile();
        Engine.RunSeconds(1f);
        Assert.Same(m.screens["profileCreation"], m.Active);

        m.menu.Click_ConfirmProfile(); // opens the name field
        m.menu.Click_ConfirmProfile(); // confirms: nothing typed
        Engine.RunSeconds(1f);
        Assert.Same(m.screens["profileCreation"], m.Active);
        // The refused name leaves the existing profile loaded and the screen unchanged.
        Assert.Equal("BEN", Profile.LoadedProfile.PlayerName);

        // Setting the text fires onValueChanged, and so OnNameChange, before the confirm.
        m.input.text = "anna";
        m.menu.Click_ConfirmProfile();
        // Typed in lower case, stored in capitals.
        Assert.Equal("ANNA", Profile.LoadedProfile.PlayerName);
        Assert.True(m.alert.gameObject.activeInHierarchy); // a second player is asked about the tutorial
        // Clearing the cache and reloading reads the saved files. Both profiles come back in
        // creation order, and the new one stays loaded.
        ResetAccounts();
        Assert.True(Profile.LoadProfiles());
        Assert.Equal(new[] { "BEN", "ANNA" }, Profile.AllProfiles.Select(p => p.PlayerName));
        Assert.Equal("ANNA", Profile.LoadedProfile.PlayerName);
    }

    [Fact]
    public void The_unlock_name_creates_MIRABEL_with_every_achievement_unlocked()
    {
        Profile.CreateAccount("BEN");
        MenuScene m = BuildMenu();
        m.menu.Click_CreateProfile();
        Engine.RunSeconds(1f);
        // The test types this value and confirms twice, the same open-then-confirm pair used for a
        // normal name.
        m.input.text = "4641";
        m.menu.Click_ConfirmProfile();
        m.menu.Click_ConfirmProfile();
        Assert.Equal("BEN", Profile.LoadedProfile.PlayerName); // not yet: an alert tells first
        Assert.Equal("HI,", m.alert.transform.Find("textTitle").GetComponent<Text>().text);

        // Continue on the first alert is what actually creates the profile.
        m.alert.btContinue.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("MIRABEL", Profile.LoadedProfile.PlayerName);
        // With another profile there, the tutorial question follows with its own answers.
        Assert.Equal("HI MIRABEL!", m.alert.transform.Find("textTitle").GetComponent<Text>().text);
        // Cancel answers the tutorial question. The menu must land on the main menu with the block
        // screen off again.
        m.alert.btCancel.GetComponent<Button>().onClick.Invoke();
        Engine.RunSeconds(1f);
        Assert.Same(m.screens["mainMenu"], m.Active);
        Assert.False(m.menu.blockScreen.activeSelf);
        // A setup at ccm200 for cup 1 is the context handed to IsAchieved for every lock value in
        // the enum.
        var setup = RaceSetupVO.CreateEmpty();
        setup.raceSpeed = RaceSpeed.ccm200;
        setup.cupID = 1;
        foreach (AchievmentLock key in Enum.GetValues(typeof(AchievmentLock)))
            Assert.True(WK_AchievementManager.Instance().IsAchieved(key, setup), key.ToString());
        ResetAccounts();
        Profile.LoadProfiles();
        Assert.Equal(32, Profile.LoadedProfile.Achievement.Count); // saved: 4 drivers, 4 cup speeds, 24 tracks
    }

    /// <summary>The profile name shown on the main menu, and the profile list with its button prefab.</summary>
    static void ProfileScreens(MenuScene scene)
    {
        // The profile view sits on the main menu screen, and its name text is what the profile
        // test reads.
        var view = Go("ProfileView", scene.screens["mainMenu"].transform, typeof(ProfileView)).GetComponent<ProfileView>();
        Set(view, "playerName", Go("Name", view.transform, typeof(Text)).GetComponent<Text>());
        // The button template hangs under an inactive root, so the template itself never wakes;
        // the selection manager works with copies of it.
        GameObject button = Go("ProfileButton", Inactive("Prefabs").transform, typeof(WK_UIButton), typeof(ProfileButton));
        foreach (string f in new[] { "playername", "score", "level" })
            Set(button.GetComponent<ProfileButton>(), f, Go(f, button.transform, typeof(Text)).GetComponent<Text>());
        foreach (string f in new[] { "playerContainer", "creationContainer", "deleteContainer" })
            Set(button.GetComponent<ProfileButton>(), f, Go(f, button.transform));
        // In the template only the player container shows. The create and delete entries turn
        // their own containers on.
        button.transform.Find("creationContainer").gameObject.SetActive(false);
        button.transform.Find("deleteContainer").gameObject.SetActive(false);
        // The delete entry's caption is where the loaded profile's name appears.
        Go("Caption", button.transform.Find("deleteContainer"), typeof(Text));
        var selection = scene.screens["profileSelection"].AddComponent<ProfileSelectionManager>();
        Set(selection, "profileContainer", Go("List", selection.transform).transform);
        Set(selection, "profileButtonPrefab", button);
    }

    [Fact]
    public void Profiles_are_listed_selected_shown_and_deleted()
    {
        Profile.PlayerProfile ben = Profile.CreateAccount("BEN");
        Profile.CreateAccount("ANNA");
        MenuScene m = BuildMenu(ProfileScreens);
        Text shownName = m.screens["mainMenu"].transform.Find("ProfileView/Name").GetComponent<Text>();
        // The last account created is the loaded one, so ANNA is shown.
        Assert.Equal("ANNA", shownName.text);
        Transform list = m.screens["profileSelection"].transform.Find("List");

        m.menu.Click_Profile();
        Engine.RunSeconds(1f);
        // One button per profile, then "create" and "delete ANNA".
        Assert.Equal(new[] { "BEN", "ANNA" }, list.Cast<Transform>().Take(2).Select(b => b.Find("playername").GetComponent<Text>().text));
        Assert.Equal("ANNA", list.GetChild(3).Find("deleteContainer/Caption").GetComponent<Text>().text);
        // Pressing BEN's button loads BEN and returns to the main menu.
        list.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Engine.RunSeconds(1f);
        Assert.Same(m.screens["mainMenu"], m.Active);
        Assert.Equal("BEN", shownName.text);

        m.menu.Click_Profile();
        Engine.RunSeconds(1f);
        // With BEN loaded, index 3 is now "delete BEN"; Continue on the alert confirms it.
        list.GetChild(3).GetComponent<Button>().onClick.Invoke(); // delete BEN: asks first
        m.alert.btContinue.GetComponent<Button>().onClick.Invoke();
        Engine.RunSeconds(1f);
        Assert.False(Profile.IsProfileLoaded);
        Assert.Equal(2, list.childCount); // ANNA and "create"; nothing loaded to delete
        // The profile's save file, named by its player ID with a ".dat" extension, is gone from
        // the data folder.
        Assert.False(System.IO.File.Exists(System.IO.Path.Combine(dataPath, ben.PlayerID + ".dat")));
        ResetAccounts();
        Profile.LoadProfiles();
        Assert.Equal("ANNA", Assert.Single(Profile.AllProfiles).PlayerName);
    }

    [Fact]
    public void Championship_shows_the_driver_and_its_attributes_and_the_choice_moves_on_to_the_mode()
    {
        Profile.CreateAccount("ANNA");
        Menu_CharacterEditor editor = null;
        MenuScene m = BuildMenu(scene =>
        {
            Transform t = scene.screens["characterEditor"].transform;
            // The editor and its child objects are wired before they wake, like the rest of the
            // menu.
            editor = t.gameObject.AddComponent<Menu_CharacterEditor>();
            editor.singlePlayerSetup = Go("Single", t);
            editor.splitscreenSetup = Go("Split", t);
            editor.lobbySetup = Go("Lobby", t);
            editor.singleplayerField = Go("Field", editor.singlePlayerSetup.transform, typeof(RacerField)).GetComponent<RacerField>();
            editor.singleplayerField.racerAnchor = Go("Anchor", editor.singleplayerField.transform).transform;
            editor.textP1 = Go("P1", t, typeof(TextLabelLocalization)).GetComponent<TextLabelLocalization>();
            editor.textP2 = Go("P2", t, typeof(TextLabelLocalization)).GetComponent<TextLabelLocalization>();
            editor.attributeVisualizer = Go("Attributes", t, typeof(Menu_CharEdit_AttributeVisualizer)).GetComponent<Menu_CharEdit_AttributeVisualizer>();
            // lineScaler takes a Transform and the arrows take GameObjects; the object cast lets
            // both branches of the conditional share one type.
            foreach (string f in new[] { "lineScaler", "arrowSmall", "arrowBig" })
                Set(editor.attributeVisualizer, f, f == "lineScaler" ? (object)Go(f, t).transform : Go(f, t));
            foreach (string f in new[] { "acceleration", "handling", "speed", "drift" })
            {
                var line = Go(f, editor.attributeVisualizer.transform, typeof(Menu_CharEdit_AttributeLine)).GetComponent<Menu_CharEdit_AttributeLine>();
                Set(line, "bar", Go("Bar", line.transform, typeof(Image)).GetComponent<Image>());
                Set(editor.attributeVisualizer, f, line);
            }
            // Stars per driver as the inspector holds them: girl 3/2/1/2, panda 1/1/3/2.
            object girl = Get<object>(editor.attributeVisualizer, "girl"), panda = Get<object>(editor.attributeVisualizer, "panda");
            // Writes the four star values onto each driver's data object, in the same field order
            // as the lines.
            foreach (var (vo, stars) in new[] { (girl, new[] { 3f, 2f, 1f, 2f }), (panda, new[] { 1f, 1f, 3f, 2f }) })
                for (int i = 0; i < 4; i++) Set(vo, new[] { "acceleration", "handling", "speed", "drift" }[i], stars[i]);
            // One button per driver. Its click passes that button's own dropdown to SelectRacer,
            // as the scene would.
            editor.matchObjects = new[] { RacerTypes.girl, RacerTypes.panda }.Select(type =>
            {
                GameObject b = Go("Driver_" + type, t, typeof(Button), typeof(RacerTypeDropdown));
                b.GetComponent<RacerTypeDropdown>().type = type;
                b.GetComponent<Button>().onClick.AddListener(() => editor.SelectRacer(b.GetComponent<RacerTypeDropdown>()));
                return new Menu_CharacterEditor.MatchObjects { button = b, racerType = type };
            }).ToArray();
        });
        // Reads each bar as stars: fillAmount times 3, rounded to two places, so a full bar reads
        // 3 and a bar at one third reads 1.
        Func<float[]> bars = () => new[] { "acceleration", "handling", "speed", "drift" }
            .Select(f => (float)Math.Round(editor.attributeVisualizer.transform.Find(f + "/Bar").GetComponent<Image>().fillAmount * 3f, 2)).ToArray();
        // Finds the factory driver whose prefab name begins the seated character's name, so a
        // suffix on the instance name still matches.
        Func<RacerTypes> seated = () => Array.Find(RacerFactory.instance.drivers, d => editor.singleplayerField.racerAnchor
            .GetComponentInChildren<RacerAnimationManager_Character>().name.StartsWith(d.prefab.name)).type;

        m.menu.Click_Championship();
        Engine.RunSeconds(1f);
        Assert.Same(m.screens["characterEditor"], m.Active);
        // With no choice made, girl is seated and her bars read 3/2/1/2.
        Assert.Equal(RacerTypes.girl, seated());
        Assert.Equal(new[] { 3f, 2f, 1f, 2f }, bars());

        m.screens["characterEditor"].transform.Find("Driver_panda").GetComponent<Button>().onClick.Invoke();
        Engine.RunSeconds(1f);
        Assert.Equal(RacerTypes.panda, seated());
        Assert.Equal(new[] { 1f, 1f, 3f, 2f }, bars());

        // Confirming moves on to mode select and stores panda in the primary local player's visual
        // setup.
        editor.ConfirmRacerSelection();
        Engine.RunSeconds(1f);
        Assert.Same(m.screens["modeselect"], m.Active);
        Assert.Equal(RacerTypes.panda, ((RacerPlayer)WK_NetworkPlayer.primaryLocalPlayer).VisualSetup.racerType);
    }

    [Fact]
    public void Profile_list_has_no_create_button_at_eleven_profiles()
    {
        // Eleven accounts, P0 to P10, all created before the menu wakes.
        for (int i = 0; i < 11; i++) Profile.CreateAccount("P" + i);
        MenuScene m = BuildMenu(ProfileScreens);
        Transform list = m.screens["profileSelection"].transform.Find("List");
        m.menu.Click_Profile();
        Engine.RunSeconds(1f);
        // 11 profile buttons plus the delete entry make 12; the create entry is left out at this
        // count.
        Assert.Equal(12, list.childCount); // 11 profiles and "delete"; no room for another
        // The last child, index 11, is the delete entry, with its container shown.
        Assert.True(list.GetChild(11).Find("deleteContainer").gameObject.activeSelf);
    }

    [Fact]
    public void Deleting_the_only_profile_leads_to_profile_creation_with_no_way_back()
    {
        Profile.CreateAccount("ANNA");
        MenuScene m = BuildMenu(ProfileScreens);
        m.menu.Click_Profile();
        Engine.RunSeconds(1f);
        // With a single profile, index 0 is ANNA, index 1 is "create" and index 2 is "delete
        // ANNA".
        m.screens["profileSelection"].transform.Find("List").GetChild(2).GetComponent<Button>().onClick.Invoke();
        m.alert.btContinue.GetComponent<Button>().onClick.Invoke();
        Engine.RunSeconds(1f);
        Assert.Same(m.screens["profileCreation"], m.Active);
        // Profile creation becomes the root state, so back is disabled until a profile exists.
        Assert.False(m.back.interactable);
        Assert.Empty(Profile.AllProfiles);
    }

}
