/*
 * Starts single-player rounds through RaceScene and checks item boxes, item odds, item effects,
 * coins, KO races, the pause menu, the HUD, the camera and the tutorial. BeginRace fills the
 * race's prefabs by hand before it runs: item pool prefabs, the hand-held item, the coin prefab,
 * the KO banner's label and one HUD icon per item type. StartRace then waits for the start. Tests
 * add track objects through the static RaceScene.OnTrackBuilt hook, simulate collisions with
 * SendMessage("OnTriggerEnter"), and press the HUD item button through UseHeldItem. Dispose clears
 * the hook so the next test starts without it.
 */
using System;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Anim = RacerAnimationManager.AnimationType;

public class RaceItemTests : EngineTest
{
    [Fact]
    public void ItemBox_hands_the_racer_a_drawn_item_and_respawns()
    {
        ItemObject box = null;
        // The hook adds the item box while the track is built, so the box exists by the time
        // StartRace returns.
        RaceScene.OnTrackBuilt = root => box = ItemBox(root);
        Racer me = StartRace();

        // Simulates the kart's collider entering the box trigger.
        box.SendMessage("OnTriggerEnter", me.GetComponent<Collider>());
        Engine.Step();

        Assert.NotNull(me.item);
        Assert.Same(me.player, me.item.itemBase.owner);
        Assert.True(me.item.itemBase.transform.IsChildOf(me.HandTransform));
        // The box's first child, its visual, hides on pickup and shows again after 2.1 s.
        Assert.False(box.transform.GetChild(0).gameObject.activeSelf);
        Engine.RunSeconds(2.1f);
        Assert.True(box.transform.GetChild(0).gameObject.activeSelf);

        // A racer that holds an item keeps it.
        PickUpItem held = me.item;
        box.SendMessage("OnTriggerEnter", me.GetComponent<Collider>());
        Engine.Step();
        Assert.Same(held, me.item);
    }

    [Fact]
    public void Item_odds_follow_place_and_gaps()
    {
        // The leader gets no boost and no autopilot; the last racer (no one behind: gap -1) counts as sixth.
        Assert.Equal(0f, ItemPropabilityManager.GetItemPropability(ItemType.boost, 1, -1f, -1f, 10f, false));
        Assert.Equal(0f, ItemPropabilityManager.GetItemPropability(ItemType.autopilot, 1, -1f, -1f, 10f, false));
        Assert.Equal(120f, ItemPropabilityManager.GetItemPropability(ItemType.boost, 2, 10f, 10f, -1f, false));
        // Far behind the leader a human is far likelier to get the autopilot than an AI.
        Assert.Equal(200f, ItemPropabilityManager.GetItemPropability(ItemType.autopilot, 6, 900f, 10f, -1f, false));
        Assert.Equal(75f, ItemPropabilityManager.GetItemPropability(ItemType.autopilot, 6, 900f, 10f, -1f, true));
        // Boxing gloves only for a racer boxed in on both sides.
        Assert.Equal(35f, ItemPropabilityManager.GetItemPropability(ItemType.boxingGloves, 3, 50f, 20f, 20f, false));
        // Widening the gap ahead from 20 to 30 drops the gloves' odds to zero, so the allowed gap
        // lies between those values.
        Assert.Equal(0f, ItemPropabilityManager.GetItemPropability(ItemType.boxingGloves, 3, 50f, 30f, 20f, false));
    }

    [Fact]
    public void Item_odds_read_the_gaps_to_the_karts_ahead_and_behind()
    {
        Racer me = StartRace();
        var racers = RaceManager.instance.allRacers;
        TrackManager track = TrackManager.instance;
        // Every racer is first placed at 0.02. The second loop then puts me at 0.10 and the others
        // at 0.15 + 0.03 × index.
        foreach (Racer r in racers)
            RaceScene.Place(r, 0.02f);
        for (int i = 0; i < racers.Count; i++)
            RaceScene.Place(racers[i], racers[i] == me ? 0.10f : 0.15f + 0.03f * i);
        Racer next = track.GetRacerByPosition(racers.Count - 1);
        Racer first = track.GetRacerByPosition(1);
        Assert.Equal(racers.Count, track.GetRacerPos(me));
        float len = track.TrackLength;
        // If me is the first of six racers, the others sit between 0.18 and 0.30. The kart ahead
        // is then 0.08 of the track away and the leader 0.20.
        Assert.InRange(track.GetDistanceToNextRacer(me), 0.07f * len, 0.09f * len);
        Assert.InRange(track.GetDistanceToFirstRacer(me), 0.19f * len, 0.21f * len);
        // next is the kart directly ahead of me, since me is in last place. Its gap to the kart
        // behind is the same distance as my gap to it.
        Assert.Equal(track.GetDistanceToNextRacer(me), track.GetDistanceToPreviousRacer(next));
        // The leader has no one ahead of it, which gives -1.
        Assert.Equal(-1f, track.GetDistanceToFirstRacer(first));
        // Passing the whole field in one frame makes the last racer the leader at once.
        RaceScene.Place(me, 0.5f);
        Assert.Equal(1, track.GetRacerPos(me));
    }

    [Fact]
    public void Ball_used_from_the_HUD_button_flies_and_hits_another_kart()
    {
        Racer me = StartRace();
        Racer other = Opponent(me);
        // The weapon is given directly, without going through a box.
        Assert.True(me.RequestSpecificItem(new ItemStandardWeapon()));
        LevelItemBase ball = me.item.itemBase;

        UseHeldItem();

        Assert.Equal(0, me.item.loads);
        Assert.True(ball.IsInAction);
        // The ball flies along the kart's forward direction at a speed of at least 49.
        Assert.True(Vector3.Dot(ball.GetComponent<Rigidbody>().velocity, me.Tr.forward) >= 49f);
        // The hit stops the other kart and makes it invincible. The ball deactivates itself,
        // because Item sets autoDespawnOnHit.
        ball.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        Assert.False(other.CanMove);
        Assert.True(other.IsInvincible);
        Assert.False(ball.gameObject.activeSelf);
    }

    [Fact]
    public void Items_put_their_effects_on_the_user_and_the_others()
    {
        Racer me = StartRace();
        Racer other = Opponent(me);

        Give(me, new ItemBoost());
        Assert.True(me.IsBoosting);
        // The used item fades out of the driver's hand.
        Engine.RunSeconds(0.5f);
        // Half a second after use, the hand-held item's rotator has shrunk to zero scale.
        Transform inHand = Get<Transform>(me.HandTransform.GetComponentInChildren<HandHeldItem>(), "rotator");
        Assert.Equal(Vector3.zero, inHand.localScale);

        Give(me, new ItemBlackout());
        // The blackout lowers the other kart's top-speed factor below 1.
        Assert.True(other.GetComponent<RacerVehicle>().MaxSpeedAdjustment < 1f);

        Give(me, new ItemAutopilot());
        Assert.True(me.isInAutopilot);
        Engine.RunSeconds(3f);

        Give(me, new ItemShield());
        // The shield takes the hit, so the kart can still move.
        ActionHandler.instance.HitCar(me, other.Position);
        Assert.True(me.CanMove);

        Give(me, new ItemOil());
        LevelItemBase oil = Oil.instance;
        Assert.True(oil.IsInAction);
        oil.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        Assert.True(other.IsInvincible);
        // Oil has two loads. Give used one to drop the puddle, and UseHeldItem spends the second.
        Assert.Equal(1, me.item.loads);
        UseHeldItem();

        foreach (PickUpItem item in new PickUpItem[] { new ItemFrisbee(), new ItemWaterbomb(), new ItemBilliardBall(), new ItemPaintGun(), new ItemBoxingGloves(), new ItemItemBomb(), new ItemMousetrap() })
        {
            // Each of the remaining items is given, then used once, which leaves no loads.
            Assert.True(me.RequestSpecificItem(item));
            LevelItemBase held = me.item.itemBase;
            UseHeldItem();
            Assert.True(me.item.loads == 0, item.GetType().Name);
            // The paint gun paints the others at once; every other item is out on the track.
            Assert.True(item is ItemPaintGun ? Get(other, "recoverFromPaint") != null : held.IsInAction, item.GetType().Name);
        }
        Engine.RunSeconds(3f);
    }

    [Fact]
    public void Coins_charge_the_boost_are_lost_on_a_hit_and_picked_up_by_others()
    {
        Coin[] placed = null;
        RaceScene.OnTrackBuilt = root => placed = new[] { PlacedCoin(root), PlacedCoin(root), PlacedCoin(root) };
        Racer me = StartRace();
        Racer other = Opponent(me);

        foreach (Coin coin in placed)
        {
            coin.SendMessage("OnTriggerEnter", me.GetComponent<Collider>());
        }
        // Three coins give 0.3 boost charge, which is 0.1 per coin.
        Assert.Equal(3, me.CurrentCoins);
        Assert.InRange(me.CurrentBoostLoading, 0.29f, 0.31f);
        Assert.False(placed[0].transform.GetChild(0).gameObject.activeSelf);

        // A hit drops all three coins as new Coin objects. After 0.6 s they lie about 5 units from
        // the kart.
        ActionHandler.instance.HitCar(me, other.Position);
        Assert.Equal(0, me.CurrentCoins);
        Coin[] lost = UnityEngine.Object.FindObjectsOfType<Coin>().Except(placed).ToArray();
        Assert.Equal(3, lost.Length);
        Engine.RunSeconds(0.6f);
        Assert.All(lost, c => Assert.InRange(Vector3.Distance(c.transform.position, me.Position), 4.5f, 5.5f));

        // Another kart picks up one dropped coin; that coin deactivates.
        lost[0].SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        Assert.Equal(1, other.CurrentCoins);
        Assert.False(lost[0].gameObject.activeSelf);
        Engine.RunSeconds(5f);
        // The placed coin's visual is back after five seconds.
        Assert.True(placed[0].transform.GetChild(0).gameObject.activeSelf);

        // A kart without coins loses none.
        Assert.True(ActionHandler.instance.HitCar(me, other.Position));
        // Two coins are counted: three were dropped, one was picked up, and FindObjectsOfType
        // skips the inactive one. No new coins are added.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Coin>().Except(placed).Count());
    }

    [Fact]
    public void KO_race_drains_the_last_kart_until_it_is_knocked_out()
    {
        StartRace(RaceSetupVO.GameMode.koRace);
        Racer last = TrackManager.instance.GetLastRacer();

        // The last kart keeps full health for the first seven seconds and has lost some by ten.
        // Every other kart stays at full health.
        Engine.RunSeconds(7f);
        Assert.Equal(1f, last.player.Health);
        Engine.RunSeconds(3f);
        Assert.InRange(last.player.Health, 0.9f, 0.99f);
        Assert.All(RaceManager.instance.allRacers.Where(r => r != last), r => Assert.Equal(1f, r.player.Health));

        // Near-zero health knocks the kart out within two frames. It is finished, ranked 6th of
        // six, moved to layer 29, and the KO banner shows its name.
        last.player.Health = 0.001f;
        Engine.RunFrames(2);
        Assert.True(last.FinishedRace);
        Assert.Equal(6, last.Ranking);
        Assert.Equal(29, last.gameObject.layer);
        GameObject banner = (GameObject)Get(UnityEngine.Object.FindObjectOfType<IngameHUDHandler>(), "KOText");
        Assert.Equal(last.player.PlayerName, banner.GetComponentInChildren<Text>(true).text);
    }

    [Fact]
    public void KO_race_ended_at_once_knocks_out_the_weakest_first()
    {
        StartRace(RaceSetupVO.GameMode.koRace);
        var racers = RaceManager.instance.allRacers;
        for (int i = 0; i < racers.Count; i++)
        {
            // For six racers this gives health values 0.6, 0.7, 0.8, 0.3, 0.4 and 0.5, all
            // different.
            racers[i].player.Health = 0.3f + 0.1f * ((i + 3) % racers.Count);
        }
        TrackManager.instance.LetAllRacersWinInCurrentOrder();
        Assert.All(racers, r => Assert.True(r.FinishedRace));
        // Ending the race at once ranks the karts by health, highest first.
        Assert.Equal(racers.OrderByDescending(r => r.player.Health), racers.OrderBy(r => r.Ranking));
    }

    [Fact]
    public void Pause_button_freezes_the_race_and_continue_counts_back_in()
    {
        StartRace();
        RaceManager race = RaceManager.instance;
        WK_PauseMenu pause = PauseMenu();

        // After half a second the pause screen is up and time is stopped, so RaceTime stays
        // frozen.
        Hud().Click_Pause();
        Engine.RunSeconds(0.5f);
        Assert.True(pause.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        float time = race.RaceTime;
        Engine.RunSeconds(1f);
        Assert.Equal(time, race.RaceTime);

        // Continue hides the pause screen right away. Within five seconds time runs normally again
        // and RaceTime moves on.
        pause.Click_Continue();
        Assert.False(pause.gameObject.activeSelf);
        Engine.RunSeconds(5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(race.RaceTime > time);
    }

    [Fact]
    public void Pause_menu_resets_the_kart_opens_options_restarts_and_exits()
    {
        Profile.CreateAccount("ANNA");
        Racer me = StartRace();
        RaceManager race = RaceManager.instance;
        WK_PauseMenu pause = PauseMenu();

        // Lifts the kart 50 units off the track. Resetting it places it 2 units above one of the
        // waypoints.
        me.transform.position = new Vector3(0f, 50f, RaceScene.Radius);
        OpenPause();
        pause.Click_ResetKart();
        Engine.RunSeconds(1f);
        Assert.False(pause.gameObject.activeSelf);
        Assert.Contains(RaceScene.Waypoints, w => Vector3.Distance(w.transform.position + Vector3.up * 2f, me.Position) < 0.1f);

        OpenPause();
        pause.Click_Options();
        Assert.False(pause.gameObject.activeSelf);
        Assert.True(WK_HUDScreenManager.instance.optionsScreen.gameObject.activeSelf);
        // Closes the options screen so the pause menu can be opened again.
        WK_HUDScreenManager.instance.HideScreen(WK_HUDScreenManager.instance.optionsScreen);

        OpenPause();
        pause.Click_RestartMatch();
        // A restart first stops the race and then starts it again with a new main racer. The old
        // racer object is destroyed, which == null detects.
        Assert.True(Engine.RunUntil(() => !race.RaceIsStarted, 120));
        Assert.True(Engine.RunUntil(() => race.RaceIsStarted, 1500));
        Assert.NotSame(me, Racer.mainRacer);
        Assert.True(me == null);

        // PauseMenu runs again after the restart, so the current pause screen gets its options
        // prefab and restart row if it lacks them.
        pause = PauseMenu();
        OpenPause();
        pause.Click_Exit();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 600));
        // Leaving an offline race returns to the track choice.
        Assert.Equal("levelSelect", Get(typeof(MainMenuManager), "enterState").ToString());
    }

    [Fact]
    public void HUD_shows_laps_rank_time_item_progress_and_edge_markers()
    {
        Racer me = StartRace();
        IngameHUDHandler hud = Hud();
        Engine.RunSeconds(2.5f);

        Assert.Equal("1/3", ((Text)Get(hud, "lapText")).text);
        // After 2.5 s of race time the HUD shows lap 1 of 3 and two seconds.
        Assert.Equal("00:02", ((Text)Get(hud, "timeBasicText")).text);
        GameObject[] ranks = (GameObject[])Get(hud, "rankNumbers");
        // Exactly one rank digit is active, at index position - 1.
        Assert.Equal(new[] { TrackManager.instance.GetRacerPos(me) - 1 }, Enumerable.Range(0, ranks.Length).Where(i => ranks[i].activeSelf));
        // Six racers give five off-screen indicators, one for each other racer, and six minimap
        // icons.
        Assert.Equal(5, ((System.Collections.IDictionary)Get(hud, "offscreenIndicators")).Count);
        Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<MinimapIcon>().Length);

        Assert.True(me.RequestSpecificItem(new ItemFrisbee()));
        // The icon looked up by this name is one of those BeginRace adds. It is on while the
        // frisbee is held and off after it is thrown.
        GameObject frisbeeIcon = hud.transform.Find("Icon" + ItemType.frisbee).gameObject;
        Assert.True(frisbeeIcon.activeSelf);
        UseHeldItem();
        Assert.False(frisbeeIcon.activeSelf);

        RaceScene.DriveLap(me);
        // Driving a lap moves the kart to lap 2 and into first place.
        Assert.Equal("2/3", ((Text)Get(hud, "lapText")).text);
        Assert.Equal(1, TrackManager.instance.GetRacerPos(me));
        Assert.True(ranks[0].activeSelf);
        RaceScene.Place(me, 0.5f);
        Engine.Step();
        MinimapHandler minimap = UnityEngine.Object.FindObjectOfType<MinimapHandler>();
        // At half a lap the minimap bar is about half full.
        Assert.InRange(((Image)Get(minimap, "barImg")).fillAmount, 0.45f, 0.55f);

        // A racer whose icon is gone is skipped, also when it runs right beside another.
        Racer[] ais = RaceManager.instance.allRacers.Where(r => r != me).ToArray();
        // Removing the first AI's icon leaves five. Running it right beside another AI does not
        // bring the icon back.
        minimap.RemoveRacer(ais[0]);
        foreach (Racer ai in ais.Take(2)) RaceScene.Place(ai, 0.02f);
        RaceScene.Place(ais[0], 0.31f);
        RaceScene.Place(ais[1], 0.3f);
        Engine.Step();
        Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<MinimapIcon>().Length);
    }

    [Fact]
    public void Camera_visuals_boost_bar_and_engine_sound_follow_the_kart()
    {
        // Three fly-in points for the start camera, the last one at the track root's origin.
        RaceScene.OnTrackBuilt = root => root.GetComponent<RacerFollowCamStartAnimation>().positions = new[]
        {
            CamPoint(root, new Vector3(0f, 40f, -60f)), CamPoint(root, new Vector3(30f, 15f, -20f)), CamPoint(root, Vector3.zero)
        };
        Racer me = StartRace();
        RaceScene.Place(me, 0.25f);
        me.ChargeBoost(0.5f);
        Engine.RunSeconds(1f);

        // The animation rig follows the kart's position exactly, and the camera ends up within 0.5
        // units of the kart.
        Assert.Equal(me.Position, me.AnimationManager.transform.position);
        Assert.True(Vector3.Distance(me.cam.transform.position, me.Position) < 0.5f);
        RacerBoostbarFiller bar = (RacerBoostbarFiller)Get(me.AnimationManager, "boostBar");
        // A half-charged boost scales the bar to about half width.
        Assert.InRange(bar.transform.localScale.x, 0.4f, 0.6f);
        AudioSource engine = (AudioSource)Get(me.AnimationManager.GetComponent<RacerSoundManager>(), "engineBase");
        Assert.True(engine.isPlaying);
        Assert.True(engine.volume > 0f);
        // Muting the racer drops the engine sound's volume to zero.
        me.MuteRacer(true);
        Assert.Equal(0f, engine.volume);
    }

    [Fact]
    public void Without_fly_in_points_the_camera_swings_in_then_follows_the_kart()
    {
        Racer me = StartRace();
        RaceScene.Place(me, 0.25f);
        Engine.RunSeconds(1f);
        Assert.True(Vector3.Distance(me.cam.transform.position, me.Position) < 0.5f);
    }

    [Fact]
    public void Tutorial_race_walks_through_its_steps_and_ends_in_the_menu()
    {
        Profile.CreateAccount("ANNA");
        // The tutorial opens with a welcome alert that uses the profile name, so both the profile
        // and the alert host are set up before the race.
        WK_AlertView alert = Alerts();
        Coin[] coins = null;
        RaceScene.OnTrackBuilt = root => coins = new[] { PlacedCoin(root), PlacedCoin(root), PlacedCoin(root) };
        // The tutorial holds the start back, so the race is begun without waiting for it to start.
        RaceManager race = BeginRace(RaceSetupVO.GameMode.SingleMatch, true);

        Assert.True(Engine.RunUntil(() => alert.gameObject.activeInHierarchy, 600));
        Assert.Equal("WELCOME, ANNA!", Label(alert, "textTitle"));
        Assert.False(race.RaceIsStarted);
        // The placed coins stay hidden until the item pages are done and 4.2 s have passed after
        // the item is used.
        Assert.All(coins, c => Assert.False(c.gameObject.activeSelf));
        WK_AlertViewManager.Instance.Click_Continue(alert);
        Step("tutorial.steer", "tutorial.brake");
        Assert.True(Engine.RunUntil(() => race.RaceIsStarted, 600));
        Racer me = Racer.mainRacer;
        RaceScene.Place(me, 0.02f);

        Assert.True(me.RequestSpecificItem(new ItemBoost()));
        Step("tutorial.pickups", "tutorial.item_forward", "tutorial.item_backward");
        UseHeldItem();
        Engine.RunSeconds(4.2f);
        Assert.All(coins, c => Assert.True(c.gameObject.activeSelf));
        Step("tutorial.energyballs");
        foreach (Coin coin in coins)
        {
            coin.SendMessage("OnTriggerEnter", me.GetComponent<Collider>());
        }
        Step("tutorial.boost");
        RaceScene.DriveLap(me);
        Step("tutorial.drift", "tutorial.countersteer");
        RaceScene.DriveLap(me);
        // After the second driven lap the tutorial race counts as finished.
        Assert.True(me.FinishedRace);
        Step("tutorial.end");
        // Closing the end alert goes back to the main menu.
        WK_AlertViewManager.Instance.Click_Continue(alert);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 600));
    }

    // ---- the scene's part ----

    /// <summary>Waits for the tutorial screen to show each page in turn and confirms it, as the okay button would.</summary>
    static void Step(params string[] pages)
    {
        foreach (string page in pages)
        {
            // Waits for the tutorial screen to show the page whose body key matches. The page name
            // is passed as the failure message.
            Assert.True(Engine.RunUntil(() => WK_TutorialMenu.instance.gameObject.activeInHierarchy && ((TextLabelLocalization)Get(WK_TutorialMenu.instance, "textBody")).key == page + ".body", 600), page);
            Assert.Equal(TextLocalization.GetText(page + ".body"), ((TextLabelLocalization)Get(WK_TutorialMenu.instance, "textBody")).GetComponent<Text>().text);
            // The race stays paused while any tutorial page is shown.
            Assert.True(IngameHUDHandler.IsPauseActive);
            WK_TutorialMenu.instance.Click_Okay();
            Engine.RunFrames(2);
        }
        // After the last page, the tutorial screen closes within 60 frames.
        Assert.True(Engine.RunUntil(() => !WK_TutorialMenu.instance.gameObject.activeInHierarchy, 60));
    }

    static string Label(MonoBehaviour view, string field)
    {
        return ((GameObject)Get(view, field)).GetComponent<Text>().text;
    }

    /// <summary>The alert host the menu scene holds (kept across scenes): one general alert view.</summary>
    static WK_AlertView Alerts()
    {
        GameObject go = RaceScene.Inactive("Alerts");
        WK_AlertViewManager alerts = go.AddComponent<WK_AlertViewManager>();
        GameObject viewGO = new GameObject("AlertView", typeof(RectTransform));
        viewGO.transform.SetParent(go.transform, false);
        WK_AlertView view = viewGO.AddComponent<WK_AlertView>();
        foreach (string f in new[] { "textBody", "textAchievement", "textSubline", "textTitle", "btContinue", "btCancel", "btTilt", "btTouch", "btGamepad", "btSiriTilt", "btSiriTouch", "imageContentBackground" })
        {
            // Parts whose names start with "text" get a Text component and the rest an Image;
            // every part also gets a Button. For example, btContinue gets an Image and a Button.
            GameObject part = new GameObject(f, typeof(RectTransform), f.StartsWith("text") ? typeof(Text) : typeof(Image), typeof(Button));
            part.transform.SetParent(viewGO.transform, false);
            EngineTest.Set(view, f, part);
        }
        EngineTest.Set(alerts, "simpleAlertView", view);
        // Activated only after simpleAlertView is set, so the manager starts with its view in
        // place.
        go.SetActive(true);
        return view;
    }

    static IngameHUDHandler Hud()
    {
        return UnityEngine.Object.FindObjectOfType<IngameHUDHandler>();
    }

    /// <summary>The race's pause screen with the restart row it holds.</summary>
    static WK_PauseMenu PauseMenu()
    {
        WK_PauseMenu pause = (WK_PauseMenu)WK_HUDScreenManager.instance.pauseScreen;
        EngineTest.Set(pause, "optionsScreen", WK_HUDScreenManager.instance.optionsScreen);
        // A missing CanvasScaler means the options prefab has not been set up yet. Repeated calls,
        // such as after a restart, therefore build it only once.
        if (WK_HUDScreenManager.instance.GetComponent<CanvasScaler>() == null)
        {
            WK_HUDScreenManager.instance.gameObject.AddComponent<CanvasScaler>();
            GameObject options = RaceScene.Prefab("OptionsPanel", typeof(RectTransform), typeof(Menu_Options));
            // Calls RaceScene's private static Filled on the options prefab through reflection.
            typeof(RaceScene).GetMethod("Filled", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { options });
            EngineTest.Set(WK_HUDScreenManager.instance.optionsScreen, "optionsPrefab", options);
        }
        // The restart row, an Image with a Label child, is added only if the pause screen lacks
        // one.
        if (pause.transform.Find("RestartMatch") == null)
        {
            GameObject row = new GameObject("RestartMatch", typeof(RectTransform), typeof(Image));
            row.transform.SetParent(pause.transform, false);
            new GameObject("Label", typeof(RectTransform)).transform.SetParent(row.transform, false);
        }
        return pause;
    }

    static void OpenPause()
    {
        Hud().Click_Pause();
        // The pause screen needs three frames to open.
        Engine.RunFrames(3);
    }

    static GameObject KartPrefab()
    {
        return WK_NetworkHandler.instance.GetPlayerSetupPrefab().GetComponent<RacerPlayer>().racerPrefab;
    }

    static Racer Opponent(Racer me)
    {
        return RaceManager.instance.allRacers.First(r => r != me);
    }

    /// <summary>The item button on the racer's HUD, pressed once, and the frames the throw takes.</summary>
    static void UseHeldItem()
    {
        UnityEngine.Object.FindObjectOfType<IngameHUDController>().UseItemForward();
        // Twelve frames cover the throw animation and the item leaving the hand.
        Engine.RunFrames(12);
    }

    /// <summary>The server hands the racer this item and the racer uses it.</summary>
    static void Give(Racer me, PickUpItem item)
    {
        Assert.True(me.RequestSpecificItem(item));
        UseHeldItem();
    }

    public override void Dispose()
    {
        // The hook is static, so clearing it keeps the next test from building this test's track
        // objects.
        RaceScene.OnTrackBuilt = null;
        base.Dispose();
    }

    /// <summary>Starts a single-player round with the item pools, the hand-held item and the coin prefab the track scene holds.</summary>
    static Racer StartRace(RaceSetupVO.GameMode mode = RaceSetupVO.GameMode.SingleMatch)
    {
        RaceManager race = BeginRace(mode, false);
        Assert.True(Engine.RunUntil(() => race.RaceIsStarted, 1500));
        return Racer.mainRacer;
    }

    static RaceManager BeginRace(RaceSetupVO.GameMode mode, bool tutorial)
    {
        // A tutorial race is begun with false as the second argument, and a normal race with true.
        RaceManager race = RaceScene.BeginSingleRace(mode, !tutorial);
        race.raceSetupVO.isTutorialGame = tutorial;
        // One pool prefab per item class. Oil, mousetrap and billiard ball are all given
        // ItemType.random.
        race.itemFactoryPrefab.GetComponent<ItemFactory>().itemPrefabs = new[]
        {
            Item<StandardWeapon>(ItemType.standardWeapon, Anim.throwForward, typeof(IB_CollidedWithRacer)),
            Item<Waterbomb>(ItemType.waterbomb, Anim.throwForward, typeof(IB_CollidedWithRacer), typeof(IB_ThrowToPosition), typeof(IB_Explosion), typeof(IB_ManagePuddle)),
            Visual(Item<Frisbee>(ItemType.frisbee, Anim.throwForward, typeof(IB_CollidedWithRacer)), "rocketTr"),
            Item<PaintGun>(ItemType.dirt, Anim.use),
            Item<Boost>(ItemType.boost, Anim.use),
            Item<AutoPilot>(ItemType.autopilot, Anim.use),
            Item<Blackout>(ItemType.blackout, Anim.use),
            Gloves(),
            Item<ItemBomb>(ItemType.itemBomb, Anim.use, typeof(IB_Explosion)),
            Item<Oil>(ItemType.random, Anim.putDown),
            Item<Mousetrap>(ItemType.random, Anim.putDown, typeof(IB_CollidedWithRacer)),
            Item<BilliardBall>(ItemType.random, Anim.throwForward, typeof(IB_CollidedWithRacer), typeof(IB_AnimateScale)),
        };
        // The hand-held item's first child is its rotator, which the effects test checks for
        // shrinking.
        GameObject hand = RaceScene.Prefab("HandHeldItem");
        new GameObject("Rotator").transform.SetParent(hand.transform, false);
        EngineTest.Set(hand.AddComponent<HandHeldItem>(), "rotator", hand.transform.GetChild(0));
        RacerAnimationHandler_Character.instance.HandHeldItemPrefab = hand;
        GameObject coin = RaceScene.Prefab("Coin", typeof(SphereCollider), typeof(Coin));
        // Dropped coins come from this prefab, through the level object factory.
        race.levelObjectFactoryPrefab.GetComponent<LevelObjectFactory>().coinPrefab = coin;
        IngameHUDHandler hud = ((GameObject)Get(KartPrefab().GetComponent<Racer>(), "hudPrefab")).GetComponent<IngameHUDHandler>();
        GameObject ko = (GameObject)Get(hud, "KOText");
        // Adds an Image and a named Text child to the KO banner only if it has no Text yet.
        if (ko.GetComponentInChildren<Text>(true) == null)
        {
            ko.AddComponent<Image>();
            new GameObject("Name", typeof(RectTransform), typeof(Text)).transform.SetParent(ko.transform, false);
        }
        // One icon per item type in the HUD's item slot.
        Type iconType = typeof(IngameHUDHandler).GetNestedType("ItemToIcon", BindingFlags.NonPublic);
        // Builds nine ItemToIcon entries, private to the HUD, through reflection, with ItemType
        // values 0 to 8. Each icon object is named "Icon" plus its type, which is how the HUD test
        // finds the frisbee icon.
        Array icons = Array.CreateInstance(iconType, 9);
        for (int i = 0; i < icons.Length; i++)
        {
            object entry = Activator.CreateInstance(iconType, true);
            iconType.GetField("type").SetValue(entry, (ItemType)i);
            GameObject icon = new GameObject("Icon" + (ItemType)i, typeof(RectTransform));
            icon.transform.SetParent(hud.transform, false);
            iconType.GetField("icon").SetValue(entry, icon);
            icons.SetValue(entry, i);
        }
        EngineTest.Set(hud, "itemToIconMapper", icons);
        return race;
    }

    /// <summary>A pooled level item: two audio sources, a visual child, the put-down animator and its own modules.</summary>
    static GameObject Item<T>(ItemType type, Anim anim, params Type[] modules) where T : LevelItemBase
    {
        // Every item has two audio sources, a rigidbody, a sphere collider and IB_MoveToStartPos,
        // followed by its own modules.
        GameObject go = RaceScene.Prefab(typeof(T).Name, new[] { typeof(AudioSource), typeof(AudioSource), typeof(Rigidbody), typeof(SphereCollider), typeof(IB_MoveToStartPos) }.Concat(modules).ToArray());
        // The Visual object is child 0, which Visual and Gloves rely on.
        new GameObject("Visual").transform.SetParent(go.transform, false);
        T item = go.AddComponent<T>();
        item.itemType = type;
        item.forwardsAnim = item.backwardsAnim = anim;
        item.minimumInstances = 2;
        IB_CollidedWithRacer hits = go.GetComponent<IB_CollidedWithRacer>();
        if (hits != null)
        {
            // Collision modules hit other racers and despawn on a hit; the ball test checks this.
            hits.hitOtherRacer = hits.autoDespawnOnHit = true;
        }
        return go;
    }

    /// <summary>Points the item's field at its visual child.</summary>
    static GameObject Visual(GameObject item, string field)
    {
        EngineTest.Set(item.GetComponent<LevelItemBase>(), field, item.transform.GetChild(0));
        return item;
    }

    static GameObject Gloves()
    {
        // The glove's hand-held icon is the Visual child. The punch animator and the hit effect
        // are added here.
        GameObject go = Item<BoxingGloves>(ItemType.boxingGloves, Anim.use, typeof(IB_Explosion));
        GameObject punch = new GameObject("Punch", typeof(Animator));
        punch.transform.SetParent(go.transform, false);
        EngineTest.Set(go.GetComponent<BoxingGloves>(), "handheldIcon", go.transform.GetChild(0).gameObject);
        EngineTest.Set(go.GetComponent<BoxingGloves>(), "boxingAnimationTransform", punch.transform);
        EngineTest.Set(go.GetComponent<BoxingGloves>(), "explosionEffect", RaceScene.Prefab("GloveHit", typeof(ParticleSystem)));
        return go;
    }

    /// <summary>A point of the track's camera fly-in.</summary>
    static RacerFollowCam.AnimationPosition CamPoint(GameObject root, Vector3 position)
    {
        Transform point = new GameObject("CamPoint").transform;
        point.SetParent(root.transform, false);
        point.position = position;
        // Each fly-in point is passed with a speed of 60.
        return new RacerFollowCam.AnimationPosition { tr = point, speed = 60f };
    }

    static Coin PlacedCoin(GameObject root)
    {
        GameObject go = new GameObject("Coin");
        // Tagged and given a trigger collider. The Visual child is the one the coin tests check
        // for hiding and respawning.
        go.tag = "coinItem";
        go.transform.SetParent(root.transform, false);
        new GameObject("Visual").transform.SetParent(go.transform, false);
        go.AddComponent<SphereCollider>().isTrigger = true;
        return go.AddComponent<Coin>();
    }

    static ItemObject ItemBox(GameObject root)
    {
        GameObject go = new GameObject("ItemBox");
        // Tagged pickupItem, with its Box child first; that child is the one the box test checks.
        go.tag = "pickupItem";
        go.transform.SetParent(root.transform, false);
        new GameObject("Box").transform.SetParent(go.transform, false);
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go.AddComponent<ItemObject>();
    }
}
