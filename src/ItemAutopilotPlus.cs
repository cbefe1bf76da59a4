/*
 * Puts the user on autopilot through ActionHandler with the stored duration and 100. The default
 * constructor gives five seconds and one load; the other constructor sets only duration and loads.
 */
using UnityEngine;

public class ItemAutopilotPlus : PickUpItem
{
    private float duration;

    public ItemAutopilotPlus()
    {
        type = ItemType.autopilot;
        duration = 5f;
        loads = 1;
        itemName = "autopilotPlus";
        iconName = "AutopilotPlus";
        aiUsageBehaviour = AIUsageBehaviour.Boost;
    }
    public ItemAutopilotPlus(float duration)
    {
        this.duration = duration;
        loads = 1;
    }
    
    /// <summary>
    /// Nothing is put into the hand; the whole effect runs in ItemUseCode.
    /// </summary>
    public override void GetItem(RacerPlayer user)
    {

    }

  
    protected override void ItemUseCode(Racer user, bool forwards)
    {
        if (user != null)
        {
            ActionHandler.instance.StartAutopilot(user, duration, 100f);
            loads--;
        }
    }
}
