/*
 * Builds a racer setup from the base values for the given RaceSpeed, then scales fields by fixed
 * factors. Torque and boost torque are doubled, and speed drops to 0.95. Steering and braking are
 * raised, and the steering and drift build-up times are cut to 0.9. Every factor of 1 keeps its
 * base value.
 */
using UnityEngine;

public class RacerVSetupLightPita : RacerVSetup
{
    public RacerVSetupLightPita(RaceSpeed speed) : base(speed)
    {
        // Applies the factors once the base constructor has finished.
        this.SetVariables(speed);
    }

    public override void SetVariables(RaceSpeed speed)
    {
        base.SetVariables(speed);
        // Each line multiplies in place, so a base maxSpeed of 100 becomes 95.
        this.maxSpeed *= 0.95f;
        // Doubling torque turns a base of 40 into 80.
        this.torque *= 2f;
        this.boostMaxSpeed *= 0.95f;
        this.boostTorque *= 2f;
        this.slideBeginValue *= 1f;
        this.gravityExtraForce *= 1f;
        this.jumpForce *= 1f;
        this.steerForce *= 1.35f;
        this.driftingSteerForce *= 1.2f;
        this.friction *= 1f;
        this.timeUntilDriftStart *= 1f;
        this.timeUntilMaxSteering *= 0.9f;
        this.timeUntilMaxDrift *= 0.9f;
        this.brakeTorque *= 1.5f;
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
