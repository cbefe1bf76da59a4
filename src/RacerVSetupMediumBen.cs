/*
 * Builds a racer setup from the base values for the given RaceSpeed, then scales fields by fixed
 * factors. Speed drops slightly, while torque, steering, drift steering and braking rise
 * moderately. The steering and drift build-up times shrink to 0.9. Every factor of 1 leaves its
 * base value unchanged.
 */
using UnityEngine;

public class RacerVSetupMediumBen : RacerVSetup
{
    public RacerVSetupMediumBen(RaceSpeed speed) : base(speed)
    {
        // Scales the fields after the base constructor has run, so each field ends as the base
        // value times the factor below.
        this.SetVariables(speed);
    }

    public override void SetVariables(RaceSpeed speed)
    {
        // Must come before the multipliers, which act on whatever values this call sets.
        base.SetVariables(speed);
        this.maxSpeed *= 0.97f;
        // Torque rises by half, for example from 40 to 60.
        this.torque *= 1.5f;
        this.boostMaxSpeed *= 0.97f;
        this.boostTorque *= 1.5f;
        this.slideBeginValue *= 1f;
        this.gravityExtraForce *= 1f;
        this.jumpForce *= 1f;
        this.steerForce *= 1.25f;
        this.driftingSteerForce *= 1.125f;
        this.friction *= 1f;
        this.timeUntilDriftStart *= 1f;
        this.timeUntilMaxSteering *= 0.9f;
        this.timeUntilMaxDrift *= 0.9f;
        // Braking torque rises by a quarter, for example from 80 to 100.
        this.brakeTorque *= 1.25f;
        this.driftingMaxSpeedAdjustment *= 1f;
        this.sAInWater *= 1f;
        this.sAOffroad *= 1f;
        this.steeringASliding *= 1f;
        this.driftingBreakoutMaxtime *= 1f;
        this.driftingBreakoutStrength *= 1.05f;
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
