// The project's causes that limit a racer's top speed.
public enum MaxSpeedAdjustmentTypes
{
    inWater,
    offroad,
    slowdown
}
