/// <summary>
/// The drivers; TypeToRacerName names six and falls back to the enum name otherwise.
/// </summary>
public enum RacerTypes
{
    girl,
    boy,
    panda,
    robot,
    migo,
    princess,
    testCharacter
}
