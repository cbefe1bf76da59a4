// The project's racer characters.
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
