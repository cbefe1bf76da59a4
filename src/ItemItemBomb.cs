/*
 * Describes the item bomb pickup and sends it to the ItemBomb singleton item; using it also
 * applies shooting recoil to the user.
 */
using UnityEngine;

public class ItemItemBomb : PickUpItem
{
    public ItemItemBomb()
    {
        type = ItemType.itemBomb;
        aiUsageBehaviour = AIUsageBehaviour.After5Seconds;
        loads = 1;
        itemNameBase = "itembomb";
        iconName = "Mousetrap";
    }
    public override void GetItem(RacerPlayer user)
    {
        ItemBomb.instance.PutIntoHand(user);
    }

    protected override void ItemUseCode(Racer user, bool forward)
    {
        itemBase.Use(user.Position, user.Tr.rotation.eulerAngles, user.velocity, forward);
        // Use receives the position and velocity read before this recoil is added.
        user.AddShootRecoil();
    }
}
