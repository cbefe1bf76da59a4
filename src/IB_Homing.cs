/*
 * Steers an owned item toward a chosen racer. In KO races Awake swaps in targetingForKO. On owner
 * activation it picks a target, finds a starting waypoint in the travel direction, enables
 * floating, and sets the speed to standardFollowSpeed plus the launch speed. Unless lockTarget is
 * set, the target is refreshed every targetUpdateTime while the item is active. FixedUpdate
 * follows waypoints while the target is far away. Once the target is within followingDistance, or
 * no waypoint is left, it disables floating and flies directly at the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IB_Homing : ItemBehaviour {
    private Racer targetRacer;
    public TargetingType targeting;
    public TargetingType targetingForKO;

    public bool lockTarget = true;
    public float targetUpdateTime = 0.2f;
    private float currentAlpha;

    public float followingDistance = 20;
    private bool isCloseEnoughToTarget;
    public float standardFollowSpeed = 20;
    private bool forward;
    private float currentFollowSpeed;
    [HideInInspector]
    private AIWaypoint.FollowPoint currentPoint;

    #region variables used in FixedUpdate -> Instantiate once for gc
    Racer _currentRacer;
    Vector3 _wayToTarget;
    private AIWaypoint[] _waypointsToTarget;
    Vector3 _wayToWaypoint;
    float _t;
    #endregion

    public enum TargetingType {
        nearestRacerInDirection, racerWithMostHealth, nextRacer, previousRacer, firstRacer, lastRacer
    }

// methods
    Racer owner {
        // The owner's racer, used for race positions and distances during targeting.
        get {
            return itemBase.owner.Racer;
        }
    }

    protected override void Awake() {
        // The swap happens before base.Awake, so KO races use targetingForKO from the start.
        if(RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace) {
            targeting = targetingForKO;
        }
        base.Awake();
    }

    protected override void objectActivated_Owner(Vector3 velocity, bool forward) {
        base.objectActivated_Owner(velocity, forward);
        // Stored so UpdateTarget can flip it when the owner is first or last.
        this.forward = forward;
        IB_FloatAboveGround fabg = GetComponent<IB_FloatAboveGround>();
        if(fabg != null) {
            fabg.enabled = true;
        }
        UpdateTarget();
        AIWaypoint nextPoint = null;
        currentPoint = new AIWaypoint.FollowPoint();
        if (forward) {
            // Forward travel takes the second nearest-waypoint result and steps on to its next
            // waypoint via branch 0. Backward travel starts at the first result.
            AIWaypointManager.instance.GetNearestWaypoints(tr.position, out nextPoint, out currentPoint.point);
            currentPoint = currentPoint.point.GetNextWaypoint(0);
        } else {
            AIWaypointManager.instance.GetNearestWaypoints(tr.position, out currentPoint.point, out nextPoint);
        }
      
        if(!lockTarget) {
            StartCoroutine(UpdateTargetCo());
        }
        // For example, standardFollowSpeed 20 with a launch speed of 15 gives 35 along the launch
        // direction.
        currentFollowSpeed = standardFollowSpeed + velocity.magnitude;
        rb.velocity = velocity.normalized * currentFollowSpeed;
}

    IEnumerator UpdateTargetCo() {
        // At least one wait runs before each refresh. The loop ends at the first check after the
        // item stops being active.
        while(isActive) {
            yield return new WaitForSeconds(targetUpdateTime);
            UpdateTarget();
        }
    }

    public void UpdateTarget() {
        // Clearing the flag lets a new target restart waypoint following.
        isCloseEnoughToTarget = false;
        switch (targeting) {
            case TargetingType.nearestRacerInDirection: {
                    // First place can only aim backward and last place only forward.
                    if (TrackManager.instance.GetRacerPos(owner) == 1) {
                        forward = false;
                    } else if (TrackManager.instance.GetRacerPos(owner) == TrackManager.instance.racerCount) {
                        forward = true;
                    }

                    targetRacer = null;
                    if (forward) {
                        for (int i = TrackManager.instance.GetRacerPos(owner) - 1; i > 0; i--) {
                            _currentRacer = TrackManager.instance.GetRacerByPosition(i);
                            // Walking from just ahead of the owner toward first place, a racer
                            // counts if it is 20 to 80 away, or more than 40 away while none is
                            // chosen yet. Later matches overwrite earlier ones. E.g. with the
                            // owner fifth and racers four to one at 10, 30, 50 and 100, third is
                            // picked, then second; first fails both tests, so second is kept.
                            if(targetRacer == null && TrackManager.instance.GetDistanceBetweenRacers(owner, _currentRacer) > 40 || TrackManager.instance.GetDistanceBetweenRacers(owner, _currentRacer) > _MinTargetDistance && TrackManager.instance.GetDistanceBetweenRacers(owner, _currentRacer) < _MaxTargetDistance) {
                                targetRacer = _currentRacer;
                            }
                        }
                        // Falls back to first place when nobody qualified.
                        if(targetRacer == null) {
                            targetRacer = TrackManager.instance.GetRacerByPosition(1);
                        }
                    } else {
                        // Takes the first racer behind that is over 20 away or within 45 degrees
                        // of straight behind the owner. If none qualifies, the last racer checked
                        // stays; with nobody behind, the target stays null.
                        for (int i = TrackManager.instance.GetRacerPos(owner) + 1; i <= TrackManager.instance.racerCount; i++) {
                            targetRacer = TrackManager.instance.GetRacerByPosition(i);
                            //check if target is far enough away or directly behind
                            if (TrackManager.instance.GetDistanceBetweenRacers(owner, targetRacer) > _MinTargetDistance || Vector3.Angle(targetRacer.Tr.position - owner.Tr.position, -owner.Tr.forward) <= 45) {
                                break;
                            }
                        }
                    }
                }
                break;
            case TargetingType.racerWithMostHealth:
                targetRacer = TrackManager.instance.GetRacerWithMostHealth(owner);
                break;
            case TargetingType.firstRacer:
                targetRacer = TrackManager.instance.GetRacerByPosition(1);
                break;
            case TargetingType.lastRacer:
                targetRacer = TrackManager.instance.GetLastRacer();
                break;
            case TargetingType.nextRacer:
                targetRacer = TrackManager.instance.GetRacerInfront(tr.position);
                break;
            case TargetingType.previousRacer:
                targetRacer = TrackManager.instance.GetRacerBehind(tr.position);
                break;

        }

    }

    void FixedUpdate() {
        if(!isOwner) {
            return;
        }
        if (!isActive) {
            return;
        }
        // Without a target and a waypoint this script leaves the velocity untouched.
        if(targetRacer == null || currentPoint == null || currentPoint.point == null) {
            return;
        }
        // The item steers toward the current target racer, so a re-target changes its course.
        _wayToTarget = targetRacer.Tr.position - tr.position;
        // Squared distances avoid a square root, so followingDistance 20 compares against 400.
        // Once set, isCloseEnoughToTarget stays true until UpdateTarget clears it.
        if(_wayToTarget.sqrMagnitude > followingDistance * followingDistance && !isCloseEnoughToTarget) {
            _wayToWaypoint = currentPoint.point.tr.position - tr.position;
            // Height is dropped so steering toward the waypoint stays horizontal.
            _wayToWaypoint.y = 0;
            float waypointSqrDistance = _wayToWaypoint.sqrMagnitude;
            // Slerp clamps its fraction, so once _t reaches 0.2 seconds the velocity points
            // straight at the waypoint. _t is only reset when stepping to a previous waypoint.
            _wayToWaypoint = Vector3.Slerp(rb.velocity, _wayToWaypoint, _t / _SlerpDuration);
            rb.velocity = _wayToWaypoint.normalized * currentFollowSpeed;
            _t += Time.deltaTime;
            
            // A waypoint within 25 units (625 squared) counts as reached, and the next one is
            // chosen.
            if(waypointSqrDistance < 25 * 25) {
                if (forward) {
                    AIWaypoint.FollowPoint nextPoint = new AIWaypoint.FollowPoint();
                    nextPoint.point = AIWaypointManager.GetShortestWayNextPoint(currentPoint.point, targetRacer.Tr.position);
                    // With no further waypoint toward the target, direct flight starts from the
                    // next step on.
                    if(nextPoint.point == null) {
                        isCloseEnoughToTarget = true;
                        return;
                    }
                    currentPoint = nextPoint;
                } else {
                    currentPoint.point = currentPoint.point.GetPreviousPoint();
                    _t = 0;
                }
            }
        } else {
            isCloseEnoughToTarget = true;
        }
        if(isCloseEnoughToTarget) {
            // Floating is switched off so IB_FloatAboveGround stops setting the position each step
            // during direct flight.
            IB_FloatAboveGround fabg = GetComponent<IB_FloatAboveGround>();
            if (fabg != null) {
                fabg.enabled = false;
            }

            // Aims straight at the target at the follow speed, plus 5 along the item's own up
            // axis.
            rb.velocity = _wayToTarget.normalized * currentFollowSpeed + tr.up * 5;
        }
    }

    /// <summary>
    /// Distance band used by nearestRacerInDirection, and the turn time used by the waypoint Slerp.
    /// </summary>
    const float _MinTargetDistance = 20;
    const float _MaxTargetDistance = 80;
    const float _SlerpDuration = 0.2f;
}
