/// <summary>
/// Ground kinds; RacerAnimationManager treats none and wood as road.
/// </summary>
public enum OffroadTypes
{
    none,
    gras,
    dirt,
    sand,
    water,
    snow,
    ice,
    wood
}
