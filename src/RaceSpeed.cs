/// <summary>
/// Four speed classes; their int value indexes reference times and rubberband setups.
/// </summary>
public enum RaceSpeed
{
    ccm50,
    ccm100,
    ccm150,
    ccm200
}
