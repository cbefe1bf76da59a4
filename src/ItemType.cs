/// <summary>
/// Ten item kinds; ItemFactory maps all but random to inventory items.
/// </summary>
public enum ItemType
{
    standardWeapon,
    waterbomb,
    frisbee,
    dirt,
    boost,
    autopilot,
    blackout,
    boxingGloves,
    itemBomb,
    random
}
