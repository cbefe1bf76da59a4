/*
 * Starts a boost through ActionHandler for boostduration seconds, 2.25 by default, and puts
 * nothing into the hand. The second constructor sets only the duration and loads.
 */
using UnityEngine;

public class ItemBoostPlus : PickUpItem
{
    private float boostduration;
    public ItemBoostPlus()
    {
        type = ItemType.random;
        aiUsageBehaviour = AIUsageBehaviour.Boost;
        boostduration = 2.25f;
        // Set before itemNameBase so that the label reads "boostPlus x1".
        loads = 1;
        itemNameBase = "boostPlus";
        iconName = "BoostPlus";
    }
    public ItemBoostPlus(float boostduration, bool forward)
    {
        this.boostduration = boostduration;
        loads = 1;
    }

    public override void GetItem(RacerPlayer user)
    {

    }

    protected override void ItemUseCode(Racer user, bool forward)
    {
        if (user != null)
        {
            ActionHandler.instance.StartBoostPlus(user, boostduration);

        }
    }
}
