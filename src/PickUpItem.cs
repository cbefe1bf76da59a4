/*
 * Base for items a racer holds. Subclasses set loads and labels in their constructors, and supply
 * GetItem to put their level object into the hand and ItemUseCode for the effect. UseItem runs the
 * effect, counts down loads and refills the hand while loads remain.
 */
using UnityEngine;

public abstract class PickUpItem
{
    public LevelItemBase itemBase;
    public int loads = 1;
    public string itemName;
    private string _itemNameBase;
    public string itemNameBase
    {
        get { return _itemNameBase; }
        // Rebuilds itemName from the current loads, so loads has to be set first.
        set
        {
            _itemNameBase = value;
            itemName = _itemNameBase + " x" + loads;
        }
    }
    public string iconName;
    public float cooldown;
    public ItemType type;
    public AIUsageBehaviour aiUsageBehaviour;

    public void UseItem(Racer user, bool forwards)
    {
        // The effect runs only on the server or the owning client, but every caller decrements
        // loads and relabels, for example "oil x2" becomes "oil x1".
        if (WK_NetworkInfo.isServer || user.isOwner)
        {
            ItemUseCode(user, forwards);
        }
        loads -= 1;
        itemName = itemNameBase + " x" + loads;
        if (loads > 0)
            GetItem(user.player);
    }

    protected virtual void ItemUseCode(Racer user, bool forwards) { }

    protected Vector3 GetGroundPosition(Racer racer, bool forward)
    {
        // A racer at the origin moving at (0,0,20) and facing +z gives (0,0.5,3.5) forward, or
        // (0,0.5,0.5) backward.
        return racer.Position + racer.velocity * 0.1f + racer.Tr.forward * 1.5f * (forward ? 1 : -1)+Vector3.up/2f;
    }
    public abstract void GetItem(RacerPlayer user);

    public virtual bool canBeUsed()
    {
        return loads > 0 && cooldown <= 0;
    }
}
