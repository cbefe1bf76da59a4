/*
 * Describes the frisbee pickup and sends it to the Frisbee singleton item; using it also applies
 * shooting recoil to the user.
 */
using UnityEngine;

public class ItemFrisbee : PickUpItem
{
    public ItemFrisbee()
    {
        type = ItemType.frisbee;
        aiUsageBehaviour = AIUsageBehaviour.After5Seconds;
        loads = 1;
        itemNameBase = "frisbee";
        iconName = "Frisbee";
    }
    public override void GetItem(RacerPlayer user)
    {
        Frisbee.instance.PutIntoHand(user);
    }
    protected override void ItemUseCode(Racer user, bool forward)
    {
        itemBase.Use(user.Position, user.Tr.rotation.eulerAngles, user.velocity, forward);
        // Recoil comes after Use, which got the user's position and velocity as they were before
        // it.
        user.AddShootRecoil();
    }
}
