/// <summary>
/// Names four characters, two cups and four racetracks, numbered from zero in order.
/// </summary>
public enum AchievmentLock
{
    character_baboo,
    character_ion,
    character_migo,
    character_pita,
    cup_claire,
    cup_baboo,
    racetrack_01,
    racetrack_02,
    racetrack_03,
    racetrack_04
}
