/*
 * Tests that drive a live race scene from outside and check the outcome through the game's
 * singletons. Each test starts a race with RaceScene and then moves the player's racer in one of
 * three ways: placing it at a fraction of the track, driving it round, or feeding it touch, tilt
 * and button input. It advances the engine with Engine.Step and Engine.RunSeconds, then asserts on
 * RaceManager, TrackManager, Racer.mainRacer and the AI waypoint graph. Those singletons are only
 * read after a race has been started, so each test begins with StartSingleRace or BeginSingleRace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class RaceTests : EngineTest
{
    /// <summary>
    /// Plays one whole round. One second of engine time must appear as roughly one second of race
    /// time; the 0.9 to 1.2 range leaves room for frame stepping. The player then drives from lap 1
    /// to lap 4 and finishes first, and the rest have finished by the time 30.5 more seconds have
    /// run.
    /// </summary>
    [Fact]
    public void RaceRound_CountsDownRunsLapsAndFinishes()
    {
        RaceManager race = RaceScene.StartSingleRace();
        Racer me = Racer.mainRacer;
        TrackManager track = TrackManager.instance;
        CountdownAnimator countdown = Get<CountdownAnimator>(UnityEngine.Object.FindObjectOfType<IngameHUDHandler>(), "countdown");
        // The GO image being active straight after StartSingleRace shows that the countdown has
        // already run through.
        Assert.True(Get<UnityEngine.UI.Image>(countdown, "countdownGO").gameObject.activeSelf, "3-2-1 ends with GO");
        Assert.Equal(6, race.allRacers.Count);
        Assert.Equal(6, track.racerCount);
        Engine.RunSeconds(1f);
        Assert.InRange(race.RaceTime, 0.9f, 1.2f);

        // Fraction 0.02 is just past the start line, which counts as lap 1 and race position 1.
        RaceScene.Place(me, 0.02f);
        Assert.Equal(1, track.GetRacerLapCount(me));
        Assert.Equal(1, track.GetRacerPos(me));
        // Each DriveLap adds exactly one lap, so the loop expects 2, 3 and 4. After the third lap
        // one more Step is enough for the player to be marked finished.
        for (int lap = 2; lap <= 4; lap++)
        {
            RaceScene.DriveLap(me);
            Assert.Equal(lap, track.GetRacerLapCount(me));
        }

        Engine.Step();
        Assert.True(me.finishedRace);
        Assert.Equal(1, me.Ranking);
        Assert.True(WK_HUDScreenManager.instance.rankingScreen.gameObject.activeSelf);
        // At this point only the player has finished. After 30.5 more seconds every racer must
        // have finished, with rankings exactly 1 to 6 and no gaps or repeats.
        Assert.DoesNotContain(race.allRacers, r => r.finishedRace && r != me);
        Engine.RunSeconds(30.5f);
        Assert.All(race.allRacers, r => Assert.True(r.finishedRace));
        Assert.Equal(Enumerable.Range(1, 6), race.allRacers.Select(r => r.Ranking).OrderBy(x => x));
        // The timer's finishers get times 1 to 2 s apart, in their order.
        float[] times = race.allRacers.OrderBy(r => r.Ranking).Select(r => r.player.RaceTime).ToArray();
        // Starting at index 2 leaves out the gap between the player at rank 1 and rank 2. The
        // checked gaps run from rank 2 to 3 up to rank 5 to 6, four in all, each between 1 and 2
        // seconds.
        for (int i = 2; i < times.Length; i++)
            Assert.InRange(times[i] - times[i - 1], 1f, 2f);
    }

    /// <summary>
    /// With six racers and six distinct racer types, no type appears twice on the grid at the
    /// ccm200 class.
    /// </summary>
    [Fact]
    public void Racers_SpawnOnTheGridWithTheirDriversStatsForTheSpeedClass()
    {
        RaceManager race = RaceScene.StartSingleRace(speed: RaceSpeed.ccm200);
        Assert.Equal(6, TrackManager.instance.racerCount);
        Assert.Equal(6, race.allRacers.Select(r => r.player.VisualSetup.racerType).Distinct().Count());
        Assert.Same(Racer.mainRacer, race.allRacers.Single(r => r.player.isLocalPlayer));
        Assert.True(Racer.mainRacer.isPlayer);
        Assert.IsType<RacerControllerUserInput>(Racer.mainRacer.GetComponent<RacerController>());
        // Every racer's speed cap must match a fresh setup for the same class and type. The first
        // child of its seat must be the driver copy named "Driver_" + type + "(Clone)". Racers
        // that are not player controlled must also carry their type's name and an AI controller.
        foreach (Racer racer in race.allRacers)
        {
            RacerTypes type = racer.player.VisualSetup.racerType;
            Assert.Equal(RacerVSetup.GetNewVSetup(RaceSpeed.ccm200, type).maxSpeed, racer.MaxSpeed);
            Assert.Equal("Driver_" + type + "(Clone)", racer.AnimationManager.seatCenter.transform.GetChild(0).name);
            if (!racer.player.isPlayerControlled)
            {
                Assert.Equal(RacerFactory.TypeToRacerName(type), racer.player.PlayerName);
                Assert.IsType<RacerControllerAIBase>(racer.GetComponent<RacerController>());
            }
        }
        Racer baboo = race.allRacers.Single(r => r.player.PlayerName == "Baboo");
        // Expected cap 40 × 1.5 × 1.15 = 69, compared to three decimal places.
        Assert.Equal(40f * 1.5f * 1.15f, baboo.MaxSpeed, 3);
        // The player starts on grid slot 1, and no two racers share a spot.
        Assert.Equal(StartPositionHandler.instance.GetPosition(1).position, Racer.mainRacer.Position);
        Assert.Equal(race.allRacers.Count, race.allRacers.Select(r => r.Position).Distinct().Count());

        // A start marker snaps only onto the road just below it, not onto other colliders.
        GameObject crate = new GameObject("Crate");
        // The crate sits at y -3 with Unity's default one-unit box, so its top is at -2.5. Off the
        // road layer it leaves the marker where it is; on the road layer the marker snaps down to
        // -2.5 with offset 0.
        crate.transform.position = new Vector3(0f, -3f, -500f);
        crate.AddComponent<BoxCollider>();
        Transform marker = new GameObject("Marker").transform;
        marker.position = new Vector3(0f, 0f, -500f);
        Toolbox.SnapToFloor(marker, 0f);
        Assert.Equal(new Vector3(0f, 0f, -500f), marker.position);
        crate.layer = LayerMask.NameToLayer("road");
        Toolbox.SnapToFloor(marker, 0f);
        Assert.Equal(new Vector3(0f, -2.5f, -500f), marker.position);
    }

    /// <summary>
    /// Sets one touch for exactly one engine step and then clears the touches, so each call is a
    /// single frame of input.
    /// </summary>
    static void Touch(int finger, TouchPhase phase, float x, float y)
    {
        TestInput.SetTouches(new Touch { fingerId = finger, phase = phase, position = new Vector2(x, y) });
        Engine.Step();
        TestInput.SetTouches();
    }

    /// <summary>A tap (held for a few frames) or, with dy, a quick swipe on the screen.</summary>
    static void Tap(float x, float y = 300f, float dy = 0f, int frames = 2)
    {
        // Gives Began, then the chosen number of Stationary frames, then Ended shifted by dy. With
        // the defaults this is four engine steps, and dy 300 lifts the finger 300 pixels higher
        // than it started.
        Touch(1, TouchPhase.Began, x, y);
        for (int i = 0; i < frames; i++) Touch(1, TouchPhase.Stationary, x, y);
        Touch(1, TouchPhase.Ended, x, y + dy);
    }

    /// <summary>
    /// Returns the yaw in degrees. Callers compare headings with Mathf.DeltaAngle so the 0/360 wrap
    /// gives a signed turn.
    /// </summary>
    static float Heading(Racer r)
    {
        return r.transform.eulerAngles.y;
    }

    [Fact]
    public void Kart_DriftsChargingTheBoostBarBoostsAndSlowsOnGrass()
    {
        RaceManager race = RaceScene.StartSingleRace();
        Racer me = Racer.mainRacer;
        RacerVehicle kart = me.GetComponent<RacerVehicle>();
        float topSpeed = me.MaxSpeed;
        RaceScene.Place(me, 0.02f);
        Assert.False(me.IsInAir);
        // A forward speed of 20 makes sure the kart is already moving when the drift begins.
        me.GetComponent<Rigidbody>().velocity = me.transform.forward * 20f;

        IngameHUDController hud = UnityEngine.Object.FindObjectOfType<IngameHUDController>();
        // Left is pressed, released and pressed again within single steps, then held for two
        // seconds. This must give a drift with direction -1 and a boost charge between 0.15 and
        // 0.25.
        hud.LeftButtonDown(); Engine.Step(); hud.LeftButtonUp(); Engine.Step(); hud.LeftButtonDown();
        Engine.RunSeconds(2f);
        Assert.True(kart.isDrifting);
        Assert.Equal(-1, kart.driftDirecton);
        Assert.InRange(me.CurrentBoostLoading, 0.15f, 0.25f);
        hud.LeftButtonUp();
        // Two steps after the release are needed before the drift has ended.
        Engine.Step(); Engine.Step();
        Assert.False(kart.isDrifting);

        float charge = me.CurrentBoostLoading;
        Tap(200f, 300f, 300f);
        Engine.Step();
        Assert.True(me.IsBoosting);
        Assert.True(me.MaxSpeed > topSpeed);
        // The boost length follows from the charge. For example, a charge of 0.2 gives 0.2 × 1.75
        // + 0.5 = 0.85 seconds, after which the boost, the charge and the raised cap must all be
        // gone.
        Engine.RunSeconds(charge * 1.75f + 0.5f);
        Assert.False(me.IsBoosting);
        Assert.InRange(me.CurrentBoostLoading, 0f, 0.02f);
        Assert.Equal(topSpeed, me.MaxSpeed);
        // A boost that starts and ends within a drift leaves the normal cap once the drift ends.
        kart.startDrifting(1); kart.startBoost(); kart.endBoost(); kart.stopDrifting();
        Assert.Equal(topSpeed, me.MaxSpeed, 3);

        // A flat 20 × 0.2 × 20 road-layer box marked as grass is put under the kart. One step
        // later the speed adjustment is 0.7, and moving on to track fraction 0.2, off the patch,
        // brings it back to 1.
        GameObject grass = new GameObject("Grass");
        grass.layer = LayerMask.NameToLayer("road");
        grass.transform.position = me.Position;
        grass.AddComponent<BoxCollider>().size = new Vector3(20f, 0.2f, 20f);
        grass.AddComponent<OffroadGround>().type = OffroadTypes.gras;
        Engine.Step();
        Assert.Equal(0.7f, kart.MaxSpeedAdjustment, 3);
        RaceScene.Place(me, 0.2f);
        Assert.Equal(1f, kart.MaxSpeedAdjustment, 3);
    }

    [Fact]
    public void HumanControls_TouchHalvesSwipesBrakeButtonAndTiltSteerTheKart()
    {
        RaceScene.StartSingleRace();
        Racer me = Racer.mainRacer;
        // A gamepad plugged in and pulled out again leaves no pad active: the touch controls go on.
        InControl.InputDevice pad = new InControl.InputDevice("Pad");
        InControl.InputManager.AttachDevice(pad);
        Engine.Step();
        InControl.InputManager.DetachDevice(pad);
        RaceScene.Place(me, 0.02f);
        Rigidbody body = me.GetComponent<Rigidbody>();
        body.velocity = me.transform.forward * 20f;

        // A negative DeltaAngle means a left turn. Ten held frames at x 200 must turn left by more
        // than one degree, and the same at x 1700 must turn right.
        float heading = Heading(me);
        Touch(1, TouchPhase.Began, 200f, 300f);
        for (int i = 0; i < 10; i++) Touch(1, TouchPhase.Stationary, 200f, 300f);
        Touch(1, TouchPhase.Ended, 200f, 300f);
        Assert.True(Mathf.DeltaAngle(heading, Heading(me)) < -1f, "left half steers left");
        heading = Heading(me);
        Tap(1700f, 300f, 0f, 10);
        Assert.True(Mathf.DeltaAngle(heading, Heading(me)) > 1f, "right half steers right");

        // Holding the point 960, 540, which the brake touch below also uses, for 90 frames must
        // build a charge of about 0.15.
        Tap(960f, 540f, 0f, 90);
        Assert.InRange(me.CurrentBoostLoading, 0.13f, 0.17f);
        // The finger leaves the brake button while the HUD is hidden: the brake is let go once it shows again.
        IngameHUDController controls = UnityEngine.Object.FindObjectOfType<IngameHUDController>();
        // Finger 2 is pressed there and lifted while the HUDs are hidden. One step after the HUDs
        // return, Braking must be false.
        Touch(2, TouchPhase.Began, 960f, 540f);
        Assert.True(controls.Braking);
        IngameHUDHandler.ToggleAllHUDs(false);
        Touch(2, TouchPhase.Ended, 960f, 540f);
        IngameHUDHandler.ToggleAllHUDs(true);
        Engine.Step();
        Assert.False(controls.Braking);
        // A tap with dy 300 on the left half is an upward swipe.
        Tap(200f, 300f, 300f);
        Engine.Step();
        Assert.True(me.IsBoosting, "swipe up on the left half boosts");

        EventSystemController.Instance.TiltEnabled();
        heading = Heading(me);
        // A sideways acceleration of 0.6 held for ten frames must turn the kart right by more than
        // one degree.
        TestInput.SetAcceleration(new Vector3(0.6f, 0f, 0f));
        Engine.RunFrames(10);
        TestInput.SetAcceleration(Vector3.zero);
        Assert.True(Mathf.DeltaAngle(heading, Heading(me)) > 1f, "tilting right steers right");
    }

    [Fact]
    public void AiOpponents_FallenBehindSpeedUpAndCatchUpOnAutopilotAlongTheWaypoints()
    {
        RaceScene.BeginSingleRace();
        // Replaces the rubber-band settings before the race starts: speed class slot 0 stays null,
        // and slot 1 gets one racer type with an autopilot distance of 100. RunUntil allows up to
        // 1500 for the start.
        RubberbandSetup personalities = new RubberbandSetup();
        personalities.racerTypes = new[] { new RubberbandSetup.RacerTypeHolder { AiAutopilotStartingDistance = 100f } };
        AiRubberbandingSetup.instance.speedClasses = new[] { null, personalities };
        Assert.True(Engine.RunUntil(() => RaceManager.instance.RaceIsStarted, 1500));
        Racer me = Racer.mainRacer;
        List<Racer> ais = RaceManager.instance.allRacers.Where(r => r != me).ToList();
        Engine.RunSeconds(0.6f);
        Assert.All(ais, ai => Assert.False(ai.isInAutopilot));

        // Every AI is turned to face world right while the player is moved forward in steps of
        // 0.05, from 0.07 to 0.32. After 0.6 seconds each AI must be on autopilot, with
        // rubber-banding above 1.05, and heading within 20 degrees of its next waypoint on the
        // flat plane.
        foreach (Racer ai in ais) ai.transform.rotation = Quaternion.LookRotation(Vector3.right);
        RaceScene.Place(me, 0.02f);
        for (int i = 1; i <= 6; i++) RaceScene.Place(me, 0.02f + i * 0.05f);
        Engine.RunSeconds(0.6f);
        foreach (Racer ai in ais)
        {
            Assert.True(ai.isInAutopilot);
            Assert.True(ai.GetComponent<RacerVehicle>().rubberBandingStrength > 1.05f);
            AIWaypoint prev, next;
            AIWaypointManager.instance.GetNearestWaypoints(ai.Position, out prev, out next);
            Vector3 towards = next.transform.position - ai.Position;
            Assert.True(Vector3.Angle(ai.transform.forward, new Vector3(towards.x, 0f, towards.z)) < 20f);
        }

        // An item box seen and then taken by someone else is no longer steered to.
        AiSight sight = ais[0].GetComponentInChildren<AiSight>();
        // A box tagged pickupItem, 10 units ahead, is reported straight to the sight trigger. Once
        // it is marked as respawning, getPickupItem returns Vector3.zero instead of its position.
        GameObject box = new GameObject("ItemBox") { tag = "pickupItem" };
        box.transform.position = ais[0].Position + ais[0].transform.forward * 10f;
        ItemObject item = box.AddComponent<ItemObject>();
        sight.SendMessage("OnTriggerEnter", box.AddComponent<BoxCollider>());
        Assert.Equal(box.transform.position, sight.getPickupItem(ais[0].Position));
        item.isRespawning = true;
        Assert.Equal(Vector3.zero, sight.getPickupItem(ais[0].Position));
    }

    [Fact]
    public void Laps_CountOnlyWhenEveryCheckpointIsPassedInDrivingOrder()
    {
        RaceScene.StartSingleRace();
        Racer me = Racer.mainRacer;
        TrackManager track = TrackManager.instance;
        RaceScene.Place(me, 0.02f);
        Assert.Equal(1, track.GetRacerLapCount(me));
        // Cutting across the field to the line skips the checkpoints.
        RaceScene.Place(me, 0.6f);
        RaceScene.Place(me, 0.9f);
        RaceScene.Place(me, 0.02f);
        Assert.Equal(1, track.GetRacerLapCount(me));
        // Backing over the line and forward again is no lap either.
        RaceScene.Place(me, 0.97f);
        RaceScene.Place(me, 0.02f);
        Assert.Equal(1, track.GetRacerLapCount(me));
        // A real driven lap, passing every checkpoint in order, raises the count to 2.
        RaceScene.DriveLap(me);
        Assert.Equal(2, track.GetRacerLapCount(me));
        Assert.Equal(1, track.GetRacerPos(me));
    }

    [Fact]
    public void Kart_FlippedOverIsPutBackOnTheTrackFacingAlong()
    {
        RaceScene.StartSingleRace();
        Racer me = Racer.mainRacer;
        RaceScene.Place(me, 0.25f);
        Assert.False(me.IsInAir);
        // The kart is moved off the track and rolled 180 degrees. Within three frames it must be
        // back at waypoint 3, two units higher, upright within 1 degree, facing within 25 degrees
        // of the track direction at 0.25, and invincible.
        me.transform.position = new Vector3(150f, 0f, 30f);
        me.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
        Engine.RunFrames(3);
        // Back at the last waypoint it passed on the ground, two units above the road, upright.
        Assert.Equal(RaceScene.Waypoints[3].transform.position + Vector3.up * 2f, me.Position);
        Assert.True(Vector3.Angle(Vector3.up, me.transform.up) < 1f);
        Assert.True(Vector3.Angle(RaceScene.Tangent(0.25f), me.transform.forward) < 25f);
        Assert.True(me.IsInvincible);
        // Flipped again while still invincible: the first timer running out leaves the second.
        Engine.RunSeconds(1f);
        me.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
        Engine.RunSeconds(1f);
        Assert.True(me.IsInvincible);
        Assert.True(me.GetComponent<RacerVehicle>().isInvincible);
    }

    [Fact]
    public void Waypoints_ShortestWayTakesTheShortcutAndOnlySkilledAiSeeIt()
    {
        RaceScene.StartSingleRace();
        AIWaypoint[] w = RaceScene.Waypoints;
        // Without a shortcut the way from w2 to w6 passes every waypoint. Adding a hard shortcut
        // from w3 to w5 and recalculating w3's distances makes the way skip w4, and w14 to w1 runs
        // across the index wrap.
        Assert.Equal(new[] { w[2], w[3], w[4], w[5], w[6] }, AIWaypointManager.GetShortestWay(w[2], w[6]));
        AIWaypoint.FollowPoint shortcut = new AIWaypoint.FollowPoint { point = w[5], shortcut = true, shortcutDifficulty = AIWaypoint.Difficulty.hard };
        w[3].AddNewFollowpoint(shortcut);
        w[3].CalcDistances();
        Assert.Equal(new[] { w[2], w[3], w[5], w[6] }, AIWaypointManager.GetShortestWay(w[2], w[6]));
        Assert.Equal(new[] { w[14], w[15], w[0], w[1] }, AIWaypointManager.GetShortestWay(w[14], w[1]));
        // With 0.5, twenty calls must all return w4. With 0.9, at least one of fifty calls must
        // return the shortcut target w5.
        for (int i = 0; i < 20; i++)
        {
            Assert.Same(w[4], w[3].GetNextWaypoint(0.5f).point);
        }
        Assert.Contains(w[5], Enumerable.Range(0, 50).Select(i => w[3].GetNextWaypoint(0.9f).point));
    }
}
