using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Peers without authority over an item hand its hits, despawns and triggered mines to the server,
/// which owns every pooled item: through a command of this device's own player (the object it has
/// authority over), naming the items by their netId.
/// </summary>
public class Racer_ItemCallHandler
{
    public static readonly Racer_ItemCallHandler instance = new Racer_ItemCallHandler();

    static readonly List<LevelItemBase> items = new List<LevelItemBase>();

    static RacerPlayer LocalPlayer
    {
        get { return (RacerPlayer)WK_NetworkPlayer.primaryLocalPlayer; }
    }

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
    /// This peer's registered item of that netId, or null.
    /// </summary>
    public static LevelItemBase Find(NetworkInstanceId id)
    {
        GameObject go = WK_NetworkInfo.isServer ? NetworkServer.FindLocalObject(id) : ClientScene.FindLocalObject(id);
        LevelItemBase item = go != null ? go.GetComponent<LevelItemBase>() : null;
        return items.Contains(item) ? item : null;
    }

    /// <summary>
    /// The hit already ran here; a client lets the server run it too, where the per-item hit guard
    /// stops a second run on the same copy.
    /// </summary>
    public void HitObjectWithAuthority(LevelItemBase self, LevelItemBase other)
    {
        if (WK_NetworkInfo.isServer || !items.Contains(self) || !items.Contains(other))
            return;
        LocalPlayer.Cmd_HitItem(self.netId, other.netId);
    }

    /// <summary>
    /// The server despawns the item on every peer.
    /// </summary>
    public void DespawnObjectWithAuthority(LevelItemBase item)
    {
        if (items.Contains(item))
            LocalPlayer.Cmd_DespawnItem(item.netId);
    }

    /// <summary>
    /// The server tells every peer that the mine went off.
    /// </summary>
    public void WaterbombMineWasTriggered(Waterbomb bomb)
    {
        if (items.Contains(bomb))
            LocalPlayer.Cmd_TriggerMine(bomb.netId);
    }
}
