/*
 * Spawns explosion visuals and applies area hits for an item. Awake builds the layer mask from the
 * racer layer, adding Default when pickups can be destroyed and item_trigger when other items can
 * be hit. SpawnExplosion always shows the visuals locally, then runs the hit pass only on peers
 * allowed by authorityType. A sphere sweep finds colliders, and each is handled by its tag: racers
 * are hit, pickups and coins are exploded, and spawned items are told they were struck. It returns
 * true only when a racer other than the owner was hit.
 */
using System;
using UnityEngine;

public class IB_Explosion : ItemBehaviour {
    public enum Authorities {
        onlyServer, onlyOwner, everyone
    }

    [SerializeField]
    bool pickUpCoins;
    [SerializeField]
    bool destroyPickups;
    [SerializeField]
    GameObject explosionVisualizationPrefab;
    [SerializeField]
    bool hitOtherItems;
    [SerializeField]
    bool canHitOwner;
    LayerMask racerMask;
    [SerializeField]
    Authorities authorityType = Authorities.everyone;

    [SerializeField]
    bool playHitSoundeffect = true;

    protected override void Awake() {
        base.Awake();
        racerMask = Toolbox.GetLayerMask("racer");
        if (destroyPickups) {
            racerMask |= Toolbox.GetLayerMask("Default");
        }
        if (hitOtherItems) {
            racerMask |= Toolbox.GetLayerMask("item_trigger");
        }
    }

    public void SpawnOnlyVisuals(Vector3 position) {
        if (explosionVisualizationPrefab != null) {
            Instantiate(explosionVisualizationPrefab, position, Quaternion.identity);
        }
    }

    public bool SpawnExplosion(Vector3 position, float radius, Action<Racer> onRacerHit = null) {
        if (explosionVisualizationPrefab != null) {
            Instantiate(explosionVisualizationPrefab, position, Quaternion.identity);
        }
        // && binds tighter than ||, so this exits for onlyOwner without ownership or onlyServer
        // off the server. The everyone setting never exits here, and no peer skips the visuals
        // above.
        if (authorityType == Authorities.onlyOwner && !itemBase.owner.isOwner || authorityType == Authorities.onlyServer && !WK_NetworkInfo.isServer) {
            return false;
        }
        bool returnValue = false;
        // The sphere sweeps upward by its own radius, so the checked volume reaches from position
        // to one radius above it.
        RaycastHit[] hits = Physics.SphereCastAll(position, radius, Vector3.up, radius, racerMask);
        foreach (var hit in hits) {
            
            if (hit.collider.CompareTag("Player")) {
                Racer racer = Toolbox.GetRacerFromCollider(hit.collider);
                if (racer != null) {
                    if (!canHitOwner && racer == itemBase.owner.Racer) {
                        continue;
                    }
                    if (WK_NetworkInfo.isServer) {
                        ActionHandler.instance.HitCar(racer, tr.position);
                    } else {
                        itemBase.owner.HitRacerWithAuthority(racer, tr.position);
                    }
                    // A pass that hits only the owner, which is possible with canHitOwner, still
                    // returns false.
                    if(racer != itemBase.owner.Racer) {
                        returnValue = true;
                    }
                    if (playHitSoundeffect) {
                        itemBase.PlayHitEffect(racer.isPlayer);
                    }
                    if (onRacerHit != null) {
                        onRacerHit(racer);
                    }
                }
            } else if (destroyPickups && hit.collider.CompareTag("pickupItem")) {
                ItemObject item = hit.collider.GetComponent<ItemObject>();
                if (item != null) {
                    item.PlayExplosionEffect(false);
                }

            } else if (destroyPickups && hit.collider.CompareTag("coinItem")) {
                Coin coin = hit.collider.GetComponent<Coin>();
                if (coin != null) {
                    coin.PlayExplosionEffect(false);
                    // Each coin exploded this way puts the owner's racer into the getCoin state
                    // once.
                    if (pickUpCoins) {
                        itemBase.owner.Racer.ChangeState(Racer.States.getCoin);
                    }
                }
            }
            else if (hitOtherItems && hit.collider.CompareTag("spawnedItem")) {
                LevelItemBase levelItem = hit.collider.GetComponent<LevelItemBase>();
                if (levelItem != null) {
                    levelItem.GetHitByOtherItem(itemBase);
                }
            }
        }
        return returnValue;
    }
}
