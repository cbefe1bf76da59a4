/*
 * Builds the main menu, shop, parental gate, more-apps panel, help web view, split-screen editor
 * and LAN lobby out of bare scene objects, then drives them through their public click methods,
 * messages and frame stepping. Private fields are read and written through EngineTest's Get and
 * Set. BuildMenu keeps the menu inactive until every reference is wired, then activates it, and
 * Settle waits for its state change to finish, so most tests follow a click with Settle and then
 * compare State(). Quiz and Answer read the gate's question to choose a button, and the shop,
 * more-apps and guide tests reuse them to get past the gate.
 */
using System;
using System.Linq;
using System.Reflection;
using InControl;
using Soomla.Store;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Split screen, LAN play, the shop and its parental gate, the more-apps panel and the help web view.</summary>
public class NetworkStoreTests : EngineTest
{
    /// <summary>
    /// Set by BuildMenu; Settle and State read it, so tests that use them must call BuildMenu
    /// first.
    /// </summary>
    MainMenuManager menu;
    /// <summary>
    /// Parent that Panel falls back to. The gate tests create it themselves under the name they
    /// pass to WKParentalGate.Show.
    /// </summary>
    Transform canvas;

    public override void Dispose()
    {
        // Store balances outlive an engine reset (a stored purchase): forget the test's own.
        StoreInventory.SetBalanceForTests(WK_InAppManager.IAP_BABOO_CUP_PRODUCT_ID, 0);
        // Only these two product balances are set by the shop test, so only they are reset, and
        // this happens before the base teardown runs.
        StoreInventory.SetBalanceForTests(WK_InAppManager.IAP_BUNDLE_1_PRODUCT_ID, 0);
        base.Dispose();
    }

    /// <summary>A scene object with T whose empty inspector references (objects, components) get child objects to hold.</summary>
    static T Filled<T>(string name, Action<T> before = null) where T : Component
    {
        GameObject go = new GameObject(name);
        // The object is inactive while the component is added and filled. Unity delays Awake and
        // OnEnable until SetActive(true), so they run with every reference already in place.
        go.SetActive(false);
        T c = go.AddComponent<T>();
        Fill(c, 0);
        // Runs after Fill, so the callback can reach the children Fill created, for example
        // LoadingScreen's loadScreen object.
        before?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// Walks each class from the component's own type up to MonoBehaviour, looking only at fields
    /// declared on that class. A missing reference gets a child object named after the field.
    /// </summary>
    static void Fill(Component c, int depth)
    {
        for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only GameObject fields and concrete Component types count, because an abstract
                // type cannot be added with AddComponent.
                bool reference = f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract;
                // Skips fields that already hold a live object; the cast makes the comparison use
                // Unity's null check. It also skips private fields without [SerializeField],
                // leaving only fields the inspector would show.
                if (!reference || (f.GetValue(c) as UnityEngine.Object) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                GameObject child = new GameObject(f.Name);
                child.transform.SetParent(c.transform, false);
                if (f.FieldType == typeof(GameObject)) { f.SetValue(c, child); continue; }
                // Tries GetComponent first, so a type a new object already has, such as Transform,
                // is reused rather than added a second time.
                Component part = child.GetComponent(f.FieldType) ?? child.AddComponent(f.FieldType);
                // Recurses only one level. The references of the top component's new parts are
                // filled, but theirs are not, which keeps the tree at two levels.
                if (depth < 1) Fill(part, depth + 1);
                f.SetValue(c, part);
            }
        }
    }

    /// <summary>
    /// A UI object with a RectTransform under the given parent, or under canvas when no parent is
    /// given. It is inactive unless active is true.
    /// </summary>
    GameObject Panel(string name, Transform parent = null, bool active = false)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        // With no parent given and canvas not yet set, the object stays at the scene root.
        go.transform.SetParent(parent ?? canvas, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>The main menu scene: event system, race manager, canvas with the menu and its panels.</summary>
    void BuildMenu(Action<MainMenuManager> fill = null)
    {
        // The ANNA profile is created before the menu exists; the LAN tests later edit it through
        // Profile.LoadedProfile.
        Profile.CreateAccount("ANNA");
        RaceScene.BuildMenu();

        canvas = new GameObject("MainMenu_Canvas").AddComponent<Canvas>().transform;
        GameObject back = Panel("Back", null, true);
        back.AddComponent<Button>();
        menu = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
        // Awake has already run on the active object, but deactivating it holds back Start until
        // the private fields below are set. The menu is turned on at the end.
        menu.gameObject.SetActive(false);
        // The back button's animator sits on the same active Back object that carries the Button.
        Set(menu, "backButton", back.AddComponent<GUIElementAnimator>());
        Set(menu, "fullscreenControlOverviewPanel", Panel("ControlOverview").AddComponent<MainMenuControlOverviewPanel>());
        Set(menu, "moreAppsController", Panel("MoreApps").AddComponent<MoreAppsViewControllerGUI>());
        menu.blockScreen = Panel("Block");
        // Each named screen is an empty, inactive UI object under the canvas.
        foreach (string f in new[] { "androidGuideButton", "mainMenu_main", "modeselect_main", "TimeTrialButton", "championship_main", "characterEditor_main", "settings_main", "inAppPurchase_main", "net_loading_main", "net_lobby_main", "submenuIOSScreen_main" })
            Set(menu, f, Panel(f));
        // Level select is the only screen that also gets a CanvasGroup and a UGUIFader.
        GameObject levels = Panel("levelselect_main");
        levels.AddComponent<CanvasGroup>();
        levels.AddComponent<UGUIFader>();
        Set(menu, "levelselect_main", levels);
        // Fill leaves GameObject fields as bare objects, so the callback adds what the scripts
        // need: a blur on loadScreen, and a TrackLoadingScreen whose own references are filled.
        Filled<LoadingScreen>("LoadingScreen", l =>
        {
            ((GameObject)Get(l, "loadScreen")).AddComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
            Fill(((GameObject)Get(l, "trackLoadingScreen")).AddComponent<TrackLoadingScreen>(), 0);
        });
        // simpleAlertView is filled one level down, so its text and background fields are bare
        // objects. Here they get Text components, and the background gets an Image and a Button.
        Filled<WK_AlertViewManager>("AlertViewManager", a =>
        {
            WK_AlertView view = (WK_AlertView)Get(a, "simpleAlertView");
            foreach (string f in new[] { "textBody", "textAchievement", "textSubline", "textTitle" }) ((GameObject)Get(view, f)).AddComponent<Text>();
            ((GameObject)Get(view, "imageContentBackground")).AddComponent<Image>().gameObject.AddComponent<Button>();
        });
        GameObject settings = (GameObject)Get(menu, "settings_main");
        // The settings screen is still inactive, so Menu_Options waits to start until the menu
        // opens it. Its four toggles are active children.
        Menu_Options options = settings.AddComponent<Menu_Options>();
        foreach (string f in new[] { "musicToggle", "soundToggle", "touchControlToggle", "tiltControlToggle" })
            Set(options, f, Panel(f, settings.transform, true).AddComponent<Toggle>());
        // The hook runs after the standard scene is built and before activation. Whatever it adds,
        // such as the shop or the character editor, already exists when the menu starts.
        fill?.Invoke(menu);
        menu.gameObject.SetActive(true);
        Settle();
    }

    /// <summary>
    /// Steps three frames so a change that was just requested can begin. It then polls
    /// isChangingState for up to 300 frames and fails the test if the menu never settles.
    /// </summary>
    void Settle()
    {
        Engine.RunFrames(3);
        Assert.True(Engine.RunUntil(() => !(bool)Get(menu, "isChangingState"), 300));
    }

    /// <summary>
    /// The enum name of the menu's current state, for example "inAppPurchase".
    /// </summary>
    string State() { return Get(menu, "currentState").ToString(); }

    /// <summary>The gate's "a x b = ?" as (a, b), and its six answer buttons.</summary>
    static (int a, int b, Button[] buttons) Quiz()
    {
        WKParentalGate gate = WKParentalGate.Instance;
        // The title is split on spaces. For "7 x 3 = ?" this gives "7", "x", "3", "=", "?", so
        // entries 0 and 2 are the factors.
        string[] sum = ((Text)Get(gate, "operationTitle")).text.Split(' ');
        // The gate's answer buttons are its fields button1 through button6.
        return (int.Parse(sum[0]), int.Parse(sum[2]), Enumerable.Range(1, 6).Select(i => (Button)Get(gate, "button" + i)).ToArray());
    }

    /// <summary>A button with the right answer (the product), or one with a wrong one.</summary>
    static Button Answer(bool right)
    {
        var q = Quiz();
        // Compares each button's label with the product. For 7 x 3, right picks the button showing
        // "21" and wrong picks the first button that shows anything else; First throws if no
        // button matches.
        return q.buttons.First(b => (b.GetComponentInChildren<Text>().text == (q.a * q.b).ToString()) == right);
    }

    // ---- 34: parental gate ----

    [Fact]
    public void Parental_gate_asks_a_product_and_lets_only_the_right_answer_through()
    {
        // The gate finds its parent canvas by the name given to Show, so this canvas carries that
        // name.
        canvas = new GameObject("MainMenu_Canvas").AddComponent<Canvas>().transform;
        int passed = 0, failed = 0;
        // The counters record how often the success and failure callbacks fire.
        WKParentalGate.Show("MainMenu_Canvas", () => passed++, () => failed++);
        Engine.Step();
        WKParentalGate gate = WKParentalGate.Instance;
        Assert.True(gate.isVisible);
        Assert.Equal(canvas, gate.transform.parent);
        Assert.Equal("ASK YOUR PARENTS", ((Text)Get(gate, "mainTitle")).text);

        // A wrong answer hides the gate at once, but the failure callback is only seen after the
        // two frames that follow.
        gate.checkResult(Answer(false));
        Assert.False(gate.isVisible);
        Engine.RunFrames(2);
        Assert.Equal((0, 1), (passed, failed));
        Engine.RunSeconds(1.5f);
        // Compared with == so Unity's null check counts the destroyed gate as gone after it slides
        // out.
        Assert.True(WKParentalGate.Instance == null);

        WKParentalGate.Show("MainMenu_Canvas", () => passed++, () => failed++);
        Engine.Step();
        // A right answer calls the success callback before any further frame runs.
        WKParentalGate.Instance.checkResult(Answer(true));
        Assert.Equal((1, 1), (passed, failed));

        // Only the first tap answers: a second one while the gate slides out changes nothing.
        Engine.RunSeconds(1.5f);
        WKParentalGate.Show("MainMenu_Canvas", () => passed++, () => failed++);
        Engine.Step();
        WKParentalGate.Instance.checkResult(Answer(false));
        WKParentalGate.Instance.checkResult(Answer(true));
        Engine.RunSeconds(1.5f);
        // The wrong answer was counted, and the right one tapped after it was ignored.
        Assert.Equal((1, 2), (passed, failed));
    }

    [Fact]
    public void Parental_gate_quiz_has_six_different_answers_and_closing_counts_as_failure()
    {
        canvas = new GameObject("MainMenu_Canvas").AddComponent<Canvas>().transform;
        // The quiz is random, so twenty rounds are checked against the same rules.
        for (int round = 0; round < 20; round++)
        {
            int failed = 0;
            WKParentalGate.Show("MainMenu_Canvas", () => { }, () => failed++);
            Engine.Step();
            var (a, b, buttons) = Quiz();
            // b is 2 or 3, a is at least b, and the product lies between 5 and 30. For example, 7
            // x 3 = 21 passes and 2 x 2 = 4 fails.
            Assert.True(a >= b && b >= 2 && b <= 3 && a * b > 4 && a * b <= 30, a + " x " + b);
            int[] answers = buttons.Select(n => int.Parse(n.GetComponentInChildren<Text>().text)).ToArray();
            Assert.Equal(6, answers.Distinct().Count());
            Assert.Single(answers, n => n == a * b);
            // Every label is at least 4 and larger than a, so no choice repeats either factor.
            Assert.All(answers, n => Assert.True(n >= 4 && n > a));

            // Closing without an answer calls the failure callback once. The gate is destroyed 1.5
            // s later, so the next round opens a new one.
            WKParentalGate.Instance.closeParentalGate();
            Engine.RunSeconds(1.5f);
            Assert.Equal(1, failed);
            Assert.True(WKParentalGate.Instance == null);
        }
    }

    // ---- 33: shop ----

    /// <summary>A shop offer button: its third child's first child shows the price.</summary>
    GameObject Offer(string name, Transform parent)
    {
        GameObject button = Panel(name, parent, true);
        button.AddComponent<Button>();
        // Three children make GetChild(2) exist; the price Text sits under the third child.
        for (int i = 0; i < 3; i++) Panel("Child" + i, button.transform, true);
        Panel("Price", button.transform.GetChild(2), true).AddComponent<Text>();
        return button;
    }

    /// <summary>
    /// Follows the same child path that Offer builds, and throws if that structure is missing.
    /// </summary>
    static string Price(GameObject offer) { return offer.transform.GetChild(2).GetChild(0).GetComponent<Text>().text; }

    [Fact]
    public void Shop_shows_prices_sells_behind_the_gate_and_keeps_locks_until_the_store_has_the_goods()
    {
        GameObject[] offers = null;
        WK_UIButton claireCupButton = null;
        BuildMenu(m =>
        {
            GameObject shop = (GameObject)Get(m, "inAppPurchase_main");
            // The order Claire, Baboo, Characters, Bundle matches fields below, so offers[i] goes
            // into fields[i].
            offers = new[] { "Claire", "Baboo", "Characters", "Bundle" }.Select(n => Offer(n, shop.transform)).ToArray();
            InAppPurchaseManager manager = shop.AddComponent<InAppPurchaseManager>();
            string[] fields = { "ClaireCupButton", "BabooCupButton", "CharacterBundleButton", "CompleteBundleButton" };
            for (int i = 0; i < 4; i++) Set(manager, fields[i], offers[i]);
            new GameObject("InAppStart").AddComponent<WK_InAppStartScene>();
            // The cup button of the level selection, locked until the Claire cup is bought.
            GameObject cup = Panel("ClaireCupSelect", null, true);
            claireCupButton = cup.AddComponent<WK_UIButton>();
            // The lock key links this level-select button to the Claire cup purchase.
            cup.AddComponent<WK_BtPurchaseLockAddon>().lockKey = PurchaseLock.cup_girl;
        });
        // Entering the shop with nothing owned shows all four offers with their prices.
        menu.Click_Shop();
        Settle();
        Assert.Equal("inAppPurchase", State());
        Assert.All(offers, o => Assert.True(o.activeSelf));
        Assert.Equal("$1.99", Price(offers[0]));
        Assert.Equal("$1.99", Price(offers[3]));

        // Buying asks the grown-up first; the billing stand-in never completes the payment.
        InAppPurchaseManager shopManager = offers[0].transform.parent.GetComponent<InAppPurchaseManager>();
        // Clicking buy opens the gate. After a right answer and the 1.5 s slide-out no purchase
        // has completed, so the offer stays and the cup stays locked.
        shopManager.Click_BuyClaireCup();
        Engine.Step();
        Assert.True(WKParentalGate.Instance.isVisible);
        WKParentalGate.Instance.checkResult(Answer(true));
        Engine.RunSeconds(1.5f);
        Assert.True(offers[0].activeSelf);
        Assert.True(claireCupButton.IsLocked());

        // Goods owned (set by the test for the store) come back through restore. One cup hides its
        // offer and the complete bundle; the bundle hides every offer and unlocks both cups.
        StoreInventory.SetBalanceForTests(WK_InAppManager.IAP_BABOO_CUP_PRODUCT_ID, 1);
        // Owning the Baboo cup hides entries 1 (Baboo) and 3 (Bundle). Claire stays for sale and
        // locked.
        shopManager.Click_RestorPurchases();
        Assert.Equal(new[] { true, false, true, false }, offers.Select(o => o.activeSelf));
        Assert.True(claireCupButton.IsLocked());
        // Balances persist between restores, so this restore sees both the Baboo cup and the
        // bundle. Dispose sets both back to zero.
        StoreInventory.SetBalanceForTests(WK_InAppManager.IAP_BUNDLE_1_PRODUCT_ID, 1);
        shopManager.Click_RestorPurchases();
        Assert.All(offers, o => Assert.False(o.activeSelf));
        Assert.False(claireCupButton.IsLocked());
    }

    // ---- 35: more apps ----

    MoreAppsViewControllerGUI moreApps;

    /// <summary>The menu's more-apps panel (its two scroll views) and the SpawnMoreApps that puts up its canvas.</summary>
    GameObject BuildMoreApps()
    {
        // An EventSystem must exist, because the test builds its pointer events from
        // EventSystem.current.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject panel = new GameObject("MoreApps");
        // The panel stays inactive until the controller and the spawner are both wired. Activating
        // it then starts both together.
        panel.SetActive(false);
        moreApps = panel.AddComponent<MoreAppsViewControllerGUI>();
        GameObject view = Panel("View", panel.transform, true);
        ((RectTransform)view.transform).pivot = new Vector2(0f, 1f);
        Set(moreApps, "view", view);
        // Each list's Content sits inside a ScrollRect under the view. The link test finds the
        // previews ScrollRect by its name.
        Set(moreApps, "appsPreviewsContainer", Panel("Content", Panel("MoreAppsPreviewsScrollRect", view.transform, true).AddComponent<ScrollRect>().transform, true));
        Set(moreApps, "appsCoverflowContainer", Panel("Content", Panel("MoreAppsCoverflowScrollRect", view.transform, true).AddComponent<ScrollRect>().transform, true));
        Set(moreApps, "darkBackgroundPrefab", Panel("DarkBG", panel.transform, true).AddComponent<Image>().gameObject);
        Set(moreApps, "thumbPrefab", Panel("Thumb", panel.transform));
        Set(moreApps, "thumbCoverflowPrefab", Panel("Coverflow", panel.transform));

        // The canvas template's MoreAppsDarkBG child carries the EventTrigger that the tests fire
        // pointer-down events on.
        GameObject canvasPrefab = new GameObject("MoreAppsCanvasPrefab");
        canvasPrefab.AddComponent<Canvas>();
        Panel("MoreAppsDarkBG", canvasPrefab.transform, true).AddComponent<EventTrigger>();
        SpawnMoreApps spawner = panel.AddComponent<SpawnMoreApps>();
        Set(spawner, "MAcontrollerGUI", moreApps);
        Set(spawner, "moreAppsPrefab", canvasPrefab);
        panel.SetActive(true);
        Engine.Step();
        // After one frame the spawner has put up an active object named MoreAppsCanvas.
        // GameObject.Find returns null until it has.
        return GameObject.Find("MoreAppsCanvas");
    }

    [Fact]
    public void More_apps_panel_stays_empty_when_its_server_fails_and_opens_and_closes_on_the_backdrop()
    {
        GameObject spawned = BuildMoreApps();
        // No network here: both catalogue requests fail and nothing is built.
        DateTime until = DateTime.Now.AddSeconds(2);
        // Gives the failing requests two seconds of wall-clock time, stepping a frame roughly
        // every 2 ms. The frame cap only bounds the loop.
        Engine.RunUntil(() => { System.Threading.Thread.Sleep(2); return DateTime.Now > until; }, 100000);
        Transform previews = ((GameObject)Get(moreApps, "appsPreviewsContainer")).transform;
        Assert.Equal(0, previews.childCount);

        GameObject backdrop = spawned.transform.FindChild("MoreAppsDarkBG").gameObject;
        RectTransform view = (RectTransform)((GameObject)Get(moreApps, "view")).transform;
        Image dark = ((GameObject)Get(moreApps, "darkBackgroundPrefab")).GetComponent<Image>();
        // The first pointer-down on the backdrop opens the panel. After one second the view's
        // pivot.y has reached -2.76 and the dark layer is at half alpha and catches raycasts.
        ExecuteEvents.Execute(backdrop, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        Assert.True(moreApps.isViewVisible);
        Engine.RunSeconds(1f);
        Assert.Equal(-2.76f, view.pivot.y, 3);
        Assert.Equal(0.5f, dark.color.a, 3);
        Assert.True(dark.raycastTarget);

        // A second pointer-down closes it again: pivot.y goes back to 1 and raycasts are off.
        ExecuteEvents.Execute(backdrop, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        Engine.RunSeconds(1f);
        Assert.False(moreApps.isViewVisible);
        Assert.Equal(1f, view.pivot.y, 3);
        Assert.False(dark.raycastTarget);
    }

    [Fact]
    public void More_apps_store_link_opens_only_after_the_parental_gate()
    {
        BuildMoreApps();
        ScrollRect icons = GameObject.Find("MoreAppsPreviewsScrollRect").GetComponent<ScrollRect>();
        // The link sits under the previews ScrollRect, which is the list the test checks for
        // scrolling.
        MoreAppsLink link = Panel("link", icons.transform, true).AddComponent<MoreAppsLink>();
        // As the panel sets up an entry of the icon list.
        link.setStoreLink("4711", "Some App", MoreAppsViewControllerGUI.ICONS_LIST);

        // While the gate is up the list stops scrolling sideways. A wrong answer brings scrolling
        // back once the gate has gone, and no URL is opened.
        link.openLink();
        Engine.Step();
        Assert.False(icons.horizontal);
        WKParentalGate.Instance.checkResult(Answer(false));
        Engine.RunSeconds(1.5f);
        Assert.True(icons.horizontal);
        Assert.Null(Application.lastOpenedURL);

        link.openLink();
        Engine.Step();
        // This time the gate is parented to the spawned more-apps canvas. A right answer opens the
        // store URL built from the app id at once, before the gate slides out.
        Assert.Equal(GameObject.Find("MoreAppsCanvas").transform, WKParentalGate.Instance.transform.parent);
        WKParentalGate.Instance.checkResult(Answer(true));
        Assert.Equal("https://example.invalid/app/4711?cc=en", Application.lastOpenedURL);
        Assert.True(icons.horizontal);

        // Offline a tap opens nothing and leaves the lists scrollable.
        Application.internetReachability = NetworkReachability.NotReachable;
        // Reachability is set back in finally so the following tests see a network again.
        try
        {
            link.openLink();
            Assert.True(icons.horizontal);
        }
        finally
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    // ---- 36: help web view ----

    [Fact]
    public void Guide_opens_the_help_web_view_behind_the_gate_and_its_close_returns_to_the_menu()
    {
        BuildMenu();
        UniWebView webView = null;
        GameObject page = null;
        // When HelpScene loads, the handler builds its web view and a HelpCanvas listed as
        // sceneObjects. The test keeps references to both.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name != "HelpScene") return;
            GameObject go = new GameObject("WebView");
            webView = go.AddComponent<UniWebView>();
            page = new GameObject("HelpCanvas");
            Set(go.AddComponent<WK_UnityWebView>(), "sceneObjects", new[] { page });
        };
        // The guide state opens the gate first. A right answer loads HelpScene, which runs the
        // handler above within 200 frames.
        menu.Click_GuideAndManual();
        Engine.RunFrames(3);
        Assert.Equal("guideAndManual", State());
        WKParentalGate.Instance.checkResult(Answer(true));
        Assert.True(Engine.RunUntil(() => webView != null, 200));
        Engine.Step();
        Assert.True(webView.toolBarShown);

        // The page's other messages change nothing; its close message hands back to the menu's
        // start screen; the toolbar's done button loads the main menu.
        webView.SendMessage("ReceivedMessage", "uniwebview://open?page=2");
        Engine.Step();
        Assert.Equal("guideAndManual", State());
        // The close message leads to startScreen, destroys the listed page object and leaves the
        // loading screen hidden.
        webView.SendMessage("ReceivedMessage", "uniwebview://close");
        Engine.RunSeconds(1f);
        Assert.Equal("startScreen", State());
        Assert.True(page == null);
        Assert.False(LoadingScreen.instance.IsVisible);
        // WebViewDone makes MainMenu the active scene within two frames.
        webView.SendMessage("WebViewDone", "");
        Engine.RunFrames(2);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    // ---- 31: split screen ----

    Menu_CharacterEditor editor;

    /// <summary>The driver editor inside the menu's characterEditor panel, with a field per split-screen player.</summary>
    void BuildCharacterEditor(MainMenuManager m)
    {
        // Passed to BuildMenu as its hook, so the editor is added to the inactive characterEditor
        // screen before the menu starts.
        GameObject main = (GameObject)Get(m, "characterEditor_main");
        editor = main.AddComponent<Menu_CharacterEditor>();
        editor.singlePlayerSetup = Panel("Single", main.transform);
        editor.splitscreenSetup = Panel("Split", main.transform);
        editor.lobbySetup = Panel("Lobby", main.transform);
        // Each field is active and gets an active Anchor child as its racerAnchor.
        RacerField Field(string name)
        {
            RacerField field = Panel(name, main.transform, true).AddComponent<RacerField>();
            field.racerAnchor = Panel("Anchor", field.transform, true).transform;
            return field;
        }
        editor.singleplayerField = Field("SingleField");
        editor.lobbyLocalPlayerField = Field("LobbyField");
        // Two remote lobby fields and four split-screen fields, one for each of up to four local
        // players.
        editor.lobbyPlayerFields = new[] { Field("Remote1"), Field("Remote2") };
        editor.splitscreenFields = new[] { Field("P1"), Field("P2"), Field("P3"), Field("P4") };
        editor.textP1 = Panel("TextP1", main.transform, true).AddComponent<TextLabelLocalization>();
        editor.textP2 = Panel("TextP2", main.transform, true).AddComponent<TextLabelLocalization>();
        editor.attributeVisualizer = Panel("Attributes", editor.singlePlayerSetup.transform, true).AddComponent<Menu_CharEdit_AttributeVisualizer>();
        // The test compares textP2 with these strings: "PRESS A" while player 2 has no pad,
        // "CHOOSE" once a pad is bound.
        editor.pressAButtonString = "PRESS A";
        editor.selectYouRaceDriverString = "CHOOSE";
        editor.matchObjects = new[] { new Menu_CharacterEditor.MatchObjects { button = Panel("Girl", main.transform, true), racerType = RacerTypes.girl } };
    }

    static void Press(InputDevice pad)
    {
        // Holds Action1 down for one frame, releases it, then runs six frames, so the menu sees
        // exactly one press and has finished reacting to it.
        InputControl a = pad.GetControl(InputControlType.Action1);
        a.UpdateWithValue(1f);
        Engine.Step();
        a.UpdateWithValue(0f);
        Engine.RunFrames(6);
    }

    void ChooseDriver(RacerTypes type)
    {
        // A throwaway dropdown carrying the driver type, selected and confirmed the way the
        // editor's buttons would do it.
        RacerTypeDropdown button = new GameObject(type.ToString()).AddComponent<RacerTypeDropdown>();
        button.type = type;
        editor.SelectRacer(button);
        editor.ConfirmRacerSelection();
        Engine.RunFrames(2);
    }

    [Fact]
    public void Split_screen_binds_each_player_to_the_gamepad_it_pressed_on()
    {
        // pad1 comes first in sort order, but player binding follows which pad is pressed first,
        // as the asserts below show.
        InputDevice pad1 = new InputDevice("Pad 1") { SortOrder = 0 }, pad2 = new InputDevice("Pad 2") { SortOrder = 1 };
        InputManager.AttachDevice(pad1);
        InputManager.AttachDevice(pad2);
        BuildMenu(BuildCharacterEditor);
        Assert.Equal(2, GamepadPlayerMapper.GamepadCount);

        menu.Click_Splitscreen();
        Settle();
        Assert.Equal("characterEditor", State());
        Assert.True(WK_NetworkInfo.isSplitscreenGame);
        // Entering split screen creates two local players within 60 frames, one for each attached
        // pad.
        Assert.True(Engine.RunUntil(() => WK_NetworkPlayer.localPlayerCount == 2, 60));
        RacerPlayer first = (RacerPlayer)WK_NetworkPlayer.GetLocalPlayerByID(0), second = (RacerPlayer)WK_NetworkPlayer.GetLocalPlayerByID(1);

        // Player 1 takes the pad pressed first (the second one), player 2 the other.
        Press(pad2);
        // ControllerID 1 is pad2, the second attached device, because it was pressed first.
        Assert.Equal(1, first.ControllerID);
        ChooseDriver(RacerTypes.panda);
        Assert.True(first.IsReady);
        Assert.False(second.IsReady);
        Text prompt2 = editor.textP2.GetComponent<Text>();
        Press(pad2);   // already taken: player 2 still waits for a pad
        Assert.Equal("PRESS A", prompt2.text);
        Press(pad1);
        Assert.Equal("CHOOSE", prompt2.text);
        // Player 2 gets the remaining pad, controller 0, which is pad1.
        Assert.Equal(0, second.ControllerID);
        ChooseDriver(RacerTypes.robot);
        Settle();

        // When the second driver is confirmed the editor moves on to mode select, with the time
        // trial button hidden.
        Assert.Equal("modeSelect", State());
        Assert.Equal(RacerTypes.panda, first.VisualSetup.racerType);
        Assert.Equal(RacerTypes.robot, second.VisualSetup.racerType);
        Assert.False(((GameObject)Get(menu, "TimeTrialButton")).activeSelf);

        // Pulling out the second pad leaves the first player holding the first pad.
        InputManager.DetachDevice(pad2);
        // Player one had been bound to pad2. Once that pad is detached, the mapper gives player
        // one the remaining pad1.
        Assert.Same(pad1, WonderSingleton<GamepadPlayerMapper>.Instance.PlayerOne.Gamepad);
    }

    [Fact]
    public void Split_screen_layout_gives_each_player_a_part_of_the_screen()
    {
        Spawn<RaceManager>().raceSetupVO = RaceSetupVO.CreateEmpty();
        // Rects are viewport-style (x, y, width, height) with y counted from the bottom. The
        // default split puts player 1 on the right, and false stacks the players, with player 0 in
        // the top half.
        Assert.Equal(new Rect(0f, 0f, 1f, 1f), Toolbox.ConfigureSplitscreen(0, 1));
        Assert.Equal(new Rect(0.5f, 0f, 0.5f, 1f), Toolbox.ConfigureSplitscreen(1, 2));
        Assert.Equal(new Rect(0f, 0.5f, 1f, 0.5f), Toolbox.ConfigureSplitscreen(0, 2, false));
        Assert.Equal(new Rect(0f, 0f, 1f, 0.5f), Toolbox.ConfigureSplitscreen(1, 2, false));
        // Three players: the first centred on top, the others side by side below; four: quarters.
        Assert.Equal(new Vector2(0.25f, 0.5f), Toolbox.ConfigureSplitscreen(0, 3).position);
        Assert.Equal(new Rect(0.5f, 0f, 0.5f, 0.5f), Toolbox.ConfigureSplitscreen(2, 3));
        // With four players, index 1 takes the top-right quarter and index 2 the bottom-left.
        Assert.Equal(new Rect(0.5f, 0.5f, 0.5f, 0.5f), Toolbox.ConfigureSplitscreen(1, 4));
        Assert.Equal(new Rect(0f, 0f, 0.5f, 0.5f), Toolbox.ConfigureSplitscreen(2, 4));
    }

    // ---- 32: LAN play ----

    [Fact]
    public void Lan_play_hosts_when_no_game_is_heard_and_two_joined_devices_race_once_all_are_ready()
    {
        BuildMenu(BuildCharacterEditor);
        // Marks the multiplayer info as already shown; the test then expects Click_Multiplayer to
        // go straight to network_loading.
        Profile.LoadedProfile.showedMultiplayerInfo = true;
        menu.Click_Multiplayer();
        Settle();
        Assert.Equal("network_loading", State());
        Assert.True(LoadingScreen.instance.IsVisible);

        // Nothing heard for two seconds: this device hosts, broadcasts and opens the lobby.
        Engine.RunSeconds(2.5f);
        Settle();
        Assert.True(WK_NetworkInfo.isServer);
        Assert.Equal("network_lobby", State());
        Assert.NotNull(WK_NetworkPlayer.primaryLocalPlayer);

        // A second manager going away leaves the hosted session up.
        UnityEngine.Object.Destroy(new GameObject("NetworkManager").AddComponent<WK_NetworkManager>().gameObject);
        Engine.Step();
        Assert.Equal(WK_NetworkInfo.NetworkStates.inGameroom, WK_NetworkInfo.currentState);

        // Alone the host cannot be ready.
        Assert.False(menu.Click_Ready());

        // Two other devices hear the game and join it.
        for (int device = 1; device <= 2; device++)
        {
            WK_NetworkInfo.Game heard = null;
            // Each other device listens for games, keeps the first one it hears, and connects a
            // plain NetworkManager client to that game's address and port.
            new GameObject("OtherDevice" + device).AddComponent<WK_NetworkLANDiscovery>().StartReceiving(games => heard = games[0]);
            Assert.True(Engine.RunUntil(() => heard != null, 60));
            Assert.Equal(WK_NetworkInfo.lanServerPort, heard.networkPort);
            NetworkManager other = new GameObject("OtherDeviceNetwork" + device).AddComponent<NetworkManager>();
            other.networkAddress = heard.networkAdress;
            other.networkPort = heard.networkPort;
            other.StartClient();
            // The player count reaches device + 1 (the host plus every guest so far) within ten
            // frames.
            Assert.True(Engine.RunUntil(() => WK_NetworkInfo.AllPlayers.Length == device + 1, 10));
        }
        Assert.Equal(3, WK_NetworkInfo.connectedPlayerCount);
        // Guests are the non-local players; each of them must be player-controlled.
        WK_NetworkPlayer[] guests = WK_NetworkInfo.AllPlayers.Where(p => !p.isLocalPlayer).ToArray();
        Assert.All(guests, g => Assert.True(g.isPlayerControlled));

        // The host is ready and picks the race; the round waits for both guests to be ready.
        Assert.True(menu.Click_Ready());
        Settle();
        Assert.Equal("modeSelect", State());
        menu.Click_Single();
        Settle();
        menu.Click_Start100ccLevel();
        Settle();
        menu.Click_SelectLevel(1);
        Engine.RunSeconds(1f);
        // One ready guest is not enough: the state stays inGameroom until the second guest is also
        // ready.
        guests[0].IsReady = true;
        Engine.RunSeconds(1f);
        Assert.Equal(WK_NetworkInfo.NetworkStates.inGameroom, WK_NetworkInfo.currentState);
        guests[1].IsReady = true;
        Assert.True(Engine.RunUntil(() => WK_NetworkInfo.currentState == WK_NetworkInfo.NetworkStates.loadingGameround, 30));
        // The round is loaded and set up on every player; the race counts down and starts.
        Assert.True(Engine.RunUntil(() => RaceManager.instance != null && RaceManager.instance.RaceIsStarted, 3000));
        Assert.Equal(3, RaceManager.instance.allRacers.Count(r => r.player.isPlayerControlled));
    }

    /// <summary>Another device on the LAN announcing its game.</summary>
    static WK_NetworkLANDiscovery OtherGame(string address, float strength, int startTime)
    {
        WK_NetworkLANDiscovery device = new GameObject("Device " + address).AddComponent<WK_NetworkLANDiscovery>();
        // The announcement's fields are changed after StartBroadcasting and before Broadcast, so
        // the packet that is sent carries the test's address and strength.
        device.StartBroadcasting(startTime);
        device.game.networkAdress = address;
        device.game.deviceStrength = strength;
        device.Broadcast();
        return device;
    }

    [Fact]
    public void Lan_search_joins_the_stronger_or_earlier_game_and_hosts_when_it_never_answers()
    {
        BuildMenu(BuildCharacterEditor);
        Profile.LoadedProfile.showedMultiplayerInfo = true;
        menu.Click_Multiplayer();
        // This device's own search timestamp, taken by Click_Multiplayer. The other games are
        // placed 5000 before or after it.
        int ownStart = WK_NetworkInfo.lastAskedTimestamp;
        // A weaker device, an equally strong one that started later and one that started earlier.
        WK_NetworkLANDiscovery[] others =
        {
            OtherGame("198.51.100.1", DeviceInfo.DeviceFPS - 10f, ownStart - 5000),
            OtherGame("198.51.100.2", DeviceInfo.DeviceFPS, ownStart + 5000),
            OtherGame("198.51.100.3", DeviceInfo.DeviceFPS, ownStart - 5000),
        };
        Assert.True(Engine.RunUntil(() => WK_NetworkInfo.Client != null && WK_NetworkInfo.Client.connection != null && WK_NetworkInfo.Client.connection.address.StartsWith("198.51.100."), 60));
        // The first game is weaker and the second started later, so the third wins: it is as
        // strong as this device and started earlier.
        Assert.Equal("198.51.100.3", WK_NetworkInfo.Client.connection.address);
        Assert.False(WK_NetworkInfo.isServer);
        // Nothing answers at these addresses. Once the broadcasts stop, the pending connect times
        // out.
        foreach (WK_NetworkLANDiscovery other in others) other.StopBroadcasting();

        // No host there answers: the connect times out and this device hosts its own game.
        Assert.True(Engine.RunUntil(() => WK_NetworkInfo.isServer, 300));
        Settle();
        Assert.Equal("network_lobby", State());
        Assert.True(WK_NetworkInfo.isConnected);
    }
}
