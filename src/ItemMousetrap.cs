/*
 * Holds the shared Mousetrap. The item cannot be used while the racer is in the air, and it is
 * always dropped with forward forced to false, followed by drop recoil.
 */
using UnityEngine;

public class ItemMousetrap : PickUpItem
{

    public ItemMousetrap()
    {
        type = ItemType.random;
        loads = 1;
        itemNameBase = "mousetrap";
        iconName = "Mousetrap";
        aiUsageBehaviour = AIUsageBehaviour.After5Seconds;
    }

    public override void GetItem(RacerPlayer user)
    {
        Mousetrap.instance.PutIntoHand(user);
    }

    public override bool canBeUsed()
    {
        if (itemBase.owner.Racer.IsInAir)
            return false;

        return base.canBeUsed();
    }

    protected override void ItemUseCode(Racer user, bool forward)
    {
        forward = false;
        forward = false;

        itemBase.Use(user.Position,user.Tr.rotation.eulerAngles, user.velocity, forward);
        user.AddDropRecoil();
    }

}
