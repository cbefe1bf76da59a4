/*
 * Describes the autopilot pickup and sends it to the AutoPilot singleton item, which carries out
 * the effect.
 */
using UnityEngine;

public class ItemAutopilot : PickUpItem
{
    public ItemAutopilot()
    {
        type = ItemType.autopilot;
        loads = 1;
        
        itemName = "autopilot";
        iconName = "Autopilot";
        aiUsageBehaviour = AIUsageBehaviour.After5Seconds;

    }
    public override void GetItem(RacerPlayer user)
    {
        // AutoPilot.instance is set in AutoPilot.Awake, so that item must have woken before a
        // pickup happens.
        AutoPilot.instance.PutIntoHand(user);
    }

    protected override void ItemUseCode(Racer user, bool forward)
    {
        itemBase.Use(user.Position, user.Tr.rotation.eulerAngles, user.velocity, forward);
    }
}
