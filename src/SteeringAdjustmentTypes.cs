// The project's causes that change a racer's steering.
public enum SteeringAdjustmentTypes
{
    drifting,
    sliding,
    driftingSlowdown,
    steeringSlowdown
}
