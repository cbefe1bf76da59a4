// The project's pick-up item kinds; sent over the network as int, so all peers share this order.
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
