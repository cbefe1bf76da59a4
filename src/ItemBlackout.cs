/*
 * Describes the blackout pickup and sends it to the Blackout singleton item when a player picks it
 * up.
 */
using UnityEngine;

public class ItemBlackout : PickUpItem
{
    public ItemBlackout()
    {
        type = ItemType.blackout;
        aiUsageBehaviour = AIUsageBehaviour.After5Seconds;
        loads = 1;
        itemNameBase = "blackout";
        iconName = "Blackout";
    }
    public override void GetItem(RacerPlayer user)
    {
        // Blackout.instance is the first Blackout whose Awake ran while instance was still null.
        Blackout.instance.PutIntoHand(user);
    }

    protected override void ItemUseCode(Racer user, bool forward)
    {
        itemBase.Use(user.Position, user.Tr.rotation.eulerAngles, user.velocity, forward);
    }
}
