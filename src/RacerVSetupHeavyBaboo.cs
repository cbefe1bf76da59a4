/*
 * Builds a racer setup by taking the base values for the given RaceSpeed and scaling fields by
 * fixed factors. Top and boost speed go up, while torque, steering and braking go down. Drift
 * steering and drift speed go up. Every factor of 1 leaves its base value unchanged.
 */
using UnityEngine;

public class RacerVSetupHeavyBaboo : RacerVSetup
{
    public RacerVSetupHeavyBaboo(RaceSpeed speed) : base(speed)
    {
        // Scales the fields only after the base constructor has run, so each field ends as the
        // base value times the factor below.
        this.SetVariables(speed);
    }

    public override void SetVariables(RaceSpeed speed)
    {
        // The base call must come first, because every later line multiplies whatever value it
        // leaves.
        base.SetVariables(speed);
        this.maxSpeed *= 1.15f;
        this.torque *= 0.6f;
        this.boostMaxSpeed *= 1.08f;
        this.boostTorque *= 0.6f;
        this.slideBeginValue *= 1f;
        this.gravityExtraForce *= 1f;
        this.jumpForce *= 1f;
        this.steerForce *= 0.75f;
        this.driftingSteerForce *= 1.2f;
        this.friction *= 1f;
        this.timeUntilDriftStart *= 1f;
        this.timeUntilMaxSteering *= 1f;
        // A factor of 0.7 shortens this time, for example from 1.0 to 0.7.
        this.timeUntilMaxDrift *= 0.7f;
        this.brakeTorque *= 0.8f;
        this.driftingMaxSpeedAdjustment *= 1.1f;
        this.sAInWater *= 1f;
        this.sAOffroad *= 1f;
        this.steeringASliding *= 1f;
        this.driftingBreakoutMaxtime *= 1f;
        this.driftingBreakoutStrength *= 0.8f;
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
