/// <summary>
/// Has one kart kind, baseKart, which is also the default value, zero.
/// </summary>
public enum KartTypes
{
    baseKart
}
