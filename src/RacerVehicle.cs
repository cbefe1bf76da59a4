/*
 * Turns steering and brake input into forces and rotations on a kart's Rigidbody, and keeps the
 * kart's state flags that animation, sound and collision code read. Start caches components and
 * copies the base torque, top speed, friction and steer force out of the setup. After that,
 * UpdateCarStates measures speed, air state, braking and ground type. UpdateDriving reads those
 * values to apply gravity, steering, drive force and side friction. Top speed and steering pass
 * through running products (maxSpeedAdjustment, steeringAdjustment, forwardFriction). Each Add,
 * Start or Change call multiplies its factor in, and its matching Remove, stop or next Change call
 * divides the same factor back out. Owners are driven by physics; for other karts, velocity and
 * speed are worked out from how far the transform moved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Start fetches the Rigidbody and BoxCollider on this GameObject and uses them without checks. The
/// animation and sound managers come in through the setters and are called without null checks on
/// most paths, so they must be set before the update methods run.
/// </summary>
public class RacerVehicle : MonoBehaviour
{
    /// <summary>
    /// GetForceDirection uses this as the bonus on drive and brake force when climbing. A level
    /// kart gets no bonus, and a kart pointing straight up gets a multiplier of 1 + 10 = 11.
    /// StartGrip also uses the value as side friction.
    /// </summary>
    private const float DiagonalTorqueStrength = 10f;
    /// <summary>
    /// BounceFromWall caps the impulse magnitude at this value. It compares squared lengths, so no
    /// square root is taken until scaling is needed.
    /// </summary>
    private const float _MaxWallBounceForce = 30000;
    private const float slidingStrength = 0;

    private RacerVSetup setup;
    private Transform mainCameraTr;

    private RacerAnimationManager_Kart animationManager;
    private RacerAnimationManager_Character charAnimationManager;
    private RacerSoundManager soundManager;
    private Rigidbody myRigidbody;

    public bool isOwner = true;

    public event Action onWallBounce;
    public event Action onRacerBounce;

    /// <summary>
    /// Used only when isOwner is false; UpdateCarStates fills it from the change in position
    /// between calls.
    /// </summary>
    private Vector3 velocity; // velocity by networkposition change
    /// <summary>
    /// Owners report the Rigidbody velocity, or zero before Start has cached the Rigidbody. Other
    /// karts report the velocity worked out from position.
    /// </summary>
    public Vector3 Velocity
    {
        get
        {
            if (isOwner)
            {
                if (myRigidbody == null)
                    return Vector3.zero;
                return myRigidbody.velocity;
            }
            else
                return velocity;
        }
    }
    public Transform centerOfMass;

    private float currentSpeed;
    public float CurrentSpeed { get { return currentSpeed; } }

    private float currentMaxSpeed;
    public float CurrentMaxSpeed { get { return currentMaxSpeed; } }

    /// <summary>
    /// A running product of the active speed factors and the current offroad factor.
    /// GetSpeedModificator clamps it to the range 0 to 2 while the kart is on the ground.
    /// </summary>
    private float maxSpeedAdjustment = 1; //Speed multiplier
    public float MaxSpeedAdjustment { get { return maxSpeedAdjustment; } }

    /// <summary>
    /// A running product of the steering factors, the offroad factor and the current drifting
    /// power. Removing factors in any order gives the same result, but every multiply needs exactly
    /// one matching divide, or the product drifts away from its base value.
    /// </summary>
    private float steeringAdjustment = 1;

    /// <summary>
    /// Switched between setup.torque and boostTorque by startBoost and endBoost.
    /// </summary>
    private float currentMaxTorque;
    /// <summary>
    /// Side friction used in UpdateDriving: 0 while sliding, 10 while gripping, and setup.friction
    /// otherwise.
    /// </summary>
    float currentFriction;
    /// <summary>
    /// When false, UpdateDriving only slows the kart down and ignores input.
    /// </summary>
    public bool canMove = true;
    private float currentSteerforce;


    protected bool hasItem;


    public bool isBraking;
    protected bool isBoosting;

    public bool hasGrip;
    public bool isInAir;
    public bool isInvincible;



    //===DRIFT
    public bool isDrifting;
    private bool isSliding; 


    //===WHEELS

    [SerializeField]
    private RacerFakeWheel[] wheels;
    [SerializeField]
    private bool useWheelcollider;
    /// <summary>
    /// Cached from the last UpdateDriving call. verticalInput is 0 until the first call, and after
    /// that only ever -1 (brake) or 1.
    /// </summary>
    private float horizontalInput;
    private float verticalInput;

    public WheelCollider WheelColFR;
    public WheelCollider WheelColFL;
    public WheelCollider WheelColBR;
    public WheelCollider WheelColBL;

    private BoxCollider boxCollider;
    /// <summary>
    /// The collider size saved in Start, which endBoost puts back after startBoost has enlarged the
    /// collider.
    /// </summary>
    private Vector3 boxColliderSize;

    private LayerMask layerMask;

    /// <summary>
    /// GetSpeedModificator multiplies the speed cap by this value, both on the ground and in the
    /// air.
    /// </summary>
    [HideInInspector]
    public float rubberBandingStrength = 1;

    /// <summary>
    /// BounceFromRacer compares this with the other racer's value to weaken or strengthen the
    /// bounce this kart takes.
    /// </summary>
    private float currentBoostLoading;
    /// <summary>
    /// Anything changed by SetSetup after Start does not reach the copied torque, top speed,
    /// friction or steer force. If SetSetup was never called before Start, the 150ccm setup is
    /// used. kartCenter is averaged from the fake wheels even when wheel colliders are in use.
    /// </summary>
    public void Start()
    {
        myRigidbody = GetComponent<Rigidbody>();
        myRigidbody.centerOfMass = centerOfMass.localPosition;
        // Replaces the inertia tensor worked out from the colliders with fixed values and no
        // rotation.
        myRigidbody.inertiaTensor = new Vector3(595.2f, 643.3f, 180.1f);
        myRigidbody.inertiaTensorRotation = new Quaternion(0, 0, 0, 1);

        //Enable Wheels
        if (useWheelcollider)
        {
            WheelColBL.gameObject.SetActive(true);
            WheelColBR.gameObject.SetActive(true);
            WheelColFL.gameObject.SetActive(true);
            WheelColFR.gameObject.SetActive(true);
            foreach (RacerFakeWheel wheel in wheels)
                wheel.gameObject.SetActive(false);
        }
        else
        {
            WheelColBL.gameObject.SetActive(false);
            WheelColBR.gameObject.SetActive(false);
            WheelColFL.gameObject.SetActive(false);
            WheelColFR.gameObject.SetActive(false);
            foreach (RacerFakeWheel wheel in wheels)
                wheel.gameObject.SetActive(true);
        }

        // With an empty wheels array, the division below divides a zero vector by zero and gives
        // NaN components.
        foreach (RacerFakeWheel wheel in wheels)
            kartCenter += wheel.transform.localPosition;
        kartCenter = kartCenter / wheels.Length;

        boxCollider = GetComponent<BoxCollider>();
        boxColliderSize = boxCollider.size;

        if (setup == null)
            setup = new RacerVSetup(RaceSpeed.ccm150);
        currentMaxTorque = setup.torque;
        currentMaxSpeed = setup.maxSpeed;
        currentFriction = setup.friction;
        currentSteerforce = setup.steerForce;

        // Used only by the wall rays in getNearestHitpoint.
        layerMask = Toolbox.GetLayerMask("environment");
        tr = transform;
        // Camera.main must exist when Start runs.
        mainCameraTr = Camera.main.transform;
    }

    public void SetSetup(RacerVSetup setup)
    {
        this.setup = setup;
    }
    public void SetAnimationManager(RacerAnimationManager_Kart animationManager, RacerAnimationManager_Character charAnimationManager)
    {
        this.animationManager = animationManager;
        this.charAnimationManager = charAnimationManager;
    }
    public void SetSoundManager(RacerSoundManager soundManager)
    {
        this.soundManager = soundManager;
    }

    /// <summary>
    /// Does nothing before the race starts. For owners, speed is the length of the Rigidbody
    /// velocity, made negative when the velocity points more than 90 degrees away from the facing
    /// direction: reversing at 5 gives -5. This method also fires jump and landing animations on
    /// state changes and applies offroad factors when the surface under the kart changes.
    /// </summary>
    public void UpdateCarStates()
    {
        if (!RaceManager.instance.RaceIsStarted) return;

        if (isOwner)
            currentSpeed = myRigidbody.velocity.magnitude;

        //flip speed into negative, when you are facing the other way
        if (Vector3.Angle(tr.forward, myRigidbody.velocity) > 90f)
            currentSpeed *= -1;

        //===SET IN AIR VARIABLE
        if (useWheelcollider)
        {
            wheelHit = new WheelHit();
            // In wheel-collider mode, the kart counts as in the air only when both the back-left
            // and front-right colliders report no ground hit.
            isInAir = !WheelColBL.GetGroundHit(out wheelHit) && !WheelColFR.GetGroundHit(out wheelHit);
        }
        else
        {
            // The fake-wheel path starts from "in the air" and stays there when the kart is tilted
            // more than 45 degrees. When upright, the kart is in the air only if every wheel is
            // off the ground. _applyExtraForce ends up true when the kart is upright and at least
            // one wheel touches the ground. For example, with wheels [grounded, airborne] the loop
            // ends with false, which the inversion turns into true.
            isInAir = true;
            _applyExtraForce = false;
            if (Vector3.Angle(tr.up, Vector3.up) <= 45)
            {
                _applyExtraForce = true;
                bool newIsInAir;
                for (int i = 0; i < wheels.Length; i++)
                {
                    newIsInAir = !wheels[i].isGrounded;

                    isInAir &= newIsInAir;
                    _applyExtraForce &= newIsInAir;
                }
                _applyExtraForce = !_applyExtraForce;
            }
            // Airborne travel is only added up in fake-wheel mode. In wheel-collider mode
            // distanceInAir stays zero, so every landing plays the soft animation.
            if (isOwner && isInAir)
                distanceInAir += (myRigidbody.velocity * Time.deltaTime);
        }

        //===START/END INAIR EVENTS
        if (wasInAirLastFrame && !isInAir)
        {
            //You landed

            totalAirDistance += distanceInAir;
            float distSqrMagniture = distanceInAir.sqrMagnitude;
            distanceInAir = Vector3.zero;
            // The threshold of 100 is on the squared length, so more than 10 units of airborne
            // travel counts as a hard landing.
            if (distSqrMagniture > 100)
            {
                animationManager.endedJumpHard();
                charAnimationManager.endedJumpHard();
            }
            else
            {
                animationManager.endedJumpSoft();
                charAnimationManager.endedJumpSoft();
            }
        }
        else if (!wasInAirLastFrame && isInAir)
        {
            animationManager.startedJump();
            charAnimationManager.startedJump();
        }
        // Must be written on every call after the race starts; the start and landing checks above
        // compare against it.
        wasInAirLastFrame = isInAir;

        //===CHECK IF CAR IS BRAKING
        isBraking = (currentSpeed > 0 && verticalInput < 0) || (currentSpeed < 0 && verticalInput > 0 && canMove);


        //===GET CURRENTSPEED AND VELOCITY FOR NOT LOCAL PLAYERS
        if (!isOwner)
        {
            // lastPosition starts at the origin, so the first sample measures the distance from
            // the world origin. Example: moving 0.5 units in 0.02 s gives a speed of 25, made
            // negative if the movement points behind the facing direction.
            movement = tr.position - lastPosition;
            lastPosition = tr.position;

            currentSpeed = (movement).magnitude / Time.deltaTime; //euclide distance in 3d
            velocity = movement.normalized * currentSpeed;
            currentSpeed *= Mathf.Sign(Vector3.Dot(velocity, tr.forward)); //give it a sign, so you know the direction
        }
        //===TERRAIN STUFF
        //raycast for OffroadGround, OffroadGround has all needed information of diffrent types of offroad surfaces
        else if (!isInAir && Physics.Raycast(tr.position + Vector3.up, Vector3.down, out rayInfo, 3f, (int)Toolbox.RoadLayer))
        {
            // Sound, animation and offroad factors are only updated when the collider under the
            // kart changes, not on every call.
            if (rayInfo.collider != lastGroundCol)
            {
                lastGroundCol = rayInfo.collider;

                OffroadGround offroad = rayInfo.collider.GetComponent<OffroadGround>();
                if (offroad == null)
                {
                    ChangeOffroadType(OffroadTypes.none);
                    soundManager.ChangeGround(OffroadTypes.none);
                    charAnimationManager.ChangeGround(OffroadTypes.none);
                    animationManager.ChangeGround(OffroadTypes.none);
                }
                else
                {
                    // Surfaces marked onlyVFX keep normal handling but still get the offroad sound
                    // and animation.
                    if (!offroad.onlyVFX)
                        ChangeOffroadType(offroad.type);
                    else
                        ChangeOffroadType(OffroadTypes.none);
                    soundManager.ChangeGround(offroad.type);
                    charAnimationManager.ChangeGround(offroad.type);
                    animationManager.ChangeGround(offroad.type);
                }
            }
        }
        else //You are not on the ground (at least not for now) and should clear offroad settings
        {
            // Clearing the collider makes landing back on the same surface run the ground change
            // again.
            lastGroundCol = null;
            ChangeOffroadType(OffroadTypes.none);
        }
    }

    public void ResetRacerForSync(Vector3 pos)
    {
    }

    /// <summary>
    /// Steps run in order: drift steering remap, extra gravity, countdown hold, spin damping, a
    /// movement-blocked exit, the steering slowdown trigger, rotation, downforce, an airborne exit,
    /// and finally drive force and side friction. The airborne and blocked exits skip the drive and
    /// friction steps.
    /// </summary>
    public void UpdateDriving(float steering, bool brake)
    {
        //steering between -1 and 1
        //brake true or false

        //===DRIFT STEERING
        if (isDrifting)
        {
            if (EventSystemController.Instance.CurrentInputType != Controltypes.GAMEPAD && EventSystemController.Instance.IsTiltActive)
                steering = Mathf.Clamp(steering - driftDirecton, -1f, 1f);
            // While drifting, steering is centred on the drift direction. With driftDirecton 1 and
            // maxCountersteeringStrength 0.5, an input of -1 gives 0.5 and an input of 1 gives
            // 1.5, clamped to 1. With a strength below 1, the kart cannot steer against the drift.
            steering = Mathf.Clamp(driftDirecton + (steering * setup.maxCountersteeringStrength), -1f, 1f);
        }
        currentSteeringDirection = steering;

        // Steering is stored even before Start has cached the Rigidbody; nothing else runs until
        // then.
        if (myRigidbody == null)
            return;

        //===GRAVITY
        myRigidbody.AddForce(Vector3.down * setup.gravityExtraForce);

        //===BRAKES WHILE COUNTDOWN AND HOLDING DOWN THE BRAKE MAKES YOU START WITH BOOST
        if (!RaceManager.instance.RaceIsStarted)
        {
            // During the countdown, horizontal motion is removed and a grounded kart gets an
            // upward speed of 1. Holding the brake sets the engine-sound speed to half the top
            // speed. There is no return here, so the steps below still run.
            _velocity = myRigidbody.velocity;
            _velocity.x = 0;
            _velocity.z = 0;
            if (!isInAir)
                _velocity.y = 1f;

            if (brake)
            {
                currentSpeed = setup.maxSpeed / 2f;
                isBraking = true;
            }
            else
            {
                currentSpeed = 0;
                isBraking = false;
            }

            myRigidbody.velocity = _velocity;
        }

        soundManager.PlayEngineSound(CurrentSpeed, setup.maxSpeed, steering);

        //===BREAK ANGULAR VELOCITY
        myRigidbody.angularVelocity = myRigidbody.angularVelocity / 2f;

        //NO STEERING AVAILABLE
        if (!canMove)
        {
            // Before the race starts, this only returns. During the race, it slows the kart by 1.5
            // times its velocity per second until the squared speed is 0.9 or less (about 0.95
            // units per second), then stops it. The input fields keep their old values.
            if (RaceManager.instance.RaceIsStarted)
            {
                if (myRigidbody.velocity.sqrMagnitude > 0.9f)
                    myRigidbody.AddForce(-myRigidbody.velocity * 1.5f, ForceMode.Acceleration);
                else
                    myRigidbody.velocity = Vector3.zero;
            }
            return;
        }

        //===ADJUST STEERING SLOWDOWN
        if (!isDrifting && steering != 0 && oldSteering != steering)
            if (steering == 1 || steering == -1)
            {
                if (steeringStrengthCo != null)
                {
                    StopCoroutine(steeringStrengthCo);
                    RemoveSteeringAdjustment(SteeringAdjustmentTypes.steeringSlowdown);
                }
                steeringStrengthCo = StartCoroutine(SteeringStrengthCo());
            }
        oldSteering = steering;

        //===VERTICAL INPUT
        horizontalInput = steering;
        // There is no neutral input: not braking always means accelerating.
        verticalInput = brake ? -1 : 1;

        //===CHANGE DIRECTION AND ROTATE CAR
        if (Mathf.Abs(CurrentSpeed) > 0)
        {
            // 57.29578 is 180/π, so the angle in degrees is that factor × input × frame time ×
            // steer force × steeringAdjustment. With input 1, 0.02 s, steer force 2 and adjustment
            // 1, the kart turns about 2.29 degrees.
            deltaAngle = Quaternion.AngleAxis(57.29578f * horizontalInput * Time.deltaTime * currentSteerforce * steeringAdjustment, Vector3.up); // Rotate that car!                     
            myRigidbody.MoveRotation(tr.rotation * deltaAngle);

            //===Steer Forward
            if (!isInAir)
            {
                if (isDrifting || horizontalInput != 0)
                {
                    // Turns the velocity half a degree per call toward the steering side.
                    // Mathf.Sign(0) is 1, so a drift with no input turns the velocity right.
                    myRigidbody.velocity = Quaternion.Euler(0, (Mathf.Sign(horizontalInput) / 2f), 0) * myRigidbody.velocity;
                }
            }
        }


        //===APPLY EXTRA FORCES
        if (_applyExtraForce && !isInAir)
            myRigidbody.AddForce(Vector3.down * setup.gravityExtraForce * 2);

        // If some wheels are on the ground but not all, four times the extra gravity presses the
        // lifted wheels down. With none or all grounded, this force is skipped.
        _wheelsOnGround = 0;
        for (int i = 0; i < wheels.Length; i++)
            _wheelsOnGround += wheels[i].isGrounded ? 1 : 0;

        if (_wheelsOnGround > 0 && _wheelsOnGround < wheels.Length)
            myRigidbody.AddForce(Vector3.down * setup.gravityExtraForce * 4);


        //===FURTHER GRAVITY APPLICATION
        if (!blockExtraGravity && isInAir)
            myRigidbody.AddForce(Vector3.down * setup.gravityExtraForce * 2);
        
        // An upward speed above 30 in the air is cut to zero vertical speed, which limits
        // launches.
        if (myRigidbody.velocity.y > 30 && isInAir)
            myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, 0, myRigidbody.velocity.z);

        if (isInAir)
        {
            animationManager.stopDriftEffects();
            // Pitches the nose down by Lerp(0, 15, fixedDeltaTime) degrees per call, which is 0.3
            // degrees at a step of 0.02. Returning skips the drive force and side friction, so the
            // kart only coasts in the air.
            myRigidbody.MoveRotation(myRigidbody.rotation * Quaternion.AngleAxis(Mathf.Lerp(0, 15, Time.fixedDeltaTime), Vector3.right));
            return;
        }
        

        //===MOVE CAR FORWARD
        myRigidbody.AddForce(GetForceDirection(CurrentSpeed) * Mathf.Clamp01(forwardFriction));


        //===RESET FORWARD VELOCITY
        float resetForwardVelocityStrength = useWheelcollider ? 1 : 4;
        // Above a speed of 3, sideways velocity is pushed back toward zero. While drifting, the
        // same sideways amount is added as forward acceleration, which turns some of the slide
        // into forward speed.
        if (Mathf.Abs(CurrentSpeed) > 3)
        {
            Vector3 sideVelociy = myRigidbody.velocity - Vector3.Project(myRigidbody.velocity, tr.forward);

            myRigidbody.AddForce(-sideVelociy * (currentFriction * resetForwardVelocityStrength), ForceMode.Acceleration);

            if (isDrifting)
                myRigidbody.AddForce(tr.forward * sideVelociy.magnitude * currentFriction, ForceMode.Acceleration);
        }
    }

    /// <summary>
    /// The previous steering value, so the slowdown only triggers when steering changes.
    /// </summary>
    float oldSteering;
    bool wasInAirLastFrame;
    /// <summary>
    /// Holds the steering slowdown for timeUntilMaxSteering seconds. startDrifting may remove the
    /// factor early; the Remove call here then finds nothing to remove.
    /// </summary>
    private IEnumerator SteeringStrengthCo()
    {
        AddSteeringAdjustment(SteeringAdjustmentTypes.steeringSlowdown);

        yield return new WaitForSeconds(setup.timeUntilMaxSteering);
        RemoveSteeringAdjustment(SteeringAdjustmentTypes.steeringSlowdown);
    }


    /// <summary>
    /// In the air only rubber-banding applies. On the ground, rubberBandingStrength 1.1 with an
    /// adjustment of 2.5 (clamped to 2) gives 2.2.
    /// </summary>
    private float GetSpeedModificator()
    {
        return rubberBandingStrength * (isInAir ? 1 : Mathf.Clamp(maxSpeedAdjustment, 0, 2));
    }

    private Vector3 _forceDirection;
    private float _extraDiagonalTorque;
    /// <summary>
    /// The parameter hides the field of the same name. Forces are multiplied by mass so they act
    /// like accelerations. There are four cases: braking pushes against the velocity; accelerating
    /// below the cap drives forward; reversing below half the cap drives backward; otherwise,
    /// including coasting above the cap, a drag of -velocity × mass slows the kart. The slope bonus
    /// is (1 - min(angle from up / 90, 1)) × 10: level ground gives 0, a 45-degree climb gives 5 (a
    /// multiplier of 6), and downhill gives 0. Reversing never gets the bonus.
    /// </summary>
    private Vector3 GetForceDirection(float currentSpeed)
    {
        _extraDiagonalTorque = 1;

        _extraDiagonalTorque += (1 - Mathf.Min((Vector3.Angle(Vector3.up, tr.forward) / 90f), 1)) * DiagonalTorqueStrength;

        if (isBraking)
            _forceDirection = -myRigidbody.velocity.normalized * setup.brakeTorque * _extraDiagonalTorque * myRigidbody.mass;
        else if (verticalInput > 0 && Mathf.Abs(currentSpeed) < currentMaxSpeed * GetSpeedModificator())
            _forceDirection = tr.forward * currentMaxTorque * _extraDiagonalTorque * myRigidbody.mass;
        else if (verticalInput < 0 && Mathf.Abs(currentSpeed) < (currentMaxSpeed / 2f) * GetSpeedModificator())
            _forceDirection = -tr.forward * currentMaxTorque * myRigidbody.mass;
        else
            _forceDirection = -myRigidbody.velocity * myRigidbody.mass;
        
        return _forceDirection;
    }


    /// <summary>
    /// Only works on the ground; the impulse is jumpForce and does not depend on mass.
    /// </summary>
    public void Jump()
    {
        if (isInAir) return;
        myRigidbody.AddForce(Vector3.up * setup.jumpForce, ForceMode.Impulse);
    }

    public void Jump(float jumpForceAdjustment)
    {
        if (isInAir) return;
        myRigidbody.AddForce(Vector3.up * setup.jumpForce * jumpForceAdjustment, ForceMode.Impulse);
    }

    


    private Vector3 _destinationVector;
    private int _polarity;
    /// <summary>
    /// Only acts while there is no steering input. It turns the kart toward the flat direction from
    /// the camera to the kart, at one fifth of the angle gap per second scaled by the steer values.
    /// The cross product's y sign picks the turn direction, and there is a 2.5-degree dead zone.
    /// </summary>
    private void TurnCarInCameradirection()
    {
        if (horizontalInput != 0)
            return;

        _destinationVector = tr.position - mainCameraTr.position;
        _destinationVector.y = 0;
        _polarity = 1;

        if (Vector3.Angle(new Vector3(tr.forward.x, 0, tr.forward.z), _destinationVector) > 2.5f)
        {
            if (Vector3.Cross(tr.forward, _destinationVector).y < 0)
                _polarity *= -1;
            
            deltaAngle = Quaternion.AngleAxis((Vector3.Angle(tr.forward, _destinationVector) / 5f) * Time.deltaTime * currentSteerforce * steeringAdjustment * _polarity, tr.up); // Rotate that car!                     
            myRigidbody.MoveRotation(tr.rotation * deltaAngle);
        }
    }

    /// <summary>
    /// Handle to the running steering slowdown coroutine, so it can be stopped when it restarts.
    /// </summary>
    private Coroutine steeringStrengthCo;
    Vector3 _center, _hitpoint, _bounceDir, _wallBounceForce;
    private float _coinStabilityEffect, _hitStabilityEffect;



    //<param name="speedMultiplier whilst boost should take place"></param>
    //<param name ="torqueMultiplier should torque be changed as well"></param>
    public void startBoost(float speedMultiplier = 1, float torqueMultiplier = 1)
    {
        if (!isBoosting)
            SetVelocity(Mathf.Sign(currentSpeed) * currentMaxSpeed);

        isBoosting = true;
        boxCollider.size = new Vector3(boxCollider.size.x + 0.5f, boxCollider.size.y, boxCollider.size.z + 0.5f);
        currentMaxSpeed = setup.boostMaxSpeed * speedMultiplier;
        if (isDrifting && isOwner)
            currentMaxSpeed *= setup.driftingMaxSpeedAdjustment;
        currentMaxTorque = setup.boostTorque * torqueMultiplier;
    }

    /// <summary>
    /// Resets the cap and torque straight from setup, which throws away any other change made to
    /// currentMaxSpeed except the drifting factor.
    /// </summary>
    public void endBoost()
    {
        isBoosting = false;
        boxCollider.size = boxColliderSize;
        currentMaxSpeed = setup.maxSpeed;
        if (isDrifting && isOwner)
            currentMaxSpeed *= setup.driftingMaxSpeedAdjustment;
        currentMaxTorque = setup.torque;
    }

    //could be collider.onCollisionStay, but when called every frame a the opponents speed is inverted while collision, the direction of the bounce is correct most of the time
    public void OnEnviromentCollisionStay()
    {
        BounceFromWall();
    }

    public void OnRacerCollisionStay(Racer otherRacer)
    {
        BounceFromRacer(otherRacer);
    }

    /// <summary>
    /// Checks 8 rays within 6 units around the kart. A zero result means no wall was found.
    /// Animation and the event fire for any kart above half the setup's top speed, but only owners
    /// get the push. Example: mass 100, speed 20, heading straight into the wall gives 100 × 1.5 ×
    /// 20 × 1.1 = 3300. At 90 degrees or more the angle factor falls to 0.1. Speeds below 1 count
    /// as 1.
    /// </summary>
    private void BounceFromWall()
    {
        _center = kartCenter + tr.position;

        _hitpoint = getNearestHitpoint(_center, 8);
        _bounceDir = -(_hitpoint - _center).normalized; //Flip the vector

        if (_hitpoint == Vector3.zero)
            return;

        if (currentSpeed > setup.maxSpeed / 2f)
        {
            animationManager.wallBounce(_bounceDir);
            charAnimationManager.wallBounce(_bounceDir);
            if (onWallBounce != null)
                onWallBounce();
        }


        if (!isOwner)
            return;

        _wallBounceForce = _bounceDir * myRigidbody.mass * 1.5f * Mathf.Max(Mathf.Abs(CurrentSpeed), 1) * (1.1f - Mathf.Min(Vector3.Angle(myRigidbody.velocity, -_bounceDir), 90) / 90f);

        if (_wallBounceForce.sqrMagnitude > (_MaxWallBounceForce * _MaxWallBounceForce)) // extremeValues
            _wallBounceForce *= _MaxWallBounceForce / _wallBounceForce.magnitude;

        myRigidbody.AddForce(_wallBounceForce, ForceMode.Impulse);

        // After the push, an owner moving faster than half the current cap is slowed to exactly
        // half the cap.
        if (CurrentSpeed > currentMaxSpeed / 2f)
            myRigidbody.velocity = myRigidbody.velocity.normalized * (currentMaxSpeed / 2f);

    }


    /// <summary>
    /// dir points from the other racer to this kart. At distance 0 the multiplier is 8; at 2.5 or
    /// more it is 1; at distance 1 it is 1 + 0.6 × 7 = 5.2. An angle above 120 degrees means this
    /// kart faces the other racer. This method does not check isOwner, so the push applies to every
    /// kart.
    /// </summary>
    private void BounceFromRacer(Racer otherRacer)
    {
        Vector3 dir = -(otherRacer.Position - tr.position);

        if (charAnimationManager != null)
        {
            charAnimationManager.wasBounced(dir.normalized);
            animationManager.wasBounced(dir.normalized);
        }

        float forceMultiplier = 1 + (1 - (Mathf.Min(dir.magnitude, 2.5f) / 2.5f)) * 7f;
        if (Vector3.Angle(tr.forward, dir) > 120)
        {
            if (CurrentSpeed < currentMaxSpeed / 2f)
                forceMultiplier -= 1;
            else
                forceMultiplier -= .5f;
        }
        else
        {
            if (CurrentSpeed < currentMaxSpeed / 2f)
                forceMultiplier -= 1;
        }
        
        // Boost loading shifts the result by half the difference. Own 1 against the other's 0
        // gives 0.5; own 0 against 1 gives 1.5. An invincible opponent cuts the push to 20
        // percent.
        _coinStabilityEffect = 1 - (currentBoostLoading - otherRacer.CurrentBoostLoading) / 2;
        _hitStabilityEffect = 1;
        if (otherRacer.IsInvincible)
            _hitStabilityEffect = .2f;
        
        // dir.magnitude is multiplied in here as well as used in forceMultiplier, so distance
        // affects strength twice.
        GetBounced(dir.normalized, dir.magnitude * forceMultiplier * _coinStabilityEffect * _hitStabilityEffect);
        
        if (currentSpeed > setup.maxSpeed / 2f)
            if (onRacerBounce != null)
                onRacerBounce();
        
    }

    /// <summary>
    /// The impulse is mass × 2 × strength, so for a unit direction the velocity changes by 2 ×
    /// strength whatever the mass.
    /// </summary>
    public void GetBounced(Vector3 bounceDirection, float strength)
    {
        myRigidbody.AddForce(bounceDirection * myRigidbody.mass * 2 * strength, ForceMode.Impulse);

    }

    public void setBoostLoading(float currentBoostLoading)
    {
        this.currentBoostLoading = currentBoostLoading;
    }

    //doesn't work with ground
    private Vector3 getNearestHitpoint(Vector3 center, int precision)
    {
        RaycastHit info;
        float distance = float.MaxValue;

        float rayDistance = 6;

        Vector3 returnVector = Vector3.zero;
        Vector3 kartUp = tr.up;
        Vector3 kartForward = tr.forward;
        Vector3 rayDir = tr.forward;
        for (int i = 0; i < precision; i++)
        {
            rayDir = (Quaternion.AngleAxis(i * 360 / precision, kartUp) * kartForward).normalized;

            if (Physics.Raycast(center, rayDir, out info, rayDistance, (int)layerMask))
            {
                float distToCenter = (center - info.point).magnitude;
                if (distToCenter < distance)
                {
                    distance = distToCenter;
                    returnVector = info.point;
                }
            }
        }
        return returnVector;
    }



    /// <summary>
    /// Zero friction makes the sideways reset in UpdateDriving add no force, so the kart keeps its
    /// slide. Grip is also cleared.
    /// </summary>
    public void StartSliding()
    {
        currentFriction = 0;
        AddSteeringAdjustment(SteeringAdjustmentTypes.sliding);
        hasGrip = false;
        isSliding = true;
    }

    public void ResetSliding()
    {
        currentFriction = setup.friction;
        RemoveSteeringAdjustment(SteeringAdjustmentTypes.sliding);
        isSliding = false;
    }





    private Coroutine driftingStrengthCo;
    /// <summary>
    /// 1 or -1 while drifting, and 0 after stopDrifting.
    /// </summary>
    public int driftDirecton; // 1 or -1
    private Vector3 driftingDir;

    /// <summary>
    /// Repeat calls while drifting do nothing. Owners store the side that the breakout force pushes
    /// away from, cut the cap, cancel the steering slowdown factor and start the ramp and breakout
    /// coroutines. Non-owners only set the flags and animation.
    /// </summary>
    public void startDrifting(int direction)
    {
        if (isDrifting)
            return;

        isDrifting = true;
        driftDirecton = direction;
        animationManager.jump();

        if (!isOwner)
            return;

        driftingDir = tr.right * direction;

        currentMaxSpeed = currentMaxSpeed * setup.driftingMaxSpeedAdjustment;
        RemoveSteeringAdjustment(SteeringAdjustmentTypes.steeringSlowdown);
        driftingStrengthCo = StartCoroutine(DriftingStrengthCo());

        StartCoroutine(DriftingBreakout());
    }

    private float driftingPower = 1;
    private float oldDriftingPower = 1;
    /// <summary>
    /// Holds the drifting slowdown for timeUntilDriftStart seconds. It then ramps driftingPower
    /// linearly from 1 to the drifting factor over timeUntilMaxDrift seconds. With a factor of 1.5,
    /// halfway gives 1.25. Each step divides out the previous power before multiplying in the new
    /// one, so steeringAdjustment only ever carries the current power.
    /// </summary>
    private IEnumerator DriftingStrengthCo()
    {
        driftingPower = 1;
        oldDriftingPower = 1;
        float t = 0;
        AddSteeringAdjustment(SteeringAdjustmentTypes.driftingSlowdown);

        yield return new WaitForSeconds(setup.timeUntilDriftStart);
        RemoveSteeringAdjustment(SteeringAdjustmentTypes.driftingSlowdown);

        while (t < setup.timeUntilMaxDrift)
        {
            yield return new WaitForFixedUpdate();
            t += Time.deltaTime;

            oldDriftingPower = driftingPower;
            driftingPower = 1 + Mathf.Lerp(0, 1, t / setup.timeUntilMaxDrift) * (setup.GetSteeringAdjustmentValue(SteeringAdjustmentTypes.drifting) - 1);
            if (oldDriftingPower != 0)
                steeringAdjustment /= oldDriftingPower;

            if (driftingPower != 0)
                steeringAdjustment *= driftingPower;
        }
    }

    /// <summary>
    /// Pushes the kart against driftingDir. The push fades linearly from driftingBreakoutStrength
    /// to zero over driftingBreakoutMaxtime seconds and stops early when the drift ends.
    /// </summary>
    private IEnumerator DriftingBreakout()
    {
        float t = 0;

        while (isDrifting && t < setup.driftingBreakoutMaxtime)
        {
            yield return new WaitForFixedUpdate();
            t += Time.deltaTime;

            myRigidbody.AddForce(-driftingDir * Mathf.Lerp(setup.driftingBreakoutStrength, 0, t / setup.driftingBreakoutMaxtime), ForceMode.Acceleration);
        }
    }

    /// <summary>
    /// For owners, stops the ramp and divides out whatever driftingPower it had reached.
    /// driftingPower is not reset here; the next drift's ramp resets it to 1.
    /// </summary>
    public void stopDrifting()
    {
        if (!isDrifting)
            return;

        driftDirecton = 0;
        isDrifting = false;
        animationManager.jump();
        animationManager.stopDriftEffects();

        if (!isOwner)
            return;

        if (driftingStrengthCo != null)
            StopCoroutine(driftingStrengthCo);

        if (driftingPower != 0)
            steeringAdjustment /= driftingPower;

        RemoveSteeringAdjustment(SteeringAdjustmentTypes.driftingSlowdown);
        // This undoes the scaling from startDrifting. A boost that starts or ends during a drift
        // applies the same factor to its new cap, so the two cancel.
        currentMaxSpeed = currentMaxSpeed / setup.driftingMaxSpeedAdjustment;
    }

    /// <summary>
    /// Sets side friction to the constant 10. EndGrip only restores it while grip is still flagged,
    /// so EndGrip after StartSliding leaves sliding's zero friction in place.
    /// </summary>
    public void StartGrip()
    {
        currentFriction = DiagonalTorqueStrength;
        hasGrip = true;
    }

    public void EndGrip()
    {
        if (hasGrip)
        {
            currentFriction = setup.friction;
            hasGrip = false;
        }
    }

    private bool _blockedMovementForever = false;
    /// <summary>
    /// Once called with forever set, the block stays, and AllowMovement can never clear it.
    /// </summary>
    public void BlockMovement(bool forever = false)
    {
        _blockedMovementForever = _blockedMovementForever || forever;
        canMove = false;
    }

    public void AllowMovement()
    {
        if (_blockedMovementForever)
            return;

        canMove = true;
    }

    public void SetVelocity(float newVelocity)
    {
        // Keeps the direction and sets the magnitude. A kart at rest stays at rest, because a
        // normalized zero vector is zero.
        myRigidbody.velocity = myRigidbody.velocity.normalized * newVelocity;
    }

    public void Reset()
    {
        myRigidbody.velocity = Vector3.zero;
        // Only jumps if the kart is on the ground; the velocity is cleared either way.
        Jump();
    }

    private List<MaxSpeedAdjustmentTypes> currentMaxSpeedAdjustments = new List<MaxSpeedAdjustmentTypes>();
    /// <summary>
    /// The list works as a set, so each type counts once. With factors 0.8 and 1.5 the product is
    /// 1.2; removing 0.8 leaves 1.5. The factor is read from setup again on removal, so it must not
    /// change in between.
    /// </summary>
    public void AddMaxSpeedAdjustment(MaxSpeedAdjustmentTypes newType)
    {
        if (currentMaxSpeedAdjustments.Contains(newType))
            return;

        currentMaxSpeedAdjustments.Add(newType);
        maxSpeedAdjustment *= setup.GetSpeedAdjustmentValue(newType);
    }

    public void RemoveMaxSpeedAdjustment(MaxSpeedAdjustmentTypes removeType)
    {
        if (!currentMaxSpeedAdjustments.Contains(removeType))
            return;

        currentMaxSpeedAdjustments.Remove(removeType);
        maxSpeedAdjustment /= setup.GetSpeedAdjustmentValue(removeType);
    }

    /// <summary>
    /// Scales the drive force in UpdateDriving and is changed only by steering adjustments.
    /// </summary>
    private float forwardFriction = 1;
    private List<SteeringAdjustmentTypes> currentSteeringAdjustments = new List<SteeringAdjustmentTypes>();
    /// <summary>
    /// Steering factors also scale forwardFriction. A factor of 0 is recorded but not applied, so
    /// the matching removal never divides by zero.
    /// </summary>
    public void AddSteeringAdjustment(SteeringAdjustmentTypes newType)
    {
        if (currentSteeringAdjustments.Contains(newType))
            return;

        currentSteeringAdjustments.Add(newType);
        if (setup.GetSteeringAdjustmentValue(newType) != 0)
        {
            steeringAdjustment *= setup.GetSteeringAdjustmentValue(newType);
            forwardFriction *= setup.GetSteeringAdjustmentValue(newType);
        }

    }

    public void RemoveSteeringAdjustment(SteeringAdjustmentTypes removeType)
    {
        if (!currentSteeringAdjustments.Contains(removeType))
            return;

        currentSteeringAdjustments.Remove(removeType);

        if (setup.GetSteeringAdjustmentValue(removeType) != 0)
        {
            steeringAdjustment /= setup.GetSteeringAdjustmentValue(removeType);
            forwardFriction /= setup.GetSteeringAdjustmentValue(removeType);
        }
    }
    private Vector3 lastPosition;

    private OffroadTypes currentOffroadType = OffroadTypes.none;
    private Vector3 tempVelocity, forward, right;
    private float dir;
    /// <summary>
    /// Divides out the old surface's factors, then multiplies in the new one's. If the new speed
    /// factor is below 1, currentSpeed moves halfway toward setup.maxSpeed × factor. With top speed
    /// 30 and factor 0.6, the target is 18, so 26 becomes 22 and 10 becomes 14. For owners,
    /// UpdateCarStates overwrites currentSpeed from the Rigidbody on its next call.
    /// </summary>
    public void ChangeOffroadType(OffroadTypes type)
    {
        if (type == currentOffroadType)
            return;

        float steeringAdjustmentTMP = 0;
        float maxSpeedAdjustmentTMP = 0;
        setup.GetAdjustmentValuesForOffroad(currentOffroadType, out steeringAdjustmentTMP, out maxSpeedAdjustmentTMP);
        steeringAdjustment /= steeringAdjustmentTMP;
        maxSpeedAdjustment /= maxSpeedAdjustmentTMP;

        setup.GetAdjustmentValuesForOffroad(type, out steeringAdjustmentTMP, out maxSpeedAdjustmentTMP);
        steeringAdjustment *= steeringAdjustmentTMP;
        maxSpeedAdjustment *= maxSpeedAdjustmentTMP;

        if (setup.maxSpeed > setup.maxSpeed * maxSpeedAdjustment)
            currentSpeed = currentSpeed - (currentSpeed - (setup.maxSpeed * maxSpeedAdjustment)) / 2;

        currentOffroadType = type;
    }

    /// <summary>
    /// returns the material of the road submesh below the kart
    /// </summary>
    /// <returns></returns>
    public Material GetGroundMaterial()
    {
        if (isInAir)
            return null;

        RaycastHit hit = new RaycastHit();
        Vector3 center = kartCenter + tr.position;
        // Casts 1 unit along the kart's down direction from the kart centre and only accepts
        // colliders tagged "road" that also have a MeshCollider and a renderer with a main
        // texture.
        if (Physics.Raycast(center, -tr.up, out hit, 1f) && hit.collider.tag == "road")
        {
            Mesh m = hit.collider.GetComponent<MeshFilter>().sharedMesh;
            Renderer rend = hit.collider.GetComponent<Renderer>();

            if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || hit.collider as MeshCollider == null)
                return null;

            // Extract local space normal of the triangle we hit
            int triangleIndex = hit.triangleIndex;
            // The triangle index comes from the MeshCollider hit but is looked up in the
            // MeshFilter's mesh, so both must share the same triangle order.
            int p0Index = m.triangles[triangleIndex * 3 + 0];
            int p1Index = m.triangles[triangleIndex * 3 + 1];
            int p2Index = m.triangles[triangleIndex * 3 + 2];

            int belongingSubMesh = -1;
            int numMat = m.subMeshCount;
            // Finds the submesh by scanning each submesh's triangle list for the same three vertex
            // indices in the same order. The submesh index then selects the renderer material.
            for (int n = 0; n < numMat; n++)
            {
                int[] tris = m.GetTriangles(n);

                for (int i = 0; i < tris.Length; i += 3)
                {
                    if (tris[i] == p0Index && tris[i + 1] == p1Index && tris[i + 2] == p2Index)
                    {
                        belongingSubMesh = n;
                        break;
                    }
                }

                if (belongingSubMesh != -1)
                    break;
            }

            if (belongingSubMesh != -1)
            {
                return rend.materials[belongingSubMesh];
            }

        }
        return null;
    }

    /// <summary>
    /// Wheels steer the opposite way while reversing; a speed of 0 counts as forward. Drift and
    /// slide effects take priority over brake effects, and when neither applies, both effects stop.
    /// </summary>
    public void UpdateWheelPositions()
    {
        animationManager.rotateWheels(CurrentSpeed);

        animationManager.steerWheels(horizontalInput * Mathf.Sign(CurrentSpeed));


        if (isDrifting || isSliding)
            animationManager.playDriftEffects();
        else if (isBraking)
            animationManager.playBrakeEffects();
        else
        {
            animationManager.stopBrakeEffects();
            animationManager.stopDriftEffects();
        }
    }

    public bool blockExtraGravity = false;
    private float currentSteeringDirection;

    public void UpdateCharacterAnimations()
    {
        if (charAnimationManager == null)
            return;

        tempVelocity = Velocity;
        tempVelocity.y = 0;
        forward = tr.forward;
        forward.y = 0;
        right.x = forward.z;
        right.z = forward.x;
        right.y = 0;

        dir = Vector3.Dot(right, tempVelocity);
        dir = dir > 0 ? 1 : -1;

        // Both managers get the same signed speed, steering, air state and vertical velocity.
        charAnimationManager.UpdateAnimations(currentSpeed, currentSteeringDirection, isInAir, Velocity.y);
        animationManager.UpdateAnimations(currentSpeed, currentSteeringDirection, isInAir, Velocity.y);
    }



    private WheelHit wheelHit;
    private Vector3 movement;
    private Collider lastGroundCol;
    private Transform tr;
    private RaycastHit rayInfo;
    private bool wasOffroadLastFrame;

    Vector3 _velocity;
    private Quaternion deltaAngle;
    /// <summary>
    /// Set in UpdateCarStates when the kart is upright with at least one fake wheel on the ground;
    /// read in UpdateDriving for extra downforce.
    /// </summary>
    private bool _applyExtraForce;
    private int _wheelsOnGround;

    /// <summary>
    /// Average local position of the fake wheels, added to tr.position as an offset by
    /// BounceFromWall and GetGroundMaterial.
    /// </summary>
    private Vector3 kartCenter = Vector3.zero;


    /// <summary>
    /// Owner's airborne displacement since takeoff, reset on landing after deciding between the
    /// hard and soft landing.
    /// </summary>
    private Vector3 distanceInAir = Vector3.zero;

    private Vector3 totalAirDistance = Vector3.zero;



    /// <summary>
    /// Raycasts down by suspension distance plus radius on the road layer. On a hit, the position
    /// is the hit point lifted by the wheel radius. On a miss, it is the fully extended suspension
    /// point. grounded is copied from the collider.
    /// </summary>
    private Wheel SetUpWheel(WheelCollider col)
    {
        Vector3 wheelOffset;
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(col.transform.position, -col.transform.up, out hit, (col.suspensionDistance + col.radius), (int)Toolbox.RoadLayer))
        {
            wheelOffset = hit.point + WheelColBL.transform.up * col.radius;
        }
        else
            wheelOffset = col.transform.position - col.transform.up * col.suspensionDistance; //add wheelOffset to wheelForward/Right vector
        Wheel w = new Wheel(wheelOffset, col.isGrounded);
        return w;
    }


    /// <summary>
    /// A snapshot of one wheel's position and ground contact, built by SetUpWheel.
    /// </summary>
    public class Wheel
    {
        public Vector3 position;
        public bool grounded;

        public Wheel(Vector3 position, bool grounded)
        {
            this.position = position;
            this.grounded = grounded;
        }
    }
}
