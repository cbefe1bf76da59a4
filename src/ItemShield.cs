/*
 * Starts a five-second shield through ActionHandler and puts nothing into the hand; the label is
 * set directly, without a load count.
 */
using UnityEngine;

public class ItemShield : PickUpItem
{
    float shieldTime = 5f;
    public ItemShield()
    {
        type = ItemType.random;
        aiUsageBehaviour = AIUsageBehaviour.Shield;
        loads = 1;
        itemName = "shield";
        iconName = "Shield";
    }

    public override void GetItem(RacerPlayer user)
    {

    }

    protected override void ItemUseCode(Racer user, bool forward)
    {
        ActionHandler.instance.StartShield(user, shieldTime);
    }
}
