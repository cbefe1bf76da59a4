/*
 * Describes the boost pickup, with its AI usage set to the Boost behaviour, and sends it to the
 * Boost singleton item.
 */
using UnityEngine;

public class ItemBoost : PickUpItem
{
    public ItemBoost()
    {
        type = ItemType.boost;
        loads = 1;
        itemNameBase = "boost";
        iconName = "Boost";
        aiUsageBehaviour = AIUsageBehaviour.Boost;

    }
    public ItemBoost(float boostduration)
    {
        loads = 1;
    }
    public override void GetItem(RacerPlayer user)
    {
        // Boost.Awake assigns Boost.instance only while it is still null.
        Boost.instance.PutIntoHand(user);
    }

    protected override void ItemUseCode(Racer user, bool forward)
    {
        itemBase.Use(user.Position, user.Tr.rotation.eulerAngles, user.velocity, forward);
    }
}
