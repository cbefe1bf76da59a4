/// <summary>
/// Kinds of steering adjustment: drifting, sliding, and two slowdown kinds.
/// </summary>
public enum SteeringAdjustmentTypes
{
    drifting,
    sliding,
    driftingSlowdown,
    steeringSlowdown
}
