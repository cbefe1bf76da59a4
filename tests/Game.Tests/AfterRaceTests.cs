using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screens after a race: results, time trial, score, cup ranking, podium, the flow between them
/// and the unlocks. Each test leaves the world as a finished race leaves it (RaceManager, TrackManager
/// with finished racers, a profile) and opens the screens as the HUD scene holds them.
/// </summary>
public class AfterRaceTests : EngineTest
{

    // ---------- helpers: what the scenes and a finished race hold ----------

    /// <summary>The child at a '/' path under root, created (with its parents) when missing.</summary>
    static GameObject Node(GameObject root, string path)
    {
        Transform t = root.transform;
        foreach (string part in path.Split('/'))
        {
            Transform c = t.Find(part);
            if (c == null) { c = new GameObject(part).transform; c.SetParent(t, false); }
            t = c;
        }
        return t.gameObject;
    }

    static T Add<T>(GameObject root, string path) where T : Component => Node(root, path).AddComponent<T>();

    /// <summary>An inactive root to build a screen under before its components wake.</summary>
    static GameObject Root(string name, GameObject parent)
    {
        GameObject go = parent == null ? new GameObject(name) : Node(parent, name);
        go.SetActive(false);
        return go;
    }

    static T Inactive<T>() where T : Component => Root(typeof(T).Name, null).AddComponent<T>();

    static string Label(GameObject root, string path) => root.transform.Find(path).GetComponent<Text>().text;

    static string[] Labels(GameObject root, string prefix, params string[] paths) => Array.ConvertAll(paths, p => Label(root, prefix + p));

    static float Alpha(GameObject root, string path) => root.transform.Find(path).GetComponent<CanvasGroup>().alpha;

    static TrackData Track(Profile.PlayerProfile p, int track) => p.GetGlobalRaceData.CupBySpeedAndID(RaceSpeed.ccm100, track / 4).TrackByID(track);

    static Profile.PlayerProfile Saved(Profile.PlayerProfile p) => SaveManager.GetInstance().Load<Profile.PlayerProfile>(p.PlayerID.ToString());

    /// <summary>The menu scene's race manager and the track's manager.</summary>
    static RaceManager Race(RaceSetupVO.GameMode mode, int track = 0)
    {
        RaceManager rm = RaceScene.BuildMenu();
        rm.raceSetupVO = new RaceSetupVO { gameMode = mode, raceSpeed = RaceSpeed.ccm100, cupID = track / 4, raceTrackID = track, currentCupTrackID = track % 4, spawnAI = false };
        Spawn<TrackManager>();
        return rm;
    }

    /// <summary>A racer in running order (its kart stays inactive: it does not drive here).</summary>
    static Racer Join(string name, bool human = false, RacerTypes type = RacerTypes.girl, RacerPlayer p = null)
    {
        p = p ?? Spawn<RacerPlayer>(name);
        p.isPlayerControlled = human;
        Set(p, "playerName", name);
        p.ChangeVisualSetup(new RacerVisualSetup { racerType = type });
        Racer r = Root(name + " kart", null).AddComponent<Racer>();
        Set(r, "_player", p);
        Set(p, "racer", r);
        RacerTrackData data = new RacerTrackData(r, 0.25f);
        ((List<RacerTrackData>)Get(TrackManager.instance, "racers")).Add(data);
        ((Dictionary<Racer, RacerTrackData>)Get(TrackManager.instance, "racerToData")).Add(r, data);
        RaceManager.instance.allRacers.Add(r);
        if (human && Racer.mainRacer == null) Racer.mainRacer = r;
        return r;
    }

    /// <summary>The finish as the player reports it to the track.</summary>
    static void Finish(Racer r, float time)
    {
        Set(r.player, "raceTime", time);
        TrackManager.instance.RacerFinishedRace(r, time);
    }

    /// <summary>The race statistics collector on the main racer, as the race start sets it up.</summary>
    static void Collect(RaceManager rm, Racer me)
    {
        Racer.playerVehicle = me.gameObject.AddComponent<RacerVehicle>();
        DataCollector.CreateNew(me, rm.raceSetupVO, rm.CategoriesData);
    }

    /// <summary>Single player hosts a local server; returns its own (human) player.</summary>
    static RacerPlayer LocalServer()
    {
        WK_NetworkHandler handler = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/NetworkHandler")).GetComponent<WK_NetworkHandler>();
        handler.InitializeNetwork();
        handler.StartLocalServer();
        Assert.True(Engine.RunUntil(() => WK_NetworkPlayer.primaryLocalPlayer != null, 60));
        // The round was started, so its callbacks object exists.
        GameObject callbacks = UnityEngine.Object.Instantiate(handler.GetServerCallbackPrefab());
        UnityEngine.Networking.NetworkServer.Spawn(callbacks);
        Set(typeof(WK_NetworkServerManager), "callbacks", callbacks.GetComponent<WK_NetworkServerCallbacks>());
        return (RacerPlayer)WK_NetworkPlayer.primaryLocalPlayer;
    }

    /// <summary>The results table: header, three rows, continue and home.</summary>
    static GameObject RankingScreen<T>(GameObject parent = null) where T : WK_RankingMenu
    {
        GameObject root = Root(typeof(T).Name, parent);
        T menu = root.AddComponent<T>();
        Set(menu, "homeButton", Node(root, "Home"));
        Add<Text>(root, "Rows/HeaderRow/TitleRight/Title");
        Add<CanvasGroup>(root, "Continue");
        WK_RankingHeader header = Add<WK_RankingHeader>(root, "Rows/Header");
        Set(header, "raceTitle", Add<Text>(root, "Rows/Header/Title"));
        for (int i = 0; i < 3; i++)
        {
            GameObject row = Node(root, "Rows/Grid/Row" + i);
            row.AddComponent<CanvasGroup>();
            row.AddComponent<UGUIFader>();
            WK_RankingDataRowVO vo = row.AddComponent<WK_RankingDataRowVO>();
            vo.playerColor = Add<Image>(row, "Color");
            foreach (string key in new[] { "PlayerName", "Score", "Stars", "Position" })
            {
                Set(vo, "key_" + key, key);
                Add<Text>(row, key);
            }
        }
        root.SetActive(true);
        return root;
    }

    static readonly string[] Bars = { "Place", "Difficulty", "Drift", "ColEnergy", "RestEnergy", "HitEnemies" };

    /// <summary>The score screen: six category bars, the total, the level bar and the medal.</summary>
    static GameObject ScoreScreen(GameObject parent = null)
    {
        GameObject root = Root("Score", parent);
        root.AddComponent<Canvas>();
        foreach (string bar in Bars)
        {
            string b = "Rows/ScoreRow/ScoreColumn/" + bar;
            // The bar's background grows from its own width (100) towards the label's (400).
            Add<RectTransform>(root, b + "/Label").sizeDelta = new Vector2(400f, 50f);
            Add<Image>(root, b + "/Label/BG").gameObject.AddComponent<UGUIFader>();
            Add<TextLabelLocalization>(root, b + "/Label/Text").gameObject.AddComponent<UGUIFader>();
            foreach (string part in new[] { "/Value", "/Points" })
            {
                Add<Image>(root, b + part).gameObject.AddComponent<UGUIFader>();
                Add<Text>(root, b + part + "/Text").gameObject.AddComponent<UGUIFader>();
            }
            Add<ScoreBar>(root, b);
        }
        Add<Image>(root, "Rows/TrackScore").gameObject.AddComponent<UGUIFader>().gameObject.AddComponent<TrackScore>();
        Add<Text>(root, "Rows/TrackScore/Text").gameObject.AddComponent<UGUIFader>().gameObject.AddComponent<TransformBouncer>();
        string level = "Rows/LowerRow/LevelBar/Bar/";
        foreach (string t in new[] { "Current_Level/Text", "Next_Level/Text", "BarAndSubtitle/SubTitle" }) Add<Text>(root, level + t);
        Add<TransformBouncer>(root, level + "Next_Level");
        Add<RectTransform>(root, level + "BarAndSubtitle/StatusBar/Score");
        Add<ParticleSystem>(root, level + "BarAndSubtitle/StatusBar/levelbar_explosion_particle");
        Add<ParticleSystem>(root, level + "BarAndSubtitle/StatusBar/Menu_Particle_green");
        Add<LevelBar>(root, "Rows/LowerRow/LevelBar");
        Add<Image>(root, "Medal/BG/Color");
        foreach (string t in new[] { "Text", "Subline", "Points" }) Add<Text>(root, "Medal/BG/" + t).gameObject.AddComponent<UGUIFader>();
        Add<TransformBouncer>(root, "Medal/BG/Points").gameObject.AddComponent<FloatingText>();
        Add<CanvasGroup>(root, "Medal").gameObject.AddComponent<UGUIFader>().gameObject.AddComponent<TransformBouncer>().gameObject.AddComponent<AwardLayer>();
        Add<CanvasGroup>(root, "Continue").gameObject.AddComponent<UGUIFader>();
        WK_ScoreMenu menu = root.AddComponent<WK_ScoreMenu>();
        foreach (string f in new[] { "gamecenterIcon", "googlePlayIcon", "continueButton", "restartMatchButton" }) Set(menu, f, Node(root, f));
        return root;
    }

    /// <summary>The race scene's HUD with the results, cup and score screens.</summary>
    static WK_HUDScreenManager Hud()
    {
        GameObject hud = Root("HUD", null);
        hud.AddComponent<Canvas>();
        GameObject menus = Add<RectTransform>(hud, "ModalMenues").gameObject;
        WK_HUDScreenManager screens = hud.AddComponent<WK_HUDScreenManager>();
        screens.rankingScreen = RankingScreen<WK_RankingMenu>(menus).GetComponent<WK_BasicHUDMenu>();
        screens.cupScreen = RankingScreen<WK_CupRankingMenu>(menus).GetComponent<WK_BasicHUDMenu>();
        screens.scoreScreen = ScoreScreen(menus).GetComponent<WK_ScoreMenu>();
        // Screens these flows do not reach (the HUD hides them all when it goes).
        screens.pauseScreen = Inactive<WK_PauseMenu>();
        screens.optionsScreen = Inactive<WK_OptionsMenu>();
        screens.timeTrialScreen = Inactive<WK_TimeTrialMenu>();
        screens.victoryScreen = Inactive<WK_VictoryCeremonyMenu>();
        screens.cinematicBorders = Inactive<WK_CinematicBorders>();
        hud.SetActive(true);
        return screens;
    }

    /// <summary>Continue on the score screen: skips the counting, then the level bar, then goes on.</summary>
    static void ContinueThroughScore(WK_HUDScreenManager screens)
    {
        for (int i = 0; i < 3; i++)
        {
            ((WK_ScoreMenu)screens.scoreScreen).Click_Next();
            Engine.Step();
        }
    }

    // ---------- 25: results table ----------

    [Fact]
    public void Results_table_lists_finishers_with_times_and_saves_best_time_and_stars()
    {
        Profile.PlayerProfile ann = Profile.CreateAccount("Ann");
        Race(RaceSetupVO.GameMode.SingleMatch, track: 1);
        Racer me = Join("Ann", human: true);
        Racer bot = Join("Bot");
        Join("Slow");
        Finish(bot, 80.5f);
        Finish(me, 83.25f);

        GameObject screen = RankingScreen<WK_RankingMenu>();
        Engine.RunSeconds(0.5f);

        Assert.Equal(new[] { "100KW", "ALPINE" }, Labels(screen, "Rows/", "HeaderRow/TitleRight/Title", "Header/Title"));
        Assert.Equal(new[] { "1", "Bot", "01:20:50" }, Labels(screen, "Rows/Grid/Row0/", "Position", "PlayerName", "Score"));
        Assert.Equal(new[] { "2", "Ann", "01:23:25" }, Labels(screen, "Rows/Grid/Row1/", "Position", "PlayerName", "Score"));
        // The racer still driving has no row yet; Continue opens once the human is through.
        Assert.Equal(new[] { 1f, 1f, 0f }, new[] { Alpha(screen, "Rows/Grid/Row0"), Alpha(screen, "Rows/Grid/Row1"), Alpha(screen, "Rows/Grid/Row2") });
        Assert.True(screen.transform.Find("Continue").GetComponent<CanvasGroup>().interactable);
        TrackData saved = Track(Saved(ann), 1);
        Assert.Equal(83.25f, saved.BestTime);
        Assert.Equal(2, saved.highestStarCount);
    }

    // ---------- 26: time trial best times ----------

    [Fact]
    public void Time_trial_table_ranks_best_times_of_all_profiles_and_saves_the_new_time()
    {
        Race(RaceSetupVO.GameMode.TimeTrial, track: 1);
        Track(Profile.CreateAccount("Bea"), 1).SetNewTime(70f);
        Profile.Save();
        Profile.PlayerProfile ann = Profile.CreateAccount("Ann");
        Track(ann, 1).SetNewTime(90f);
        Finish(Join("Ann", human: true), 75.5f);

        GameObject root = Root("TimeTrial", null);
        WK_TimeTrialMenu menu = root.AddComponent<WK_TimeTrialMenu>();
        WK_TimeTrialHeader header = Add<WK_TimeTrialHeader>(root, "Header");
        foreach (string f in new[] { "raceTitle", "raceCaption", "gameModeTitle" }) Set(header, f, Add<Text>(root, "Header/" + f));
        Set(menu, "timeTrialHeader", header);
        Set(menu, "currentTime", Add<Text>(root, "CurrentTime"));
        Set(menu, "entriesParent", Node(root, "Entries").transform);
        Set(menu, "personalBestBeaten", Node(root, "BestBeaten"));
        root.SetActive(true);
        Engine.Step();

        Assert.Equal(new[] { "ALPINE", "RACING", "100KW", "01:15:50" }, Labels(root, "", "Header/raceTitle", "Header/raceCaption", "Header/gameModeTitle", "CurrentTime"));
        Transform entries = root.transform.Find("Entries");
        Assert.Equal(3, entries.childCount);
        string[] rows = new string[3];
        for (int i = 0; i < 3; i++) rows[i] = string.Join(" ", Labels(entries.GetChild(i).gameObject, "", "Place", "Name", "Time"));
        Assert.Equal(new[] { "1 Bea 01:10:00", "2 Ann 01:15:50", "3 Ann 01:30:00" }, rows);
        // Bea still holds the top time: no "best beaten" badge.
        Assert.False(root.transform.Find("BestBeaten").gameObject.activeSelf);
        Assert.Equal(new[] { 75.5f, 90f, -1f }, Track(Saved(ann), 1).AllTimeBests[0..3]);
        // The score is kept too, though the time already improved.
        Assert.Equal(ScoreTable.PointsPerPosition(1), Track(Saved(ann), 1).BestScore);
    }

    // ---------- 27: score and XP ----------

    [Fact]
    public void Score_screen_counts_categories_awards_a_medal_and_saves_xp_and_level()
    {
        Profile.PlayerProfile ann = Profile.CreateAccount("Ann");
        RaceManager rm = Race(RaceSetupVO.GameMode.SingleMatch, track: 1);
        Racer me = Join("Ann", human: true);
        Join("Bot");
        // What the race collects for the main racer: 6 coins, 5 hits, a full boost at the finish.
        Collect(rm, me);
        for (int i = 0; i < 6; i++) me.onCoinCollected();
        for (int i = 0; i < 5; i++) me.onEnemyHit();
        me.player.boostFillState = 1f;
        Finish(me, 100f);
        me.onRaceFinished();

        GameObject screen = ScoreScreen();
        screen.SetActive(true);
        Assert.True(Engine.RunUntil(() => Alpha(screen, "Continue") == 1f, 4000));

        string column = "Rows/ScoreRow/ScoreColumn/";
        Assert.Equal(new[] { "20", "5", "0", "3", "10", "5" }, Array.ConvertAll(Bars, b => Label(screen, column + b + "/Points/Text")));
        Assert.Equal(new[] { "1.", "100KW", "0 m", "6", "100 %", "5" }, Array.ConvertAll(Bars, b => Label(screen, column + b + "/Value/Text")));
        // Each bar grows by its category's level, in sixths of the way to the label's width.
        Assert.Equal(new[] { 400f, 250f, 100f, 100f, 400f, 150f }, Array.ConvertAll(Bars, b => screen.transform.Find(column + b + "/Label/BG").GetComponent<RectTransform>().sizeDelta.x));
        Assert.Equal("43", Label(screen, "Rows/TrackScore/Text"));
        // A full boost beats five hits: the Pennywise medal with 10 points.
        Assert.Equal(new[] { "Pennywise", "+10" }, Labels(screen, "Medal/BG/", "Text", "Points"));
        Assert.Equal(1f, Alpha(screen, "Medal"));
        // 53 XP: past the first level (30), 27 points short of the next.
        Assert.Equal(new[] { "1", "2", "27 POINTS" }, Labels(screen, "Rows/LowerRow/LevelBar/Bar/", "Current_Level/Text", "Next_Level/Text", "BarAndSubtitle/SubTitle"));
        Profile.PlayerProfile saved = Saved(ann);
        Assert.Equal(new[] { 53, 1, 53 }, new[] { saved.experiencePoints, saved.playerLevel, Track(saved, 1).BestScore });
    }

    [Fact]
    public void A_skipped_slow_time_trial_scores_no_time_beaten_points_and_shows_the_points_still_missing()
    {
        Profile.PlayerProfile ann = Profile.CreateAccount("Ann");
        RaceManager rm = Race(RaceSetupVO.GameMode.TimeTrial, track: 1);
        Profile.LoadedProfile.experiencePoints = 1100;
        rm.raceSetupVO.raceSpeed = RaceSpeed.ccm200;
        Racer me = Join("Ann", human: true);
        Collect(rm, me);
        Set(rm, "raceTime", 999f);
        Finish(me, 999f);
        me.onRaceFinished();

        GameObject screen = ScoreScreen();
        screen.SetActive(true);
        Engine.Step();
        WK_ScoreMenu menu = screen.GetComponent<WK_ScoreMenu>();
        menu.Click_Next();
        Engine.Step();
        menu.Click_Next();
        Engine.Step();
        Assert.Equal(new[] { "0", "0" }, Labels(screen, "Rows/ScoreRow/ScoreColumn/Place/", "Value/Text", "Points/Text"));
        // 1100 + 19 XP: past 580 points each level costs 70 more than the one before, so level 7 runs from 840 to 1170.
        Assert.Equal(new[] { "7", "8", "51 POINTS" }, Labels(screen, "Rows/LowerRow/LevelBar/Bar/", "Current_Level/Text", "Next_Level/Text", "BarAndSubtitle/SubTitle"));
        Assert.Equal(7, Saved(ann).playerLevel);
        // The skip still reports the award that was won.
        Assert.True(Get<ScoreVO>(menu, "scoreVO").awardCollected);
    }

    // ---------- 28: cup ranking and podium ----------

    /// <summary>A cup racer with the points and stars of the cup's earlier races.</summary>
    static Racer CupRacer(string name, int points, int stars, bool human = false, RacerTypes type = RacerTypes.girl)
    {
        Racer r = Join(name, human, type);
        Set(r.player, "pointsBeforeRound", points);
        Set(r.player, "starsBeforeRound", stars);
        return r;
    }

    /// <summary>The podium screen: six labelled places, three sockets for the drivers, its camera.</summary>
    static GameObject VictoryScreen(GameObject canvas)
    {
        GameObject root = Root("Victory", canvas);
        Add<Camera>(root, "VictoryCam");
        PodiumSetup podium = Add<PodiumSetup>(root, "Podium");
        Set(podium, "descendingPodiumSockets", Array.ConvertAll(new[] { 0, 1, 2 }, i => Node(root, "Podium/Socket" + i).transform));
        foreach (string place in new[] { "first", "second", "third", "fourth", "fifth", "sixth" })
        {
            foreach (string t in new[] { "/Text", "/Stars/Stars", "/Stars/Points" }) Add<Text>(root, "Podium/" + place + t);
            Set(podium, place, Add<PodiumLabels>(root, "Podium/" + place));
        }
        Set(root.AddComponent<WK_VictoryCeremonyMenu>(), "glitterParticleEffectPrefab", new GameObject("Glitter"));
        // The driver models the factory hands out.
        Spawn<RacerFactory>().drivers = Array.ConvertAll(new[] { RacerTypes.girl, RacerTypes.panda, RacerTypes.robot }, t =>
        {
            GameObject model = Root(t + " model", null);
            Node(model, "Body");
            model.AddComponent<RacerAnimationManager_Character>();
            return new RacerFactory.DriverVisuals { type = t, prefab = model };
        });
        return root;
    }

    [Fact]
    public void Cup_ranking_sums_the_races_and_the_podium_saves_the_trophy()
    {
        Profile.PlayerProfile ann = Profile.CreateAccount("Ann");
        Race(RaceSetupVO.GameMode.Cup, track: 3);
        // The cup's last race: Bot wins it and has more stars, but Ann leads the cup on points.
        Racer bot = CupRacer("Bot", 21, 10, type: RacerTypes.panda);
        Racer me = CupRacer("Ann", 30, 9, human: true);
        Racer slow = CupRacer("Slow", 0, 0, type: RacerTypes.robot);
        Finish(bot, 80f);
        Finish(me, 81f);
        Finish(slow, 90f);

        GameObject cup = RankingScreen<WK_CupRankingMenu>();
        Engine.Step();
        string[] rows = new string[3];
        for (int i = 0; i < 3; i++) rows[i] = string.Join(" ", Labels(cup, "Rows/Grid/Row" + i + "/", "PlayerName", "Score", "Stars"));
        Assert.Equal(new[] { "Ann 37 11", "Bot 31 13", "Slow 5 1" }, rows);

        GameObject canvas = new GameObject("HUD");
        canvas.AddComponent<Canvas>();
        GameObject podium = VictoryScreen(canvas);
        podium.SetActive(true);
        Engine.Step();

        Assert.Equal(new[] { "Ann", "11", "37" }, Labels(podium, "Podium/first/", "Text", "Stars/Stars", "Stars/Points"));
        // Places without a racer stay empty.
        Assert.Equal(new[] { "Slow", "", "-" }, Labels(podium, "Podium/", "third/Text", "fourth/Text", "fourth/Stars/Points"));
        Assert.Equal("girl model(Clone)", podium.transform.Find("Podium/Socket0").GetChild(0).name);
        Assert.Equal("panda model(Clone)", podium.transform.Find("Podium/Socket1").GetChild(0).name);
        CupData saved = Saved(ann).GetGlobalRaceData.CupBySpeedAndID(RaceSpeed.ccm100, 0);
        Assert.Equal(CupData.Trophy.Gold, saved.WonTrophy);
        // Ann's own 11 stars are her record, not Bot's 13.
        Assert.True(saved.SetStars(12));
    }

    [Fact]
    public void A_cup_trophy_is_only_ever_improved()
    {
        CupData cup = new CupData(0);
        cup.SetTrophy(4);
        Assert.Equal(CupData.Trophy.NoTrophy, cup.WonTrophy);
        cup.SetTrophy(3);
        Assert.Equal(CupData.Trophy.Bronce, cup.WonTrophy);
        cup.SetTrophy(1);
        Assert.Equal(CupData.Trophy.Gold, cup.WonTrophy);
        cup.SetTrophy(2);
        Assert.Equal(CupData.Trophy.Gold, cup.WonTrophy);
    }

    // ---------- 29: flow between the screens ----------

    [Fact]
    public void After_a_cup_race_the_screens_follow_in_order_and_the_next_cup_race_loads()
    {
        Profile.CreateAccount("Ann");
        RacerPlayer host = LocalServer();
        // The second race of the Claire cup is over: Ann (10 points from the first race) is second.
        RaceManager rm = Race(RaceSetupVO.GameMode.Cup, track: 1);
        Racer me = Join("Ann", human: true, p: host);
        Set(me.player, "pointsBeforeRound", 10);
        Racer bot = Join("Bot");
        Collect(rm, me);
        Finish(bot, 80f);
        Finish(me, 82f);
        me.onRaceFinished();
        WK_HUDScreenManager screens = Hud();

        rm.FinishedRace();
        Engine.Step();
        Assert.Equal(screens.rankingScreen, screens.currentScreen);
        Assert.True(screens.rankingScreen.gameObject.activeInHierarchy);
        screens.Click_NextScreen(screens.rankingScreen);
        Engine.Step();
        Assert.Equal(screens.cupScreen, screens.currentScreen);
        Assert.False(screens.rankingScreen.gameObject.activeSelf);
        screens.Click_NextScreen(screens.cupScreen);
        Engine.Step();
        Assert.Equal(screens.scoreScreen, screens.currentScreen);
        ContinueThroughScore(screens);

        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Claire_03_Main", 300));
        Assert.Equal(new[] { 2, 2 }, new[] { rm.raceSetupVO.raceTrackID, rm.raceSetupVO.currentCupTrackID });
        // The cup's points carry over into the next race: 10 + 7 for second place.
        Assert.Equal(17, me.player.RacerPlacingPoints);
    }

    [Fact]
    public void A_single_race_goes_from_results_straight_to_score_and_back_to_the_menu()
    {
        Profile.CreateAccount("Ann");
        RacerPlayer host = LocalServer();
        RaceManager rm = Race(RaceSetupVO.GameMode.SingleMatch);
        Racer me = Join("Ann", human: true, p: host);
        Collect(rm, me);
        Finish(me, 82f);
        me.onRaceFinished();
        WK_HUDScreenManager screens = Hud();

        rm.FinishedRace();
        Engine.Step();
        screens.Click_NextScreen(screens.rankingScreen);
        Engine.Step();
        Assert.Equal(screens.scoreScreen, screens.currentScreen);
        ContinueThroughScore(screens);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 300));
    }

    // ---------- 30: unlocks and locked buttons ----------

    /// <summary>The menu scene's alert host with its general alert view.</summary>
    static GameObject Alerts()
    {
        Spawn<UnityEngine.EventSystems.EventSystem>();
        GameObject root = Root("Alerts", null);
        WK_AlertViewManager manager = root.AddComponent<WK_AlertViewManager>();
        WK_AlertView view = Add<WK_AlertView>(root, "Alert");
        foreach (string f in new[] { "textBody", "textAchievement", "textSubline", "textTitle" }) Set(view, f, Add<Text>(root, "Alert/" + f).gameObject);
        foreach (string f in new[] { "btContinue", "btCancel", "btTilt", "btTouch", "btGamepad", "btSiriTilt", "btSiriTouch" }) Set(view, f, Node(root, "Alert/" + f));
        Set(view, "imageContentBackground", Add<Image>(root, "Alert/Background").gameObject.AddComponent<Button>().gameObject);
        Set(manager, "simpleAlertView", view);
        root.SetActive(true);
        return root;
    }

    /// <summary>A menu button behind an achievement lock, with its lock image; logs its presses.</summary>
    static WK_UIButton LockedButton(AchievmentLock key, List<string> pressed)
    {
        GameObject go = Root(key.ToString(), null);
        WK_UIButton button = go.AddComponent<WK_UIButton>();
        WK_BtAchievementLockAddon addon = go.AddComponent<WK_BtAchievementLockAddon>();
        addon.lockKey = key;
        addon.lockImage = Add<Image>(go, "Lock").gameObject;
        button.onClick.AddListener(() => pressed.Add(key.ToString()));
        go.SetActive(true);
        return button;
    }

    [Fact]
    public void Stars_unlock_the_next_track_and_a_still_locked_button_tells_why()
    {
        Profile.PlayerProfile ann = Profile.CreateAccount("Ann");
        List<string> pressed = new List<string>();
        WK_UIButton track2 = LockedButton(AchievmentLock.racetrack_02, pressed);
        WK_UIButton track3 = LockedButton(AchievmentLock.racetrack_03, pressed);
        Assert.True(track2.transform.Find("Lock").gameObject.activeSelf);

        // Three stars on the cup's first track at 100kW, then the check at the score screen's end.
        Track(ann, 0).SetStars(3);
        WK_AchievementManager.Instance().updateAchievements(false);
        Assert.Contains(Saved(ann).Achievement, a => a.lockKey == AchievmentLock.racetrack_02 && a.whichRaceSpeed == RaceSpeed.ccm100 && a.whichCup == CupSetup.CupType.Girl && a.whichTrack == Courses.CourseNo.track_02);

        // Back in the track selection: track 2 is open, track 3 still needs a star on track 2.
        GameObject alerts = Alerts();
        track2.gameObject.SetActive(false);
        track2.gameObject.SetActive(true);
        Assert.False(track2.transform.Find("Lock").gameObject.activeSelf);
        track2.OnPointerClick(null);
        track3.OnPointerClick(null);
        Assert.Equal(new[] { "racetrack_02" }, pressed.ToArray());
        Assert.True(alerts.transform.Find("Alert").gameObject.activeInHierarchy);
        Assert.Equal(new[] { "NOT YET, ANN!", "Collect 1 star on the track before to unlock this track." }, Labels(alerts, "Alert/", "textTitle", "textBody"));
    }
}
