using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using static EngineTest;

/// <summary>
/// The race as the game's scenes hold it: the menu-scene objects (RaceManager with its prefabs),
/// the kart, HUD and camera prefabs, and a loop track built when the track scene loads (waypoint
/// ring, TrackManager, six start positions, goal marker). StartSingleRace starts a single-player
/// round through WK_NetworkHandler and runs it until the countdown is over.
/// </summary>
public static class RaceScene
{
    /// <summary>Waypoints of the loop track, in driving order; waypoint 0 is the start/finish line.</summary>
    public static AIWaypoint[] Waypoints;

    /// <summary>Called with the track scene's root after the track is built (add item boxes etc.).</summary>
    public static Action<GameObject> OnTrackBuilt;

    public const float Radius = 100f;
    public const int WaypointCount = 16;

    static GameObject prefabs;

    /// <summary>Builds the menu scene and starts a single-player round; returns once the countdown is over.</summary>
    public static RaceManager StartSingleRace(RaceSetupVO.GameMode mode = RaceSetupVO.GameMode.SingleMatch, bool spawnAI = true, RaceSpeed speed = RaceSpeed.ccm100)
    {
        BeginSingleRace(mode, spawnAI, speed);
        if (!Engine.RunUntil(() => RaceManager.instance.RaceIsStarted, 1500))
        {
            throw new Exception("the race did not start");
        }
        return RaceManager.instance;
    }

    /// <summary>Builds the menu scene and asks for a single-player round; the round then runs on the player loop.</summary>
    public static RaceManager BeginSingleRace(RaceSetupVO.GameMode mode = RaceSetupVO.GameMode.SingleMatch, bool spawnAI = true, RaceSpeed speed = RaceSpeed.ccm100)
    {
        RaceManager manager = BuildMenu();
        RaceSetupVO setup = manager.raceSetupVO;
        setup.gameMode = mode;
        setup.spawnAI = spawnAI;
        setup.raceSpeed = speed;
        setup.raceTrackID = 0;

        WK_NetworkHandler handler = WK_NetworkHandler.instance;
        handler.InitializeNetwork();
        handler.StartLocalServer();
        setup.networkType = WK_NetworkInfo.NetworkTypes.singleplayer;
        handler.StartGameround(setup);
        return manager;
    }

    /// <summary>The menu scene: event system, RaceManager with its prefabs; runs one frame so the helpers spawn.</summary>
    public static RaceManager BuildMenu()
    {
        Racer.mainRacer = null;
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(prefabs);
        SceneManager.sceneLoaded += BuildTrack;

        GameObject events = Inactive("EventSystem");
        events.AddComponent<UnityEngine.EventSystems.EventSystem>();
        events.AddComponent<WK_InControlInputModule>();
        events.AddComponent<EventSystemController>();
        events.SetActive(true);

        GameObject go = Inactive("RaceManager");
        RaceManager manager = go.AddComponent<RaceManager>();
        manager.raceSetupVO = RaceSetupVO.CreateEmpty();
        manager.allRacers = new List<Racer>();
        manager.racerAnimationHandler_RacerPrefab = Prefab("RacerAnimationHandler_Character", typeof(RacerAnimationHandler_Character));
        manager.racerAnimationHandler_KartPrefab = Prefab("RacerAnimationHandler_Kart", typeof(RacerAnimationHandler_Kart));
        manager.aiRubberbandingPrefab = Prefab("AiRubberbanding", typeof(AiRubberbandingSetup));
        manager.racerFactoryPrefab = RacerFactoryPrefab();
        manager.networkPrefab = Resources.Load<GameObject>("Prefabs/NetworkHandler");
        manager.inputSystemPrefab = Prefab("InputSystem", typeof(GamepadPlayerMapper));
        manager.levelObjectFactoryPrefab = Prefab("LevelObjectFactory", typeof(LevelObjectFactory));
        manager.itemFactoryPrefab = Prefab("ItemFactory", typeof(ItemFactory));
        manager.hudScreenManagerPrefab = HUDScreenManagerPrefab();
        manager.tutorialManagerPrefab = Prefab("TutorialManager", typeof(LevelTutorialManager));
        go.SetActive(true);
        Engine.Step();

        RacerPlayer player = WK_NetworkHandler.instance.GetPlayerSetupPrefab().GetComponent<RacerPlayer>();
        player.racerPrefab = KartPrefab();
        return manager;
    }

    /// <summary>The race's screen manager: its modal screens (pause, options, results ...) under "ModalMenues".</summary>
    static GameObject HUDScreenManagerPrefab()
    {
        GameObject go = Prefab("HUDScreenManager", typeof(Canvas), typeof(WK_HUDScreenManager));
        WK_HUDScreenManager manager = go.GetComponent<WK_HUDScreenManager>();
        var screens = new (string field, Type type)[]
        {
            ("pauseScreen", typeof(WK_PauseMenu)), ("optionsScreen", typeof(WK_OptionsMenu)), ("rankingScreen", typeof(WK_RankingMenu)),
            ("scoreScreen", typeof(WK_ScoreMenu)), ("cupScreen", typeof(WK_CupRankingMenu)), ("victoryScreen", typeof(WK_VictoryCeremonyMenu)),
            ("timeTrialScreen", typeof(WK_TimeTrialMenu)), ("cinematicBorders", typeof(WK_CinematicBorders))
        };
        foreach (var screen in screens)
        {
            GameObject s = Node(go, "ModalMenues/" + screen.field);
            s.SetActive(false);
            if (typeof(WK_RankingMenu).IsAssignableFrom(screen.type))
            {
                RankingRows(s);
            }
            Set(manager, screen.field, s.AddComponent(screen.type));
            Fill(s.GetComponent(screen.type), 0);
        }
        return Filled(go);
    }

    /// <summary>The results table's layout: title, header, six rows, continue.</summary>
    static void RankingRows(GameObject screen)
    {
        Node(screen, "Rows/HeaderRow/TitleRight/Title").AddComponent<UnityEngine.UI.Text>();
        Node(screen, "Continue").AddComponent<CanvasGroup>();
        WK_RankingHeader header = Node(screen, "Rows/Header").AddComponent<WK_RankingHeader>();
        Fill(header, 0);
        for (int i = 0; i < 6; i++)
        {
            GameObject row = Node(screen, "Rows/Grid/Row" + i);
            row.AddComponent<CanvasGroup>();
            row.AddComponent<UGUIFader>();
            WK_RankingDataRowVO vo = row.AddComponent<WK_RankingDataRowVO>();
            vo.playerColor = Node(row, "Color").AddComponent<UnityEngine.UI.Image>();
            foreach (string key in new[] { "PlayerName", "Score", "Stars", "Position" })
            {
                Set(vo, "key_" + key, key);
                Node(row, key).AddComponent<UnityEngine.UI.Text>();
            }
        }
    }

    /// <summary>The object at a '/'-separated path under root, made where missing.</summary>
    public static GameObject Node(GameObject root, string path)
    {
        Transform t = root.transform;
        foreach (string part in path.Split('/'))
        {
            Transform c = t.Find(part);
            if (c == null)
            {
                c = new GameObject(part, typeof(RectTransform)).transform;
                c.SetParent(t, false);
            }
            t = c;
        }
        return t.gameObject;
    }

    static GameObject RacerFactoryPrefab()
    {
        GameObject go = Prefab("RacerFactory", typeof(RacerFactory));
        RacerFactory factory = go.GetComponent<RacerFactory>();
        GameObject kart = Prefab("KartVisuals", typeof(RacerAnimationManager_Kart), typeof(RacerSoundManager));
        RacerAnimationManager_Kart anim = kart.GetComponent<RacerAnimationManager_Kart>();
        // Each wheel axis holds its mesh (child 0) and ground anchor (child 1).
        anim.wheelTransforms = Enumerable.Range(0, 4).Select(i => Node(kart, "WheelAxis" + i).transform).ToArray();
        foreach (Transform axis in anim.wheelTransforms)
        {
            Node(axis.gameObject, "Mesh");
            Node(axis.gameObject, "GroundAnchor");
        }
        Node(kart, "BoostBar/Fill").AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        kart.transform.Find("BoostBar").gameObject.AddComponent<RacerBoostbarFiller>();
        anim.steeringWheelTransforms = anim.wheelTransforms.Take(2).ToArray();
        anim.brakeWheelTransforms = anim.wheelTransforms.Skip(2).ToArray();
        // The skidmark prefab is a trail that the kart stops emitting when a wheel lifts.
        anim.skidmarkRenderer = Prefab("Skidmark", typeof(PigeonCoopToolkit.Effects.Trails.Trail));
        factory.kartPrefab = Filled(kart);
        factory.drivers = Enum.GetValues(typeof(RacerTypes)).Cast<RacerTypes>().Select(t => new RacerFactory.DriverVisuals
        {
            type = t,
            prefab = Filled(Prefab("Driver_" + t, typeof(RacerAnimationManager_Character)))
        }).ToArray();
        return go;
    }

    /// <summary>The kart: Racer before RacerVehicle, a rigidbody and box collider, the HUD and camera prefabs.</summary>
    static GameObject KartPrefab()
    {
        GameObject go = Prefab("Kart", typeof(Racer), typeof(Rigidbody), typeof(BoxCollider), typeof(RacerVehicle));
        go.layer = LayerMask.NameToLayer("racer");
        Set(go.GetComponent<Racer>(), "hudPrefab", HUDPrefab());
        GameObject cam = Prefab("FollowCam", typeof(RacerFollowCam));
        GameObject deviceCam = Prefab("DeviceCam", typeof(Camera), typeof(AudioListener));
        deviceCam.tag = "MainCamera";
        Set(cam.GetComponent<RacerFollowCam>(), "slowDeviceCam", deviceCam);
        Set(cam.GetComponent<RacerFollowCam>(), "fastDeviceCam", deviceCam);
        Set(go.GetComponent<Racer>(), "cameraPrefab", Filled(cam));
        RacerFakeWheel[] wheels = new RacerFakeWheel[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject wheel = Node(go, "Wheel" + i);
            wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.5f, i < 2 ? 1f : -1f);
            wheel.AddComponent<SphereCollider>().radius = 0.4f;
            wheels[i] = wheel.AddComponent<RacerFakeWheel>();
        }
        Set(go.GetComponent<RacerVehicle>(), "wheels", wheels);
        GameObject sight = Node(go, "AiSight");
        sight.AddComponent<SphereCollider>().isTrigger = true;
        sight.AddComponent<AiSight>();
        Fill(go.GetComponent<RacerVehicle>(), 0);
        return go;
    }

    /// <summary>A racer's HUD with its minimap (two layouts, switched on by the HUD) and edge-marker prefabs.</summary>
    static GameObject HUDPrefab()
    {
        GameObject go = Prefab("HUD", typeof(Canvas), typeof(IngameHUDHandler));
        IngameHUDHandler hud = go.GetComponent<IngameHUDHandler>();
        GameObject minimap = Prefab("Minimap");
        foreach (string layout in new[] { "Minimap", "MinimapSideways" })
        {
            GameObject m = Node(minimap, layout);
            m.SetActive(false);
            MinimapHandler handler = m.AddComponent<MinimapHandler>();
            foreach (string icon in new[] { "girlIconPrefab", "boyIconPrefab", "robotIconPrefab", "migoIconPrefab", "princessIconPrefab", "pandaIconPrefab" })
            {
                Set(handler, icon, Filled(Prefab(icon, typeof(RectTransform), typeof(MinimapIcon))));
            }
            Fill(handler, 0);
        }
        Set(hud, "minimapPrefab", minimap);
        GameObject ui = Node(go, "CompleteUI");
        ui.AddComponent<Canvas>();
        ui.AddComponent<UnityEngine.UI.CanvasScaler>();
        Set(hud, "completeUI", ui);
        GameObject wrongWay = Node(go, "WrongWay");
        wrongWay.AddComponent<UnityEngine.UI.Image>();
        Set(hud, "wrongWay", wrongWay);
        GameObject touch = Node(go, "TouchControls");
        Fill(touch.AddComponent<WK_TouchInputManager>(), 0);
        hud.hudController = touch.AddComponent<IngameHUDController>();
        Set(hud, "hudCamera", Node(go, "HUDCamera").AddComponent<Camera>());
        foreach (string side in new[] { "brakeButtonLeft", "brakeButtonRight" })
        {
            // Both brake buttons sit at the middle of the HUD camera's view (the screen's centre).
            GameObject button = Node(go, side);
            button.AddComponent<BoxCollider2D>().size = new Vector2(0.05f, 0.05f);
            Set(button.AddComponent<WK_IngameHUD_brakeButton>(), "controller", hud.hudController);
            Set(hud, side, button);
        }
        foreach (string icon in new[] { "iconPandaPrefab", "iconGirlPrefab", "iconBoyPrefab", "iconMigoPrefab", "iconPrincessPrefab", "iconRobotPrefab", "iconItemPrefab" })
        {
            Set(hud, icon, Filled(Prefab(icon, typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(WK_ScreenBorderIndicator))));
        }
        return Filled(go);
    }

    /// <summary>The track scene, built when the round loads it.</summary>
    static void BuildTrack(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != RaceManager.instance.raceSetupVO.raceTrack.mapName)
        {
            return;
        }
        GameObject root = Inactive("Track");

        GameObject managerGO = new GameObject("AIWaypointManager");
        managerGO.SetActive(false);
        AIWaypointManager waypoints = managerGO.AddComponent<AIWaypointManager>();
        Waypoints = new AIWaypoint[WaypointCount];
        for (int i = 0; i < WaypointCount; i++)
        {
            GameObject p = Node(managerGO, "AIWaypoint" + i);
            p.transform.position = TrackPoint((float)i / WaypointCount);
            Waypoints[i] = p.AddComponent<AIWaypoint>();
            Waypoints[i].distanceToStartAlpha = (float)i / WaypointCount;
        }
        for (int i = 0; i < WaypointCount; i++)
        {
            Waypoints[i].AddNewFollowpoint(Waypoints[(i + 1) % WaypointCount]);
        }
        Set(waypoints, "startPoint", Waypoints[0]);
        Set(waypoints, "pathLength", 2f * Mathf.PI * Radius);

        GameObject ground = Node(root, "Road");
        ground.layer = LayerMask.NameToLayer("road");
        ground.transform.position = new Vector3(0f, -1f, Radius);
        ground.AddComponent<BoxCollider>().size = new Vector3(4f * Radius, 2f, 4f * Radius);

        GameObject goal = Node(root, "Goal");
        goal.tag = "finish";
        goal.transform.position = TrackPoint(0f);
        goal.AddComponent<Checkpoint>().type = Checkpoint.GoalType.combiner;

        root.AddComponent<TrackManager>();
        root.AddComponent<RacerFollowCamStartAnimation>();
        Node(root, "Listener");
        GameObject grid = Node(root, "StartPositions");
        grid.AddComponent<StartPositionHandler>();
        for (int i = 0; i < 6; i++)
        {
            GameObject slot = Node(grid, "StartPosition" + i);
            slot.transform.position = TrackPoint(-0.005f * (i + 1)) + Vector3.right * (i % 2 == 0 ? -2f : 2f);
            slot.transform.rotation = Quaternion.LookRotation(Tangent(0f));
            slot.AddComponent<StartPosition>().startPosValue = i;
            Node(slot, "Number").AddComponent<SpriteRenderer>();
        }

        managerGO.SetActive(true);
        root.SetActive(true);
        if (OnTrackBuilt != null)
        {
            OnTrackBuilt(root);
        }
    }

    /// <summary>A point on the loop at the given part of a lap (0 = start/finish line), driving anticlockwise seen from above.</summary>
    public static Vector3 TrackPoint(float alpha)
    {
        float a = alpha * 2f * Mathf.PI;
        return new Vector3(Mathf.Sin(a) * Radius, 0f, (1f - Mathf.Cos(a)) * Radius);
    }

    /// <summary>The driving direction at that part of a lap.</summary>
    public static Vector3 Tangent(float alpha)
    {
        float a = alpha * 2f * Mathf.PI;
        return new Vector3(Mathf.Cos(a), 0f, Mathf.Sin(a));
    }

    /// <summary>Moves a kart along the track to that part of a lap and lets the track manager see it.</summary>
    public static void Place(Racer racer, float alpha)
    {
        racer.transform.position = TrackPoint(alpha);
        racer.transform.rotation = Quaternion.LookRotation(Tangent(alpha));
        Engine.Step();
    }

    /// <summary>Drives a kart once round the track in steps, from just past the line to just past it again.</summary>
    public static void DriveLap(Racer racer)
    {
        for (int i = 1; i <= 20; i++)
        {
            Place(racer, (0.02f + i * 0.05f) % 1f);
        }
    }

    // ---- scene helpers ----

    /// <summary>An inactive scene object, so components added to it wake only when it is switched on.</summary>
    public static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>A prefab (kept inactive, never woken) with the given components.</summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(prefabs.transform, false);
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    static GameObject Filled(GameObject go)
    {
        foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
        {
            Fill(c, 0);
        }
        return go;
    }

    /// <summary>Fills a component's empty inspector references as a scene would: a child with the component (six for arrays), a prefab for *Prefab fields, a blank asset.</summary>
    static void Fill(Component c, int depth)
    {
        for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool serialized = f.IsPublic ? !f.IsDefined(typeof(HideInInspector)) && !f.IsDefined(typeof(NonSerializedAttribute)) : f.IsDefined(typeof(SerializeField));
                if (!serialized)
                {
                    continue;
                }
                if (f.FieldType.IsArray && IsReference(f.FieldType.GetElementType()))
                {
                    Array a = (Array)f.GetValue(c);
                    if (a == null || a.Length == 0)
                    {
                        a = Array.CreateInstance(f.FieldType.GetElementType(), 6);
                        for (int i = 0; i < 6; i++)
                        {
                            a.SetValue(Make(c, f.Name + i, f.FieldType.GetElementType(), false, depth), i);
                        }
                        f.SetValue(c, a);
                    }
                }
                else if (IsReference(f.FieldType) && (f.GetValue(c) as UnityEngine.Object) == null)
                {
                    f.SetValue(c, Make(c, f.Name, f.FieldType, f.Name.ToLowerInvariant().Contains("prefab"), depth));
                }
            }
        }
    }

    static bool IsReference(Type t)
    {
        return typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(UnityEngine.Object)
            && t != typeof(Racer) && !typeof(RacerController).IsAssignableFrom(t) && !typeof(WK_NetworkPlayer).IsAssignableFrom(t);
    }

    static object Make(Component owner, string name, Type type, bool asPrefab, int depth)
    {
        if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
        {
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
        GameObject go = asPrefab ? Prefab(name) : Node(owner.gameObject, name);
        if (type == typeof(GameObject) || type == typeof(Transform))
        {
            return type == typeof(GameObject) ? (object)go : go.transform;
        }
        Component c = go.GetComponent(type) ?? go.AddComponent(type);
        if (depth < 2 && c is MonoBehaviour)
        {
            Fill(c, depth + 1);
        }
        return c;
    }

}
