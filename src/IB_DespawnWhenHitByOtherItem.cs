/*
 * Voids the item, logging its type, whenever its onHitByOtherItem event fires. The handler is
 * subscribed in Awake.
 */
using UnityEngine;

public class IB_DespawnWhenHitByOtherItem : ItemBehaviour {

    protected override void Awake() {
        base.Awake();
        itemBase.onHitByOtherItem += OnGetHitByOtherItem;
    }

    void OnGetHitByOtherItem(LevelItemBase other) {
        Debug.Log(itemBase.itemType + " is set to void because it was hit by item");
        itemBase.SetToVoid();
    }
}
