/*
 * Builds a racer setup from the base values for the given RaceSpeed, then scales fields by fixed
 * factors. Top and boost speed rise, and torque drops to 0.75. Steering, braking and drift
 * breakout are lowered. Drift steering and drift speed are raised, and the drift build-up time is
 * shortened. Every factor of 1 keeps its base value.
 */
using UnityEngine;

public class RacerVSetupMediumClaire : RacerVSetup
{
    public RacerVSetupMediumClaire(RaceSpeed speed) : base(speed)
    {
        // Applies the factors once the base constructor has finished.
        this.SetVariables(speed);
    }

    public override void SetVariables(RaceSpeed speed)
    {
        base.SetVariables(speed);
        // Each line multiplies in place, so a base maxSpeed of 100 becomes 110.
        this.maxSpeed *= 1.1f;
        this.torque *= 0.75f;
        // Boost speed rises less than top speed, 1.05 against 1.1, so a base of 100 becomes 105.
        this.boostMaxSpeed *= 1.05f;
        this.boostTorque *= 0.75f;
        this.slideBeginValue *= 1f;
        this.gravityExtraForce *= 1f;
        this.jumpForce *= 1f;
        this.steerForce *= 0.88f;
        this.driftingSteerForce *= 1.1f;
        this.friction *= 1f;
        this.timeUntilDriftStart *= 1f;
        this.timeUntilMaxSteering *= 1f;
        this.timeUntilMaxDrift *= 0.85f;
        this.brakeTorque *= 0.9f;
        // Lets drifting keep more speed, for example 1.0 becomes 1.05.
        this.driftingMaxSpeedAdjustment *= 1.05f;
        this.sAInWater *= 1f;
        this.sAOffroad *= 1f;
        this.steeringASliding *= 1f;
        this.driftingBreakoutMaxtime *= 1f;
        this.driftingBreakoutStrength *= 0.9f;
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
