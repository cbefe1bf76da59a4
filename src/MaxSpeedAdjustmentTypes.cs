/// <summary>
/// Three kinds of top-speed adjustment: in water, offroad and slowdown.
/// </summary>
public enum MaxSpeedAdjustmentTypes
{
    inWater,
    offroad,
    slowdown
}
