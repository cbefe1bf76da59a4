/*
 * Steers a racer along the AI waypoints for a limited time and then hands control back. Awake
 * finds the nearest waypoint and moves the racer to a harmless collision layer. setup must then
 * supply the speed and timings. FixedUpdate sets the velocity on each physics step and checks the
 * stop conditions, and OnDestroy restores the basic collision layers.
 */
using UnityEngine;


public class AutopilotPlus : MonoBehaviour
{

    private Rigidbody rb;
    private Transform tr;
    private float floatHeight;
    private float fallSpeed;
    private Racer racer;


    private float followSpeed;
    private float duration;

    private float minDuration;
    private float currentTime;
    /// <summary>
    /// Set by setup when duration is 100 or more; it enables stopping once this racer comes close
    /// to the last player-controlled racer.
    /// </summary>
    private bool stopBeforePlayer;

    private AIWaypoint.FollowPoint currentPoint;

    /// <summary>
    /// Seconds over which the heading blends from the current velocity to the waypoint direction
    /// after each waypoint switch; _t counts up toward it.
    /// </summary>
    const float SlerpDuration = 0.1f;
    private Vector3 _wayToWaypoint;
    private float _t;
    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        tr = transform;

        AIWaypoint nextW;
        currentPoint = new AIWaypoint.FollowPoint();
        AIWaypointManager.instance.GetNearestWaypoints(tr.position, out nextW, out currentPoint.point);

        racer = GetComponent<Racer>();
        racer.ChangeToHarmlessCollisionLayer();
    }

    void OnDestroy()
    {
        foreach (Collider col in GetComponentsInChildren<Collider>())
        {
            if (col.GetComponent<RacerSphereTrigger>())
            {
                // Halves the scale of the first child collider that has a RacerSphereTrigger, then
                // stops searching.
                col.transform.localScale /= 2;
                break;
            }
        }

        racer.ChangeToBasicCollisionLayers();
    }

    public void setup(float boostMaxSpeed, float duration, float minDuration)
    {
        stopBeforePlayer = duration >= 100;

        followSpeed = boostMaxSpeed;
        this.minDuration = minDuration;
        this.duration = duration;

    }

    void FixedUpdate()
    {

        if (currentPoint == null)
        {
            Debug.LogWarning("no current point for autopilot");
            return;
        }

        // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed time step.
        currentTime += Time.deltaTime;

        _wayToWaypoint = currentPoint.point.tr.position - tr.position;

        // An angle above 90 degrees means the racer has passed the waypoint's plane, so it moves
        // on to the next waypoint and restarts the blend.
        if (Vector3.Angle(currentPoint.point.tr.forward, _wayToWaypoint) > 90f)
        {
            currentPoint = currentPoint.point.GetNextWaypoint(0);
            _t = 0;
        }
        else
        {
            // Aims one unit below the waypoint. Slerp clamps the factor _t/0.1, so after 0.05 s
            // the heading is halfway and after 0.1 s it points straight at the waypoint. The speed
            // is then fixed at followSpeed.
            _wayToWaypoint.y--;
            _wayToWaypoint = Vector3.Slerp(rb.velocity, _wayToWaypoint,_t/SlerpDuration);
            rb.velocity = _wayToWaypoint.normalized * followSpeed;
            tr.LookAt(tr.position + rb.velocity.normalized);
            _t += Time.deltaTime;
        }





        // One second before duration runs out, the speed drops to 75%. Resetting currentTime to
        // -100 stops this from firing again, and it makes the position check below wait until
        // currentTime climbs past minDuration again.
        if (currentTime + 1 > duration)
        {
            followSpeed *= 0.75f;
            currentTime = -100;
        }

        if (TrackManager.instance.GetLastPlayercontrolledRacer() != null)
        {
            // The margin is 1% of the track: on a track of 1000, this racer at 491 against a
            // player at 500 gives 501 > 500, which stops the autopilot.
            if (TrackManager.instance.GetLastPlayercontrolledRacer().finishedRace || (stopBeforePlayer && TrackManager.instance.GetCompleteDistance(racer) + TrackManager.instance.TrackLength * 0.01f > TrackManager.instance.GetCompleteDistanceForLastPlayercontrolledRacer()))
            {
                StopAutopilot();
            }
        }

        // A race position below 2 also ends it, but only after minDuration has passed.
        if (TrackManager.instance.GetRacerPos(racer) < 2 && currentTime > minDuration)
        {
            StopAutopilot();

        }
    }

    private void StopAutopilot()
    {
        racer.ChangeState(Racer.States.endAutopilot, false);
        racer.ChangeState(Racer.States.stopAllBoosts, false);
        racer.ChangeState(Racer.States.endFire, false);
        racer.setToMaxVelocity();
    }

    private void floatOnGround()
    {
        floatHeight = .2f;
        fallSpeed = .8f;

        RaycastHit hit;

        // Casts a ray 2.5 units down onto the road layer, starting one unit above the racer, and
        // snaps the racer to 0.2 above the hit; without a hit it sinks 0.8 per call.
        if (Physics.Raycast(tr.position + Vector3.up, Vector3.down, out hit, 2.5f, Toolbox.RoadLayer))
        {
            tr.position = hit.point + Vector3.up * floatHeight;
        }
        else
        {
            tr.Translate(Vector3.down * fallSpeed);
        }
    }
}
