/*
 * Describes the boxing gloves pickup and sends it to the BoxingGloves singleton item; using it
 * also applies shooting recoil to the user.
 */
using UnityEngine;

public class ItemBoxingGloves : PickUpItem
{
    public ItemBoxingGloves()
    {
        type = ItemType.boxingGloves;
        aiUsageBehaviour = AIUsageBehaviour.After5Seconds;
        loads = 1;
        itemNameBase = "boxingGloves";
        iconName = "Mine";
    }
    public override void GetItem(RacerPlayer user)
    {
        BoxingGloves.instance.PutIntoHand(user);
    }

    protected override void ItemUseCode(Racer user, bool forward)
    {
        itemBase.Use(user.Position, user.Tr.rotation.eulerAngles, user.velocity, forward);
        // Use has already received the position and velocity read before this recoil is added.
        user.AddShootRecoil();
    }
}
