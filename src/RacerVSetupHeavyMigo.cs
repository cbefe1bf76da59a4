/*
 * Builds a racer setup by taking the base values for the given RaceSpeed and scaling fields by
 * fixed factors. It has the highest top-speed factor and the lowest torque factor of the setups
 * shown here. Steering and braking are lowered, and drift steering is raised. Every factor of 1
 * keeps its base value.
 */
using UnityEngine;

public class RacerVSetupHeavyMigo : RacerVSetup
{
    public RacerVSetupHeavyMigo(RaceSpeed speed) : base(speed)
    {
        // Applies the factors once the base constructor has set up the object.
        this.SetVariables(speed);
    }

    public override void SetVariables(RaceSpeed speed)
    {
        base.SetVariables(speed);
        // Each line multiplies in place, so a base maxSpeed of 100 becomes 120.
        this.maxSpeed *= 1.2f;
        // Torque is halved, for example 40 becomes 20, which trades acceleration for the higher
        // top speed.
        this.torque *= 0.5f;
        this.boostMaxSpeed *= 1.1f;
        this.boostTorque *= 0.5f;
        this.slideBeginValue *= 1f;
        this.gravityExtraForce *= 1f;
        this.jumpForce *= 1f;
        this.steerForce *= 0.8f;
        this.driftingSteerForce *= 1.15f;
        this.friction *= 1f;
        this.timeUntilDriftStart *= 1f;
        this.timeUntilMaxSteering *= 1f;
        this.timeUntilMaxDrift *= 0.8f;
        this.brakeTorque *= 0.85f;
        this.driftingMaxSpeedAdjustment *= 1.075f;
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
