/*
 * Resolves trigger contacts between an item and racers or other level items. Contacts that arrive
 * while the item is inactive are queued and replayed on activation; deactivation drops the queue.
 * ResolveAction acts on the server, or on a client only when the local player owns the item and
 * ownerHasAuthority is set. Non-racer colliders become item-on-item hits. Racer contacts raise the
 * events and, with hitOtherRacer, apply the hit through the server or through the owner's
 * authority. Leaving the trigger re-enables collision with the owner when
 * dontCollideWithOwnerUntilExit is set.
 */
using System.Collections.Generic;
using UnityEngine;


public class IB_CollidedWithRacer : ItemBehaviour {
    public delegate void HasHitCallback(Collider col);
    public delegate void OnRacerHitTrigger();

    public bool ownerHasAuthority;
    public bool hitOtherRacer;
    public bool autoDespawnOnHit;

    public GameObject effectPrefab;
    public bool dontCollideWithOwnerUntilExit;
    public bool collideWithOwner = true;
    public bool collideWithOtherItem = true;
    public bool playSoundeffectOnHit = true;
    List<Collider> savedCols = new List<Collider>();

    public event HasHitCallback hasHitSomethingCallback;
    public event HasHitCallback somethingHasLeftTrigger;
    public event OnRacerHitTrigger onRacerHit;
    


    protected override void objectActivated() {
        base.objectActivated();

        if(dontCollideWithOwnerUntilExit) {
            // The owner is ignored until OnTriggerExit sees the owner's racer leave the trigger.
            collideWithOwner = false;
        }

        while(savedCols.Count > 0) {
            ResolveAction(savedCols[0]);
            // If resolving an entry emptied the list, for instance through objectDeactivated, the
            // loop stops here before RemoveAt would fail on an empty list.
            if(savedCols.Count == 0) {
                break;
            }
            savedCols.RemoveAt(0);
        }
    }

    protected override void objectDeactivated() {
        base.objectDeactivated();
        savedCols.Clear();
    }

    void OnTriggerEnter(Collider other) {
        if(!isActive) {
            // An exit while still inactive removes the entry again, so only colliders still inside
            // are replayed.
            savedCols.Add(other);
            return;
        }
        ResolveAction(other);
    }

    private void ResolveAction(Collider other) {
        if (!WK_NetworkInfo.isServer) {
            if (!itemBase.owner.isOwner  || !ownerHasAuthority) {
                return;
            }
        }
        // A contact replayed or resolved while the item is inactive is dropped here.
        if (!isActive) {
            return;
        }
        Racer racer = Toolbox.GetRacerFromCollider(other);
        if (racer == null) {
            if (collideWithOtherItem) {
                LevelItemBase levelItem = other.GetComponent<LevelItemBase>();
                if (levelItem != null) {
                    levelItem.GetHitByOtherItem(itemBase);
                }
            }
            return;
        }

        if (!collideWithOwner && racer == itemBase.owner.Racer) {
            return;
        }

        // Callbacks and HitCar then receive the collider on the racer's own object rather than the
        // one that entered.
        other = racer.GetComponent<Collider>();

        // Hitting the owner's own racer does not set hasHitSomeone.
        if (itemBase.owner != racer.player) {
            itemBase.owner.Racer.ChangeState(Racer.States.hasHitSomeone);
        }

        if (hasHitSomethingCallback != null) {
            hasHitSomethingCallback(other);
        }

        if (onRacerHit != null) {
            onRacerHit();
        }

        if (hitOtherRacer) {
            if (WK_NetworkInfo.isServer) {
                ActionHandler.instance.HitCar(other, transform.position);
            } else {
                itemBase.owner.HitRacerWithAuthority(racer, tr.position);
            }

            if (playSoundeffectOnHit) {
                itemBase.PlayHitEffect(racer.isPlayer);
            }

            if (effectPrefab != null) {
                GameObject obj = Instantiate(effectPrefab, transform.position, transform.rotation) as GameObject;
                // The spawned effect is removed half a second later.
                Destroy(obj, 0.5f);
                obj.SetActive(true);
            }

            if (autoDespawnOnHit && levelItem != null) {
                levelItem.ForceDespawn();
            }
        }
    }

    void OnTriggerExit(Collider other) {
        if(!isActive) {
            savedCols.Remove(other);
            return;
        }
        Racer racer = other.GetComponent<Racer>();
        if (racer == null) {
            return;
        }
        // When the owner leaves, owner collision is switched back on. If owner collision is off
        // without that option, the owner's exit is not reported.
        if (racer == itemBase.owner.Racer) {
            if (dontCollideWithOwnerUntilExit) {
                collideWithOwner = true;
            } else if (!collideWithOwner) {
                return;
            }
        }
        if (somethingHasLeftTrigger != null) {
            somethingHasLeftTrigger(other);
        }
    }

    public void setIsActive(bool value) {
        isActive = value;
    }
}
