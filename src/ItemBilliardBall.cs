/*
 * Puts the shared BilliardBall into the racer's hand. On use it fires the ball with the racer's
 * position, rotation and velocity, then applies shoot recoil.
 */
using UnityEngine;

public class ItemBilliardBall : PickUpItem
{

    public ItemBilliardBall()
    {
        type = ItemType.random;
        aiUsageBehaviour = AIUsageBehaviour.InSight;
        // loads is set before itemNameBase because the setter builds itemName from it, which here
        // gives "billiardball x1".
        loads = 1;
        itemNameBase = "billiardball";
        iconName = "Billiardball";
    }

    public override void GetItem(RacerPlayer user)
    {
        BilliardBall.instance.PutIntoHand(user);
    }

    protected override void ItemUseCode(Racer user, bool forward)
    {
        Vector3 targetRotation = user.Tr.rotation.eulerAngles;

        if (!forward)
        {
            targetRotation.y += 180;
        }

        itemBase.Use(user.Position,user.Tr.rotation.eulerAngles, user.velocity, forward);
        user.AddShootRecoil();
    }
}
