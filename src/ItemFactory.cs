using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Spawned per track by RaceManager. The server builds one pool per item prefab; the first
/// instance of each pool becomes that item class's static instance, which hands the items out.
/// </summary>
public class ItemFactory : MonoBehaviour
{
    public static ItemFactory instance;

    /// <summary>
    /// Each prefab carries a LevelItemBase whose itemType names it.
    /// </summary>
    public GameObject[] itemPrefabs;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Server only: spawns the head of every pool and lets it set up its minimum instances.
    /// </summary>
    public void Init()
    {
        foreach (GameObject prefab in itemPrefabs)
        {
            LevelItemBase head = Spawn(prefab).GetComponent<LevelItemBase>();
            head.Init();
            head.SpawnAllInstances();
        }
    }

    /// <summary>
    /// A new networked copy of the first prefab of that type; null if none has it.
    /// </summary>
    public GameObject InstantiateItemPrefab(ItemType type)
    {
        foreach (GameObject prefab in itemPrefabs)
        {
            if (prefab.GetComponent<LevelItemBase>().itemType == type)
                return Spawn(prefab);
        }
        return null;
    }

    GameObject Spawn(GameObject prefab)
    {
        GameObject go = Instantiate(prefab);
        if (NetworkServer.active)
            NetworkServer.Spawn(go);
        return go;
    }

    /// <summary>
    /// The inventory item that uses a level item of this type. Level items of type random (oil,
    /// billiard ball, mousetrap) belong to the item the racer asked for by name, so its own is kept.
    /// </summary>
    public static PickUpItem GetInventoryItem(ItemType type, Racer racer)
    {
        switch (type)
        {
            case ItemType.standardWeapon: return new ItemStandardWeapon();
            case ItemType.waterbomb: return new ItemWaterbomb();
            case ItemType.frisbee: return new ItemFrisbee();
            case ItemType.dirt: return new ItemPaintGun();
            case ItemType.boost: return new ItemBoost();
            case ItemType.autopilot: return new ItemAutopilot();
            case ItemType.blackout: return new ItemBlackout();
            case ItemType.boxingGloves: return new ItemBoxingGloves();
            case ItemType.itemBomb: return new ItemItemBomb();
            default: return racer.item;
        }
    }
}
