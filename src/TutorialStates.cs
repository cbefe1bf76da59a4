/// <summary>
/// Tutorial stages, listed from base controls to finished.
/// </summary>
public enum TutorialStates
{
    baseControlls,
    itemUse,
    energyballPickup,
    boostUse,
    driftUse,
    finished
}
