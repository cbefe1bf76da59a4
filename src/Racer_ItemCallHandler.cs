using System.Collections.Generic;

/// <summary>
/// Peers without authority over an item hand its hits, despawns and triggered mines to the server,
/// which owns every pooled item. In the one in-process world the server's copy is the same object.
/// </summary>
public class Racer_ItemCallHandler
{
    public static readonly Racer_ItemCallHandler instance = new Racer_ItemCallHandler();

    static readonly List<LevelItemBase> items = new List<LevelItemBase>();

    /// <summary>
    /// Items destroyed without unregistering are dropped here.
    /// </summary>
    public static void AddItem(LevelItemBase item)
    {
        items.RemoveAll(i => i == null);
        if (!items.Contains(item))
            items.Add(item);
    }

    public static void RemoveItem(LevelItemBase item)
    {
        items.Remove(item);
    }

    /// <summary>
    /// The hit already ran here; a client lets the server run it too, where the per-item hit guard
    /// stops a second run on the same copy.
    /// </summary>
    public void HitObjectWithAuthority(LevelItemBase self, LevelItemBase other)
    {
        if (WK_NetworkInfo.isServer || !items.Contains(self) || !items.Contains(other))
            return;
        self.GetHitByOtherItem(other);
    }

    /// <summary>
    /// The server despawns the item on every peer.
    /// </summary>
    public void DespawnObjectWithAuthority(LevelItemBase item)
    {
        if (items.Contains(item))
            item.CallRpc_SetInactive();
    }

    /// <summary>
    /// The server tells every peer that the mine went off; only the bomb owner's peer applies the
    /// blast.
    /// </summary>
    public void WaterbombMineWasTriggered(Waterbomb bomb)
    {
        if (items.Contains(bomb))
            bomb.WasTriggered();
    }
}
