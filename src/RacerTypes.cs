// Stand-in for the project's racer characters.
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
