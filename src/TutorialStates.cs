// The project's tutorial steps; LevelTutorialManager advances by +1, so the order is the step order.
public enum TutorialStates
{
    baseControlls,
    itemUse,
    energyballPickup,
    boostUse,
    driftUse,
    finished
}
