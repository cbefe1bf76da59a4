/*
 * Describes the waterbomb pickup, with its AI usage set to InSight, and sends it to the Waterbomb
 * singleton item.
 */
using UnityEngine;

public class ItemWaterbomb : PickUpItem
{

    public ItemWaterbomb()
    {
        type = ItemType.waterbomb;
        aiUsageBehaviour = AIUsageBehaviour.InSight;
        loads = 1;
        itemNameBase = "waterbomb";
        iconName = "Waterbomb";
    }
    public override void GetItem(RacerPlayer user)
    {
        Waterbomb.instance.PutIntoHand(user);
    }

    protected override void ItemUseCode(Racer user, bool forward)
    {
        // No recoil is added after the throw, unlike the other projectile items.
        itemBase.Use(user.Position, user.Tr.rotation.eulerAngles, user.velocity, forward);
    }
}
