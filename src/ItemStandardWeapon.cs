/*
 * Describes the ball weapon pickup, with its AI usage set to InSight, and sends it to the
 * StandardWeapon singleton item.
 */
using UnityEngine;

public class ItemStandardWeapon : PickUpItem
{
    public ItemStandardWeapon()
    {
        type = ItemType.standardWeapon;
        aiUsageBehaviour = AIUsageBehaviour.InSight;
        loads = 1;
        itemNameBase = "ball";
        iconName = "Ball";
    }
    public override void GetItem(RacerPlayer user)
    {
        StandardWeapon.instance.PutIntoHand(user);
    }

    protected override void ItemUseCode(Racer user, bool forward)
    {
        itemBase.Use(user.Position, user.Tr.rotation.eulerAngles, user.velocity, forward);
        // Use receives the position and velocity read before this recoil is added.
        user.AddShootRecoil();
    }
}
