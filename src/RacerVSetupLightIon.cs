/*
 * Builds a racer setup from the base values for the given RaceSpeed, then scales fields by fixed
 * factors. Speed drops slightly, while torque, steering, braking and drift breakout rise. Both
 * steering and drift build-up times are shortened. Every factor of 1 leaves its base value as it
 * was.
 */
using UnityEngine;

public class RacerVSetupLightIon : RacerVSetup
{
    public RacerVSetupLightIon(RaceSpeed speed) : base(speed)
    {
        // Scales the fields after the base constructor has run, so the factors below act on the
        // base values.
        this.SetVariables(speed);
    }

    public override void SetVariables(RaceSpeed speed)
    {
        // Must run before the multipliers, because they scale whatever this call leaves.
        base.SetVariables(speed);
        this.maxSpeed *= 0.97f;
        // Torque gains 75 percent, for example 40 becomes 70.
        this.torque *= 1.75f;
        this.boostMaxSpeed *= 0.97f;
        this.boostTorque *= 1.75f;
        this.slideBeginValue *= 1f;
        this.gravityExtraForce *= 1f;
        this.jumpForce *= 1f;
        this.steerForce *= 1.5f;
        this.driftingSteerForce *= 1.25f;
        this.friction *= 1f;
        this.timeUntilDriftStart *= 1f;
        // A factor of 0.8 shortens the time to full steering, for example from 1.0 to 0.8.
        this.timeUntilMaxSteering *= 0.8f;
        this.timeUntilMaxDrift *= 0.8f;
        this.brakeTorque *= 1.5f;
        this.driftingMaxSpeedAdjustment *= 1f;
        this.sAInWater *= 1f;
        this.sAOffroad *= 1f;
        this.steeringASliding *= 1f;
        this.driftingBreakoutMaxtime *= 1f;
        this.driftingBreakoutStrength *= 1.1f;
        this.waterSteeringAdj *= 1f;
        this.waterSpeedAdj *= 1f;
        this.sandSteeringAdj *= 1f;
        this.sandSpeedAdj *= 1f;
        this.snowSteeringAdj *= 1f;
        this.snowSpeedAdj *= 1f;
        this.iceSteeringAdj *= 1f;
        this.iceSpeedAdj *= 1f;
        this.dirtSteeringAdj *= 1f;
        this.dirtSpeedAdj *= 1f;
        this.grasSteeringAdj *= 1f;
        this.grasSpeedAdj *= 1f;
    }
}
