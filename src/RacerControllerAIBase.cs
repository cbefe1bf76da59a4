/*
 * Drives an AI racer by answering the steering, brake, drift, item and boost queries that
 * RacerController overrides. Start picks a waypoint and launches three endless coroutines:
 * rubberbanding every 0.5 s, obstacle evasion every 0.1 s and trap scanning every 0.2 s. These
 * write fields that getSteeringDirection reads on each call. Steering aims at a waypoint target
 * that is shifted sideways by the imprecision settings. Trap, pickup, evasion, boost-pad and
 * invincible-racer checks then run in that order, and each later override replaces the earlier
 * result. setRacer must run before Start and before setRubberbandingType, because both read racer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class RacerControllerAIBase : RacerController
{
    #region Fields

    #region stucktimer fields

    /// <summary>
    /// Seconds of accumulated slow driving, below a tenth of MaxSpeed, after which checkIfGotStuck
    /// calls racer.Recover.
    /// </summary>
    private const float StucktimeTillRecover = 2f;

    #endregion

    #region Waiting timer fields

    /// <summary>
    /// Cap and reset value of the itemWaitingTime countdown in getUseItem.
    /// </summary>
    private const float MaxItemWaitingtime = 30f;

    #endregion

    #region fields

    /// <summary>
    ///     Racer script.
    /// </summary>
    private Racer racer;

    /// <summary>
    ///     The environment layer number.
    /// </summary>
    private LayerMask enviromentLayer;

    /// <summary>
    ///     List of shortcut path transforms. race set up only
    /// </summary>
    private List<Transform> shortcutPath;

    /// <summary>
    ///     Is currently driving a shortcut?
    /// </summary>
    private bool isDrivingShortcut;

    /// <summary>
    ///     Is currently drifting?
    /// </summary>
    private int driftDirection;

    /// <summary>
    ///     Number of current waypoint in the waypoints list (int).
    /// </summary>
    public int currentPathObject;

    /// <summary>
    ///     The current horizontal input.
    /// </summary>
    private float currentHorizontalInput = 0;

    /// <summary>
    ///     Is ai got stuck?
    /// </summary>
    private bool gotStuck;

    /// <summary>
    /// Grows while the racer is slow. It resets when speed recovers or when a recovery fires.
    /// </summary>
    private float stuckTime = 0f;

    /// <summary>
    ///     The braking indicator.
    /// </summary>
    private bool isBraking;

    /// <summary>
    /// Only checkIfTooFarAwayFromPath sets this, and only in 200cc races. While true, getBrake
    /// returns true.
    /// </summary>
    private bool isTooFarAwayFromPath;

    /// <summary>
    /// Child AiSight that is queried for traps, pickups, boost pads, invincible racers and
    /// dangerous objects. Vector3.zero from its lookups means nothing was found.
    /// </summary>
    private AiSight sight;

    /// <summary>
    ///     The AI difficulty factor.
    /// </summary>
    [SerializeField]
    private float difficulty;

    /// <summary>
    ///     The racertype of the racer representing personality of racer.
    /// </summary>
    private RubberbandSetup.RacerTypeHolder racerType;

    /// <summary>
    ///     Racer Transform.
    /// </summary>
    private Transform tr;

    /// <summary>
    /// When null, getSteeringDirection stops the vehicle and returns 0.
    /// </summary>
    private AIWaypoint.FollowPoint currentPoint;
    /// <summary>
    /// Holds the target position from before the last setNewFollowpoint. It is the start of the
    /// path segment in checkIfTooFarAwayFromPath.
    /// </summary>
    private Vector3 previousPointPosition; // source for pathimprecision math
    /// <summary>
    /// The waypoint position plus the sideways imprecision offset. This is the point actually
    /// steered at.
    /// </summary>
    private Vector3 currentTargetPosition;

    /// <summary>
    ///     Distance to waypoint before next waypoint is selected.
    /// </summary>
    public float distFromPath = 20;

    /// <summary>
    /// Counts down in getUseItem. The item fires on the call after it drops below zero.
    /// </summary>
    private float itemWaitingTime = MaxItemWaitingtime;

    /// <summary>
    /// Set by setAiDirtBehaviour. It scales the sideways offset and controls how often the offset
    /// side flips in setNewFollowpoint.
    /// </summary>
    private float dirtImprecision = 1f;
    /// <summary>
    /// Divisor on the shortcut and item skill chances, so values above 1 make those rolls fail more
    /// often.
    /// </summary>
    private float dirtSkillInterference = 1f;

    /// <summary>
    /// Plus or minus 1, choosing which side of the waypoint the target is shifted to.
    /// </summary>
    private float _inversePrecision = 1f;

    private void Start()
    {
        // Steering gain that multiplies waypoint steering: 2 by default, 3.5 at 100cc or 150cc, 10
        // at 200cc.
        aiSteeringHelper = 2f;
        if (RaceManager.instance.raceSetupVO.raceSpeed == RaceSpeed.ccm100 ||
            RaceManager.instance.raceSetupVO.raceSpeed == RaceSpeed.ccm150)
        {
            aiSteeringHelper = 3.5f;
        }
        else if (RaceManager.instance.raceSetupVO.raceSpeed == RaceSpeed.ccm200)
        {
            aiSteeringHelper = 10f;
        }

        // Stores the layer index, which evadeObstacles compares with collider.gameObject.layer so
        // that only environment hits count.
        this.enviromentLayer = LayerMask.NameToLayer("environment");
        this.tr = this.transform;
        this.sight = this.GetComponentInChildren<AiSight>();
        // Every recovery retargets the nearest waypoint. This line requires setRacer to have been
        // called first.
        this.racer.OnRecover += findNearestWaypoint;
        findNearestWaypoint();

        // These coroutines loop for the component's lifetime and refresh rubberbanding,
        // evasionStrength and trapPosition.
        StartCoroutine(RubberBanding());
        StartCoroutine(CalcEvasionStrength());
        StartCoroutine(GetTrapPosition());
    }

    #endregion

    #endregion

    private void FixedUpdate()
    {
        if (this.racer.CanMove == false) return;

        if (this.racer.isOwner)
        {
            // Stuck detection runs only where racer.isOwner is true, so a single instance triggers
            // Recover.
            checkIfGotStuck();
        }
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime is the fixed step. For example, with MaxSpeed 30, staying
    /// under speed 3 for more than 2 s of summed steps calls Recover, and any faster step restarts
    /// the count.
    /// </summary>
    private void checkIfGotStuck()
    {
        if (Mathf.Abs(racer.GetCurrentSpeed()) < racer.MaxSpeed / 10f)
        {
            this.stuckTime += Time.deltaTime;
        }
        else
        {
            this.stuckTime = 0f;
        }
        if (this.stuckTime > StucktimeTillRecover)
        {
            this.stuckTime = 0f;
            this.racer.Recover();
        }
    }

    private IEnumerator RubberBanding()
    {
        while (true)
        {
            /// This event waits few seconds so the AI cannot slow down immediately.
            yield return new WaitForSeconds(0.5f);

            // Re-evaluated every half second rather than per frame.
            applyRubberbandingEffect();
        }
    }

    private float _racerCoveredDistance;
    private float _playerCoveredDistance;
    private float _distanceToPlayerNormalized;
    private int _bestPlayerPosition;
    private int _worstPlayerPosition;

    /// <summary>
    /// Turns the gap to the player into a speed adjustment. For example, a gap of 600 with
    /// negativeDeadzone 100 leaves 500. With rubberbandStrength 2 that gives 500*2/1000 = 1.0,
    /// which is clamped to maxSpeedUp and then has generalSpeedAdjustment added.
    /// </summary>
    public void applyRubberbandingEffect()
    {
        Racer playerRacer = TrackManager.instance.GetLastPlayercontrolledRacer();
        // Non-owners change nothing, so only the authoritative copy applies rubberbanding.
        if (playerRacer == null || !this.racer.isOwner)
        {
            return;
        }

        this._racerCoveredDistance = TrackManager.instance.GetCompleteDistance(this.racer);
        this._playerCoveredDistance = TrackManager.instance.GetCompleteDistance(playerRacer);

        // Positive when this AI has covered less distance than the player, i.e. it trails.
        this._distanceToPlayerNormalized = this._playerCoveredDistance - this._racerCoveredDistance;

        #region calc best and worst position in network versions

        // In network games the gap is measured against the span of human positions: the best
        // (minimum) and worst (maximum) position numbers of player-controlled racers. An AI whose
        // number is below the best measures to the racer at the best position; one above the worst
        // measures to the racer at the worst. One in between gets a gap of 0 and no rubberbanding.
        if (WK_NetworkInfo.isNetworkGame)
        {
            // evaluate best and worst position

            this._bestPlayerPosition = 7;
            // Starting from 7 and 0 means the first human found always narrows both bounds.
            this._worstPlayerPosition = 0;
            for (int i = 0; i < WK_NetworkInfo.AllPlayers.Length; i++)
            {
                if (((RacerPlayer)WK_NetworkInfo.AllPlayers[i]).isPlayerControlled)
                {
                    this._bestPlayerPosition = Mathf.Min(this._bestPlayerPosition, TrackManager.instance.GetRacerPos(((RacerPlayer)WK_NetworkInfo.AllPlayers[i]).Racer));
                    this._worstPlayerPosition = Mathf.Max(this._worstPlayerPosition, TrackManager.instance.GetRacerPos(((RacerPlayer)WK_NetworkInfo.AllPlayers[i]).Racer));
                }
            }

            if (TrackManager.instance.GetRacerPos(this.racer) < this._bestPlayerPosition)
            {
                this._distanceToPlayerNormalized = TrackManager.instance.GetCompleteDistance(TrackManager.instance.GetRacerByPosition(this._bestPlayerPosition)) - this._racerCoveredDistance;
            }
            else if (TrackManager.instance.GetRacerPos(this.racer) > this._worstPlayerPosition)
            {
                this._distanceToPlayerNormalized = TrackManager.instance.GetCompleteDistance(TrackManager.instance.GetRacerByPosition(this._worstPlayerPosition)) - this._racerCoveredDistance;
            }

            else
            {
                this._distanceToPlayerNormalized = 0;
            }

        }
        #endregion

        #region ai autopilot
        // Autopilot starts only when the AI trails by more than AiAutopilotStartingDistance and
        // has a higher position number than the player. The player must also not have finished,
        // and the AI must not already be in autopilot. A distance of 0 or less disables it.
        if (this.racerType.AiAutopilotStartingDistance > 0f && !playerRacer.finishedRace && racer.isInAutopilot == false
            && this._distanceToPlayerNormalized > this.racerType.AiAutopilotStartingDistance
             && TrackManager.instance.GetRacerPos(racer) > TrackManager.instance.GetRacerPos(playerRacer))
        {
            Debug.Log(racer.name + " : start ai autopilot");
            ActionHandler.instance.StartAutopilot(this.racer, 100f, 1f);
        }
        #endregion

        // Pulls the gap toward zero by the deadzone on each side. For example, with
        // positivDeadzone 50, a gap of -120 becomes -70 and a gap of -30 becomes 0.
        if (this._distanceToPlayerNormalized > this.racerType.negativeDeadzone)
        {
            this._distanceToPlayerNormalized -= this.racerType.negativeDeadzone;
        }
        else if (this._distanceToPlayerNormalized < -this.racerType.positivDeadzone)
        {
            this._distanceToPlayerNormalized += this.racerType.positivDeadzone;
        }
        else
        {
            this._distanceToPlayerNormalized = 0;
        }

        // Dividing by 1000 converts distance into a speed factor. The result stays between
        // -maxSlowDown and maxSpeedUp.
        var speed = Mathf.Clamp(this._distanceToPlayerNormalized * this.racerType.rubberbandStrength / 1000, -this.racerType.maxSlowDown, this.racerType.maxSpeedUp);

        speed += this.racerType.generalSpeedAdjustment;

        this.racer.applyRubberbandingEffect(speed);
    }

    /// <summary>
    /// Produces the steering input for this frame, and advances the waypoint once the target is
    /// within distFromPath.
    /// </summary>
    public override float getSteeringDirection()
    {
        if (this.racer.CanMove == false) return 0;
        if (this.currentPoint == null)
        {
            if (racer.CanMove)
            {
                racer.StopVehicle();
            }
            return 0f;
        }
        this.isBraking = false;

        // recover if ki angle is bad
        if (Vector3.Angle(this.tr.forward, this.currentPoint.point.tr.forward) > 120 && !this.isDrivingShortcut)
        {
            // Facing more than 120 degrees away from the waypoint's forward counts as wrong-way
            // and triggers a recovery. Shortcuts are exempt.
            this.racer.Recover();
        }

        #region calc relative waypoint position

        // The target is flattened to the racer's height so that slope does not affect distance or
        // angle.
        this._relativeWaypointPosition = this.tr.InverseTransformPoint(
            new Vector3(this.currentTargetPosition.x, this.tr.position.y, this.currentTargetPosition.z));

        if (this.isDrivingShortcut)
        {
            this._relativeWaypointPosition = this.tr.InverseTransformPoint(
            new Vector3(this.currentTargetPosition.x, this.tr.position.y, this.currentTargetPosition.z));
        }
        #endregion

        // Updates the brake flag. It has an effect only in 200cc races.
        checkIfTooFarAwayFromPath(this._relativeWaypointPosition);

        #region calc ai horizontal input
        // The gain can push this beyond plus or minus 1. The overrides below replace it with
        // unscaled values.
        this._wantedHorizontalInput = this.getSteeringByWaypoint(this.currentTargetPosition) * this.aiSteeringHelper;
        #endregion

        #region check for nearby items
        this._enemyTrapPosition = this.trapPosition;
        // Steers away from a trap that lies within 35 degrees ahead. This happens only when not on
        // a shortcut, not drifting, and the evadeSkill roll passes. For example, a local x of 3 at
        // distance 5 gives 2*0.6 = 1.2, clamped to 1, returned as -1, which is away from the
        // trap's side.
        if (this._enemyTrapPosition != Vector3.zero && !this.isDrivingShortcut && this.driftDirection == 0 && Vector3.Angle(this.tr.forward, this._enemyTrapPosition - this.tr.position) < 35 && Random.Range(0f, 1f) <= this.racerType.evadeSkill)
        {
            this._localPosition = this.tr.InverseTransformPoint(this._enemyTrapPosition);
            this._wantedHorizontalInput = -Mathf.Clamp(2f * (this._localPosition.x / this._localPosition.magnitude), -1f, 1f);
        }

        this._itemPosition = this.sight.getPickupItem(this.currentTargetPosition);
        // Detours to a pickup only when no item is held, the race is not finished, the racer is
        // not drifting, and the pickup lies within 45 degrees of the target direction.
        if (!this.racer.finishedRace && this.driftDirection == 0 && this._itemPosition != Vector3.zero && !this.racer.HasItem() && Vector3.Angle(this.currentTargetPosition - this.tr.position, this._itemPosition - this.tr.position) < 45)
        {
            this._wantedHorizontalInput = this.getSteeringByWaypoint(this._itemPosition);
            Debug.DrawRay(this.tr.position, this._itemPosition - this.tr.position, Color.yellow);
        }

        // Any nonzero result from the evasion coroutine replaces all earlier steering.
        this._evasionInput = this.evasionStrength;
        if (this._evasionInput != 0)
        {
            this._wantedHorizontalInput = this._evasionInput;
        }

        this._boostPosition = this.sight.getBoostPad(this.racer.Tr.position);
        // A boost pad within 45 degrees of the target direction overrides evasion as well, unless
        // the racer is drifting.
        if (this.driftDirection == 0 && this._boostPosition != Vector3.zero && Vector3.Angle(this.currentTargetPosition - this.tr.position, this._boostPosition - this.tr.position) < 45)
        {
            this._wantedHorizontalInput = this.getSteeringByWaypoint(this._boostPosition);
        }

        this._hitRacerPosition = this.sight.getClosestInvincibleRacer(this.tr.position);
        // Invincible racers are checked last, so avoiding them wins over every other choice.
        if (this._hitRacerPosition != Vector3.zero && !this.isDrivingShortcut && this.driftDirection == 0 && Vector3.Angle(this.tr.forward, this._hitRacerPosition - this.tr.position) < 35)
        {
            this._localPosition = this.tr.InverseTransformPoint(this._hitRacerPosition);
            this._wantedHorizontalInput = -Mathf.Clamp(2f * (this._localPosition.x / this._localPosition.magnitude), -1f, 1f);
        }
        #endregion

        // Smooths toward the wanted input. At a 0.02 s frame the input moves 20% of the way per
        // call.
        this.currentHorizontalInput = Mathf.Lerp(this.currentHorizontalInput, this._wantedHorizontalInput, 10 * Time.deltaTime);

        if (this._relativeWaypointPosition.magnitude <= this.distFromPath)
        {
            // The skill passed to GetNextWaypoint is shortcutSkill reduced by the dirt
            // interference.
            setNewFollowpoint(this.currentPoint.point.GetNextWaypoint(this.racerType.shortcutSkill / this.dirtSkillInterference));
        }
        return this.currentHorizontalInput;
    }

    private void setNewFollowpoint(AIWaypoint.FollowPoint newPoint)
    {
        // The old target becomes the path-segment start even when newPoint is null.
        this.previousPointPosition = this.currentTargetPosition;
        this.currentPoint = newPoint;

        if (this.currentPoint != null)
        {
            // Random.Range(0,1) never exceeds 1, so with dirtImprecision 1 the side never flips.
            // With 2, it flips on about half of the waypoints.
            this._inversePrecision *= Random.Range(0f, 1f) > 1f / this.dirtImprecision ? -1 : 1;
            this.currentTargetPosition = this.currentPoint.point.tr.position;

            // For example, with drivingImprecision 0.5 and both factors 1, the target moves right
            // by imprecisionRight*0.5. A negative product uses imprecisionLeft with a factor
            // clamped at -1.
            if (this.racerType.drivingImprecision * this._inversePrecision >= 0)
            {
                this.currentTargetPosition += this.currentPoint.point.tr.right * this.currentPoint.point.imprecisionRight * Mathf.Min(this.racerType.drivingImprecision * this._inversePrecision * this.dirtImprecision, 1f);
            }
            else
            {
                this.currentTargetPosition += this.currentPoint.point.tr.right * this.currentPoint.point.imprecisionLeft * Mathf.Max(this.racerType.drivingImprecision * this._inversePrecision * this.dirtImprecision, -1f);
            }
        }
        // Lets getUsePersonalBoost roll again at each new waypoint.
        this._personalBoostIsBlocked = false;
    }

    /// <summary>
    /// Both values act as multipliers or divisors, so 1 means no effect.
    /// </summary>
    public void setAiDirtBehaviour(float skillInterference, float pathImprecision)
    {
        this.dirtImprecision = pathImprecision;
        this.dirtSkillInterference = skillInterference;
    }

    /// <summary>
    /// Steering gain, reassigned in Start by race speed.
    /// </summary>
    private float aiSteeringHelper = 2f;
    /// <summary>
    /// Per-frame scratch fields reused by getSteeringDirection.
    /// </summary>
    private Vector3 _relativeWaypointPosition;
    private float _wantedHorizontalInput;
    private Vector3 _enemyTrapPosition;
    private Vector3 _itemPosition;
    private float _evasionInput;
    private Vector3 _boostPosition;
    private Vector3 _localPosition;
    private Vector3 _hitRacerPosition;

    private Vector3 _steerVector;
    float _result;

    /// <summary>
    ///     Computes steering direction towards the waypoint.
    /// </summary>
    /// <returns>
    ///     The steering direction value.
    /// </returns>
    private float getSteeringByWaypoint(Vector3 waypoint)
    {
        this._result = 0;
        this._steerVector = this.tr.InverseTransformPoint(new Vector3(waypoint.x, this.tr.position.y, waypoint.z));
        // Returns 0 when the target coincides with the racer, avoiding a division by zero.
        if (this._steerVector.sqrMagnitude == 0f) return 0f;

        // x divided by magnitude is the sine of the angle to the target. With a factor of 2,
        // steering saturates at 30 degrees. For example, x 5 at distance 10 gives 1.0.
        this._result = Mathf.Clamp(2f * (this._steerVector.x / this._steerVector.magnitude), -1f, 1f);

        if (this.isDrivingShortcut && this._steerVector.magnitude > 5f && this.racer.GetCurrentSpeed() > 10)
        {
            // On shortcuts, when faster than 10 and farther than 5 from the target, a factor of 5
            // saturates at about 11.5 degrees for sharper turns.
            this._result = Mathf.Clamp(5f * (this._steerVector.x / this._steerVector.magnitude), -1f, 1f);
        }

        return this._result;
    }

    /// <summary>
    /// Vector3.zero means no enemy trap was found.
    /// </summary>
    private Vector3 trapPosition = Vector3.zero;

    private IEnumerator GetTrapPosition()
    {
        while (true)
        {
            this.trapPosition = this.sight.getEnemyTrap(this.racer.Tr.position);
            yield return new WaitForSeconds(.2f);
        }
    }

    private IEnumerator CalcEvasionStrength()
    {
        while (true)
        {
            // Evaluated ten times per second rather than per frame. Steering reuses the last value
            // in between.
            this.evasionStrength = this.evadeObstacles();
            yield return new WaitForSeconds(.1f);
        }
    }

    /// <summary>
    /// Holds -1, 0, 1 or 0.1. Any value other than 0 overrides steering.
    /// </summary>
    private float evasionStrength;

    private Vector3 _center;
    private RaycastHit _hit;
    private float _raycastLength;
    private Vector3 _raydirection;
    private GameObject _hitGO;
    /// <summary>
    /// Set when the boost roll fails, and cleared at the next waypoint.
    /// </summary>
    private bool _personalBoostIsBlocked;

    /// <summary>
    /// Casts rays of length 5 from a point 1 unit ahead and slightly raised, and counts only
    /// environment hits. If forward is blocked, it probes half-angled left and right diagonals.
    /// Left blocked returns 1; left clear with right blocked returns -1; both clear returns 1; both
    /// blocked starts driveBackwards. If forward is clear, it probes 45-degree diagonals: left
    /// returns 1 and right returns -1, with right winning if both are blocked.
    /// </summary>
    private float evadeObstacles()
    {
        // Returns a small nonzero value while stuck or reversing, which still overrides waypoint
        // steering.
        if (this.gotStuck || this.racer.GetCurrentSpeed() < 0) { return 0.1f; }
        this._center = this.tr.position + this.tr.forward + this.tr.up / 10;
        this._raycastLength = 5;
        if (this.isDrivingShortcut)
        {
            this._raycastLength = 5;
        }
        this._result = 0;

        this._raydirection = this.tr.forward;
        if (Physics.Raycast(this._center, this._raydirection, out this._hit, this._raycastLength) && this._hit.collider.gameObject.layer == this.enviromentLayer)
        {
            if (Application.isEditor && Application.isEditor)
            {
                Debug.DrawRay(this._center, this._raydirection * this._raycastLength, Color.black);
            }
            if (this.racer.GetCurrentSpeed() > 10)
            {
                // Brakes for a wall ahead only above speed 10.
                this.isBraking = true;
            }
            else
            {
                this.isBraking = false;
            }

            this._raydirection = (this.tr.forward - this.tr.right / 2).normalized;
            if (Physics.Raycast(this._center, this._raydirection, out this._hit, this._raycastLength) && this._hit.collider.gameObject.layer == this.enviromentLayer)
            {
                if (Application.isEditor)
                {
                    Debug.DrawRay(this._center, this._raydirection * this._raycastLength, Color.black);
                }

                this._raydirection = (this.tr.forward + this.tr.right / 2).normalized;
                if (Physics.Raycast(this._center, this._raydirection, out this._hit, this._raycastLength) && this._hit.collider.gameObject.layer == this.enviromentLayer)
                {
                    if (Application.isEditor)
                    {
                        Debug.DrawRay(this._center, this._raydirection * this._raycastLength, Color.black);
                    }

                    // Blocked on all three sides, so it brakes for one second and then retargets.
                    StartCoroutine(this.driveBackwards(1f));
                    return 0.1f;
                }
                this._result = 1;
            }
            else
            {
                this._raydirection = (this.tr.forward + this.tr.right / 2).normalized;
                if (Physics.Raycast(this._center, this._raydirection, out this._hit, this._raycastLength) && this._hit.collider.gameObject.layer == this.enviromentLayer)
                {
                    if (Application.isEditor && Application.isEditor)
                    {
                        Debug.DrawRay(this._center, this._raydirection * this._raycastLength, Color.black);
                    }
                    this._result = -1;
                }
                else
                {
                    this._result = 1;
                }
            }
        }
        else
        {
            this.isBraking = false;

            this._raydirection = (this.tr.forward - this.tr.right).normalized;
            if (Physics.Raycast(this._center, this._raydirection, out this._hit, this._raycastLength) && this._hit.collider.gameObject.layer == this.enviromentLayer)
            {
                if (Application.isEditor && Application.isEditor)
                {
                    Debug.DrawRay(this._center, this._raydirection * this._raycastLength, Color.black);
                }
                this._result = 1;
            }

            this._raydirection = (this.tr.forward + this.tr.right).normalized;
            if (Physics.Raycast(this._center, this._raydirection, out this._hit, this._raycastLength) && this._hit.collider.gameObject.layer == this.enviromentLayer)
            {
                if (Application.isEditor && Application.isEditor)
                {
                    Debug.DrawRay(this._center, this._raydirection * this._raycastLength, Color.black);
                }
                this._result = -1;
            }
        }

        return this._result;
    }

    /// <summary>
    /// While gotStuck is true, getBrake returns true and evadeObstacles returns 0.1. Afterwards the
    /// racer retargets the nearest waypoint.
    /// </summary>
    private IEnumerator driveBackwards(float seconds)
    {
        this.gotStuck = true;
        yield return new WaitForSeconds(seconds);
        this.gotStuck = false;

        this.isBraking = false;

        this.findNearestWaypoint();
    }

    public override bool getBrake()
    {
        // Any of the three flags is enough to brake.
        return this.gotStuck || this.isBraking || this.isTooFarAwayFromPath;
    }

    /// <summary>
    /// Decides each call whether to use the held item. Behaviours set or cap the itemWaitingTime
    /// countdown, and the item fires once the countdown is negative. None resets it to 5 on every
    /// call, so it never fires. Boost likewise resets to 5 except at startBoostIfAble waypoints,
    /// which set -0.5. Shield waits up to 30 s unless danger is near and the skill roll passes.
    /// </summary>
    public override bool getUseItem(PickUpItem item, out bool forward)
    {
        // Only position 1 throws backward.
        forward = !(TrackManager.instance.GetRacerPos(this.racer) == 1);

        if (item == null) return false;
        if (this.racer.finishedRace == true) return false;

        // Player-controlled racers never get AI item use.
        if (this.racer.isPlayer) return false;

        switch (item.aiUsageBehaviour)
        {
            case AIUsageBehaviour.None:
                this.itemWaitingTime = 5f;
                break;
            case AIUsageBehaviour.Shield:
                if (this.itemWaitingTime > MaxItemWaitingtime)
                {
                    this.itemWaitingTime = MaxItemWaitingtime;
                }
                if (this.sight.areDangerousObjectsClose(this.racer.Tr.position, 2f, 5f)
                    && Random.Range(0f, 1f) <= this.racerType.itemSkill / this.dirtSkillInterference)
                {
                    this.itemWaitingTime = MaxItemWaitingtime;
                    return true;
                }
                break;
            case AIUsageBehaviour.After5Seconds:
                if (this.itemWaitingTime > 5f)
                {
                    this.itemWaitingTime = 5f;
                }
                break;
            case AIUsageBehaviour.InSight:
                if (this.itemWaitingTime > 10f)
                {
                    this.itemWaitingTime = 10f;
                }
                // Seeing a racer cuts the wait to 1 s when the skill roll passes.
                if (this.sight.isRacerInSight() && this.itemWaitingTime > 1f && Random.Range(0f, 1f) <= this.racerType.itemSkill / this.dirtSkillInterference)
                {
                    this.itemWaitingTime = 1f;
                }
                break;
            case AIUsageBehaviour.Boost:
                this.itemWaitingTime = 5f;
                if (this.currentPoint != null && this.currentPoint.point.startBoostIfAble && !this.racer.IsBoosting)
                {
                    this.itemWaitingTime = -0.5f;
                }
                break;
            case AIUsageBehaviour.Immediate:
                this.itemWaitingTime = MaxItemWaitingtime;
                return true;
            default:
                Debug.LogWarning("ai item usage is wrong!");
                break;
        }

        // Checked before the decrement, so a value set below zero fires on this same call.
        if (this.itemWaitingTime < 0f)
        {
            /// Resetting the waiting time and returning true for using item resets.
            this.itemWaitingTime = MaxItemWaitingtime;
            return true;
        }
        this.itemWaitingTime -= Time.deltaTime;

        return false;
    }

    public override bool getUseSpecialItem()
    {
        return false;
    }

    /// <summary>
    /// Rolls boostSkill at boost waypoints while charged and not boosting. A failed roll blocks
    /// further attempts until the next waypoint.
    /// </summary>
    public override bool getUsePersonalBoost()
    {
        if (this._personalBoostIsBlocked == false && this.racer.BoostIsCharged && this.currentPoint != null && this.currentPoint.point.startBoostIfAble && !this.racer.IsBoosting)
        {
            if (Random.Range(0f, 1f) <= this.racerType.boostSkill)
            {
                return true;
            }
            else
            {
                this._personalBoostIsBlocked = true;
            }
        }
        return false;
    }

    public bool IsDrivingShortcut
    {
        get { return this.isDrivingShortcut; }
    }

    public float Difficulty
    {
        get { return this.difficulty; }
    }

    /// <summary>
    ///     Sets the racer.
    /// </summary>
    /// <param name="racer">The racer.</param>
    public void setRacer(Racer racer)
    {
        this.racer = racer;
    }

    /// <summary>
    ///     Sets the difficulty.
    /// </summary>
    /// <param name="value">The value.</param>
    public void setDifficulty(float value)
    {
        this.difficulty = value;
    }

    /// <summary>
    /// Writes racer.player into the shared type holder, so setRacer must run first.
    /// </summary>
    public void setRubberbandingType(RubberbandSetup.RacerTypeHolder type)
    {
        this.racerType = type;
        type.player = racer.player;
    }


    /// <summary>
    ///     Finds the nearest waypoint.
    /// </summary>
    public void findNearestWaypoint()
    {
        // searches next two waypoints


        this._FPnext = new AIWaypoint.FollowPoint();
        this._FPnext.point = AIWaypoint.startPoint;
        this._FPprev = new AIWaypoint.FollowPoint();
        this._FPprev.point = AIWaypoint.startPoint;
        // Follows the later of the two nearest waypoints. Fresh FollowPoint objects are created on
        // each call.
        AIWaypointManager.instance.GetNearestWaypoints(this.tr.position, out this._FPprev.point, out this._FPnext.point);
        this.setNewFollowpoint(this._FPnext);
    }
    private float _shortestDistanceToWaypoint;

    private AIWaypoint.FollowPoint _FPnext;

    private AIWaypoint.FollowPoint _FPprev;
    private bool _hasFollowPoint;
    private Vector3 _directionToWaypoint;

    private Vector3 _prevRelativeWaypointPosition;

    private Ray _pathSegment;
    private float _currentDistanceFromPath;
    private float _maxDistanceFromPath;
    private float _minSpeed;

    /// <summary>
    /// Measures the perpendicular distance from the racer to the line from the previous target to
    /// the current target. Both points are flattened to the racer's height, and Ray normalizes the
    /// direction, so the cross-product magnitude is that distance. With distFromPath 20, the limit
    /// is 15, and braking starts only above half MaxSpeed.
    /// </summary>
    public void checkIfTooFarAwayFromPath(Vector3 currentRelativeWaypointPosition)
    {
        if (RaceManager.instance.raceSetupVO.raceSpeed != RaceSpeed.ccm200)
        {
            return;
        }

        if (this.currentPoint == null)
        {
            return;
        }
        // 1) compute if too far of the waypoint line

        this._prevRelativeWaypointPosition = this.tr.InverseTransformPoint(new Vector3(this.previousPointPosition.x, this.tr.position.y, this.previousPointPosition.z));

        this._pathSegment = new Ray(
            this.tr.TransformPoint(this._prevRelativeWaypointPosition),
            this.tr.rotation * (currentRelativeWaypointPosition - this._prevRelativeWaypointPosition));

        this._currentDistanceFromPath = Vector3.Cross(this._pathSegment.direction, this.tr.position - this._pathSegment.origin).magnitude;
        this._maxDistanceFromPath = this.distFromPath * (3f / 4f);
        this._minSpeed = this.racer.MaxSpeed / 2f;

        if (this._currentDistanceFromPath > this._maxDistanceFromPath && this.racer.GetCurrentSpeed() > this._minSpeed)
        {
            this.isTooFarAwayFromPath = true;
        }
        else
        {
            this.isTooFarAwayFromPath = false;
        }
    }

    /// <summary>
    ///     Gets the drift direction.
    /// </summary>
    /// <returns>
    ///     The value of drift direction.
    ///     Zero means no drifting.
    ///     Negative value means drifting to the left side.
    ///     Positive value means is drifting to the right side.
    /// </returns>
    public override int getDriftDirection()
    {
        // No drifting below half MaxSpeed.
        if (this.racer.GetCurrentSpeed() < this.racer.MaxSpeed / 2f) return 0;

        // Drifts only at waypoints flagged startDrifting, and only when the race speed enum is at
        // least the waypoint's minimum.
        if (this.currentPoint != null && this.currentPoint.point.startDrifting && (int)RaceManager.instance.raceSetupVO.raceSpeed >= (int)this.currentPoint.point.startDriftingMinSpeed)
        {
            // An opposite request cancels the drift. For example, a current direction of 1 meeting
            // a waypoint direction of -1 sums to 0, which stops drifting.
            if (this.driftDirection != 0 && this.driftDirection + this.currentPoint.point.driftDirection == 0)
            {
                // stop drifting
                this.driftDirection = 0;
                return 0;
            }
            this.driftDirection = this.currentPoint.point.driftDirection;
        }
        else
        {
            this.driftDirection = 0;
        }

        return this.driftDirection;
    }

    /// <summary>
    /// Changing direction mid-drift first clears it, then applies the new value after 0.1 s.
    /// </summary>
    public void setDriftDirection(int value)
    {
        if (this.driftDirection == 0)
        {
            this.driftDirection = value;
        }
        else
        {
            this.driftDirection = 0;
            StartCoroutine(this.waitBeforeChangingDriftDirection(value));
        }
    }

    private IEnumerator waitBeforeChangingDriftDirection(int newValue)
    {
        yield return new WaitForSeconds(0.1f);
        this.driftDirection = newValue;
    }
}
