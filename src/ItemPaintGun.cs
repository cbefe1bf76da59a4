/*
 * Describes the paint gun pickup, whose item type is dirt, and sends it to the PaintGun singleton
 * item.
 */
using UnityEngine;

public class ItemPaintGun : PickUpItem
{
    public ItemPaintGun()
    {
        type = ItemType.dirt;
        aiUsageBehaviour = AIUsageBehaviour.After5Seconds;
        loads = 1;
        itemNameBase = "paintgun";
        iconName = "Paintgun";
    }
    public override void GetItem(RacerPlayer user)
    {
        PaintGun.instance.PutIntoHand(user);
    }
    protected override void ItemUseCode(Racer user, bool forward)
    {
        // Unlike the thrown items, this one adds no recoil after Use.
        itemBase.Use(user.Position, user.Tr.rotation.eulerAngles, user.velocity, forward);
    }
}
