/*
 * Oil with two loads, usable only on the ground. After the first use, PickUpItem.UseItem sees one
 * load left and calls GetItem again, which puts the Oil instance back into the hand for the second
 * drop.
 */
using UnityEngine;

public class ItemOil : PickUpItem
{
    public ItemOil()
    {
        type = ItemType.random;
        // Comes before itemNameBase so that the label starts as "oil x2".
        loads = 2;
        itemNameBase = "oil";
        iconName = "Oil";
        aiUsageBehaviour = AIUsageBehaviour.After5Seconds;
    }

    public override void GetItem(RacerPlayer user)
    {
        Oil.instance.PutIntoHand(user);
    }
    public override bool canBeUsed()
    {
        if (itemBase.owner.Racer.IsInAir)
            return false;

        return base.canBeUsed();
    }

    protected override void ItemUseCode(Racer user, bool forward)
    {
        itemBase.Use(user.Position,user.Tr.rotation.eulerAngles, user.velocity, forward);
        user.AddDropRecoil();
    }


}
