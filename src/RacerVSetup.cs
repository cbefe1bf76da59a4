/*
 * Holds one kart's movement tuning and the multipliers other code asks for, by situation or by
 * ground. The constructor calls the virtual SetVariables, which writes the base values and then
 * scales them for the chosen race speed class. GetNewVSetup picks a per-character subclass by
 * racer type, and falls back to this base class for unknown types. The Get methods only read
 * stored values or return fixed constants, so repeated calls give the same result.
 */
using UnityEngine;

/// <summary>
/// The Vehicle / Racer/ Kart Stats. Here you can change many values to adjust the feeling of movement.
/// </summary>
public class RacerVSetup
{
    public float maxSpeed;

    public float boostMaxSpeed;

    public float torque;

    public float boostTorque;

    public float brakeTorque;

    public float friction;

    public float steerForce;

    public float slideBeginValue;

    public float gravityExtraForce;

    public float jumpForce;

    /// <summary>
    /// Top-speed multipliers for water and offroad, read through GetSpeedAdjustmentValue.
    /// </summary>
    protected float sAInWater;

    protected float sAOffroad;

    protected float steeringASliding;

    /// <summary>
    /// Drifting steering as a ratio of normal steering; at 50KW with the base values it is 1.8 /
    /// 1.6 = 1.125.
    /// </summary>
    protected float steeringADrifting { get { return driftingSteerForce / steerForce; } }

    protected float driftingSteerForce;

    public float driftingMaxSpeedAdjustment;

    public float timeUntilMaxDrift;

    public float timeUntilDriftStart;

    public float timeUntilMaxSteering;

    public float driftingBreakoutMaxtime;

    public float driftingBreakoutStrength;

    //Adjustments on the ground
    // WATER
    protected float waterSteeringAdj = 1;

    protected float waterSpeedAdj = 1;

    // SAND
    protected float sandSteeringAdj = 1;

    protected float sandSpeedAdj = 1;

    // SNOW
    protected float snowSteeringAdj = 1;

    protected float snowSpeedAdj = 1;

    // ICE
    protected float iceSteeringAdj = 1;

    protected float iceSpeedAdj = 1;

    // DIRT
    protected float dirtSteeringAdj = 1;

    protected float dirtSpeedAdj = 1;

    // GRAS
    protected float grasSteeringAdj = 1;

    protected float grasSpeedAdj = 1;

    /// <summary>
    /// Neither SetVariables nor any speed adjustment writes this, so the base setup keeps 0.8.
    /// </summary>
    public float maxCountersteeringStrength = .8f;

    public RacerVSetup(RaceSpeed speed)
    {
        SetVariables(speed);
    }

    public static RacerVSetup GetNewVSetup (RaceSpeed speed)
    {
        return new RacerVSetup(speed);
    }

    /// <summary>
    /// Unknown racer types get the base setup with no character changes.
    /// </summary>
    public static RacerVSetup GetNewVSetup(RaceSpeed speed, RacerTypes type)
    {
        switch (type)
        {
            case RacerTypes.girl:
                return new RacerVSetupMediumClaire(speed);
            case RacerTypes.boy:
                return new RacerVSetupMediumBen(speed);
            case RacerTypes.panda:
                return new RacerVSetupHeavyBaboo(speed);
            case RacerTypes.robot:
                return new RacerVSetupLightIon(speed);
            case RacerTypes.migo:
                return new RacerVSetupHeavyMigo(speed);
            case RacerTypes.princess:
                return new RacerVSetupLightPita(speed);
            default:
                break;
        }
        return new RacerVSetup(speed);
    }

    /// <summary>
    /// Writes the base tuning first and the speed class second, so the class multipliers act on
    /// these values; a speed with no case keeps them unscaled. Subclasses override this method to
    /// supply their own numbers.
    /// </summary>
    public virtual void SetVariables(RaceSpeed speed)
    {
        maxSpeed = 40;
        torque = 18;
        boostMaxSpeed = 80;
        boostTorque = 40;
        slideBeginValue = .3f;
        // The speed classes replace gravityExtraForce and jumpForce outright rather than scaling
        // them.
        gravityExtraForce = 20000;
        jumpForce = 9000;

        steerForce = 1;
        driftingSteerForce = 1;
        friction = 1;
        timeUntilDriftStart = .3f;
        timeUntilMaxSteering = .6f;
        timeUntilMaxDrift = 3;
        brakeTorque = 45;

        driftingMaxSpeedAdjustment = 1.05f;

        sAInWater = .4f;
        sAOffroad = .5f;
        steeringASliding = 2;

        //Breakout stuff
        driftingBreakoutMaxtime = 1;
        driftingBreakoutStrength = 60;
        //Ground Adjustments
        // WATER
        waterSteeringAdj = .8f;
        waterSpeedAdj = .6f;
        // SAND
        sandSteeringAdj = .7f;
        sandSpeedAdj = .6f;
        // SNOW
        snowSteeringAdj = .8f;
        snowSpeedAdj = .5f;
        // ICE
        iceSteeringAdj = 0.2f;
        iceSpeedAdj = 0.7f;
        // DIRT
        dirtSteeringAdj = 0.6f;
        dirtSpeedAdj = 0.8f;
        // GRAS
        grasSteeringAdj = 0.8f;
        grasSpeedAdj = 0.7f;

        switch (speed)
        {
            case RaceSpeed.ccm50:
                AdjustSpeedFor50ccm();
                break;
            case RaceSpeed.ccm100:
                AdjustSpeedFor100ccm();
                break;
            case RaceSpeed.ccm150:
                AdjustSpeedFor150ccm();
                break;
            case RaceSpeed.ccm200:
                AdjustSpeedFor200ccm();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Display label for a speed class; values without a case give an empty string.
    /// </summary>
    public static string raceSpeedName(RaceSpeed raceSpeed)
    {
        switch (raceSpeed)
        {
            case RaceSpeed.ccm50:
                return "50KW";
            case RaceSpeed.ccm100:
                return "100KW";
            case RaceSpeed.ccm150:
                return "150KW";
            case RaceSpeed.ccm200:
                return "200KW";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 50KW keeps maxSpeed at 40 but triples torque to 54 and trims boost top speed to 78;
    /// jumpForce stays at 9000.
    /// </summary>
    private void AdjustSpeedFor50ccm()
    {
        this.maxSpeed *= 1;
        this.torque *= 3;
        boostMaxSpeed *= .975f;
        boostTorque *= 1;

        gravityExtraForce = 30000;
        steerForce *= 1.6f;
        driftingSteerForce *= 1.8f;


        // Multiplying by 1 leaves these ground adjustments as SetVariables set them; the other
        // speed classes do the same.
        waterSteeringAdj *= 1f;
        waterSpeedAdj *= 1f;

        sandSteeringAdj *= 1f;
        sandSpeedAdj *= 1f;

        snowSteeringAdj *= 1f;
        snowSpeedAdj *= 1f;

        iceSteeringAdj *= 1f;
        iceSpeedAdj *= 1f;

        dirtSteeringAdj *= 1f;
        dirtSpeedAdj *= 1f;

        grasSteeringAdj *= 1f;
        grasSpeedAdj *= 1f;
    }

    private void AdjustSpeedFor100ccm()
    {
        // 100KW: maxSpeed 52, torque 54, boostMaxSpeed 80, boostTorque 80, with stronger gravity
        // and jump.
        this.maxSpeed *= 1.3f;
        this.torque *= 3;
        boostMaxSpeed *= 1;
        boostTorque *= 2;

        gravityExtraForce = 50000;
        jumpForce = 15000;
        steerForce *= 1.6f;
        driftingSteerForce *= 1.8f;


        waterSteeringAdj *= 1f;
        waterSpeedAdj *= 1f;

        sandSteeringAdj *= 1f;
        sandSpeedAdj *= 1f;

        snowSteeringAdj *= 1f;
        snowSpeedAdj *= 1f;

        iceSteeringAdj *= 1f;
        iceSpeedAdj *= 1f;

        dirtSteeringAdj *= 1f;
        dirtSpeedAdj *= 1f;

        grasSteeringAdj *= 1f;
        grasSpeedAdj *= 1f;
    }

    private void AdjustSpeedFor150ccm()
    {
        // 150KW: maxSpeed 54 and boostMaxSpeed 96; steering gains are slightly smaller than at
        // 100KW.
        this.maxSpeed *= 1.35f;
        this.torque *= 3;
        boostMaxSpeed *= 1.2f;
        boostTorque *= 2;

        steerForce *= 1.5f;
        driftingSteerForce *= 1.75f;
        gravityExtraForce = 50000;
        jumpForce = 15000;


        waterSteeringAdj *= 1f;
        waterSpeedAdj *= 1f;

        sandSteeringAdj *= 1f;
        sandSpeedAdj *= 1f;

        snowSteeringAdj *= 1f;
        snowSpeedAdj *= 1f;

        iceSteeringAdj *= 1f;
        iceSpeedAdj *= 1f;

        dirtSteeringAdj *= 1f;
        dirtSpeedAdj *= 1f;

        grasSteeringAdj *= 1f;
        grasSpeedAdj *= 1f;
    }

    private void AdjustSpeedFor200ccm ()
    {
        // 200KW: maxSpeed 60 and boostMaxSpeed 100; drifting starts after 0.15 s and peaks after
        // 0.3 s, instead of 0.3 s and 3 s.
        this.maxSpeed *= 1.5f;
        this.torque *= 3;
        boostMaxSpeed *= 1.25f;
        boostTorque *= 2;

        steerForce *= 1.3f;
        driftingSteerForce *= 1.7f;
        timeUntilDriftStart = .15f;
        timeUntilMaxDrift = .3f;
        gravityExtraForce = 50000;
        jumpForce = 15000;


        waterSteeringAdj *= 1f;
        waterSpeedAdj *= 1f;

        sandSteeringAdj *= 1f;
        sandSpeedAdj *= 1f;

        snowSteeringAdj *= 1f;
        snowSpeedAdj *= 1f;

        iceSteeringAdj *= 1f;
        iceSpeedAdj *= 1f;

        dirtSteeringAdj *= 1f;
        dirtSpeedAdj *= 1f;

        grasSteeringAdj *= 1f;
        grasSpeedAdj *= 1f;
    }

    /// <summary>
    /// Top-speed multiplier for a situation. Slowdown is a fixed half, and any type without a case
    /// returns 1, which leaves speed unchanged.
    /// </summary>
    public float GetSpeedAdjustmentValue (MaxSpeedAdjustmentTypes type)
    {
        switch (type)
        {
            case MaxSpeedAdjustmentTypes.inWater:
                return sAInWater;
            case MaxSpeedAdjustmentTypes.offroad:
                return sAOffroad;
            case MaxSpeedAdjustmentTypes.slowdown:
                return .5f;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Steering multiplier for a situation. Drifting is computed from the current steer forces on
    /// each call, the two slowdown cases are fixed, and other types return 1.
    /// </summary>
    public float GetSteeringAdjustmentValue(SteeringAdjustmentTypes type)
    {
        switch (type)
        {
            case SteeringAdjustmentTypes.drifting:
                return steeringADrifting;
            case SteeringAdjustmentTypes.sliding:
                return steeringASliding;
            case SteeringAdjustmentTypes.driftingSlowdown:
                return .05f;
            case SteeringAdjustmentTypes.steeringSlowdown:
                return .75f;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Both outputs are set in every branch. Wood and any type without a case get 1 and 1, which
    /// leaves steering and speed unchanged; ice with the base values gives steering 0.2 and speed
    /// 0.7.
    /// </summary>
    public void GetAdjustmentValuesForOffroad(OffroadTypes type, out float steeringAdjustment, out float speedAdjustment)
    {
        switch (type)
        {
            case OffroadTypes.gras:
                steeringAdjustment = grasSteeringAdj;
                speedAdjustment = grasSpeedAdj;
                break;
            case OffroadTypes.dirt:
                steeringAdjustment = dirtSteeringAdj;
                speedAdjustment = dirtSpeedAdj;
                break;
            case OffroadTypes.sand:
                steeringAdjustment = sandSteeringAdj;
                speedAdjustment = sandSpeedAdj;
                break;
            case OffroadTypes.water:
                steeringAdjustment = waterSteeringAdj;
                speedAdjustment = waterSpeedAdj;
                break;
            case OffroadTypes.snow:
                steeringAdjustment = snowSteeringAdj;
                speedAdjustment = snowSpeedAdj;
                break;
            case OffroadTypes.ice:
                steeringAdjustment = iceSteeringAdj;
                speedAdjustment = iceSpeedAdj;
                break;
            default:
                steeringAdjustment = 1;
                speedAdjustment = 1;
                break;
        }
    }
}
