/*
 * Turns collisions and trigger entries into events while the item is active. onHitSomething fires
 * for every contact, then onHitRacer or onHitLevelObject depending on whether the collider
 * resolves to a racer.
 */
using UnityEngine;

public class IB_HitSomething : ItemBehaviour {

    public delegate void Trigger();
    public event Trigger onHitSomething;
    public event Trigger onHitRacer;
    public event Trigger onHitLevelObject;


    void OnCollisionEnter(Collision col) {
        React(col.collider);
    }

    void OnTriggerEnter(Collider col) {
        React(col);
    }

    void React(Collider col) {
        if(!isActive) {
            return;
        }
        if(onHitSomething != null) {
            onHitSomething();
        }

        // The racer lookup is skipped when nobody listens for the specific events.
        if(onHitRacer == null && onHitLevelObject == null) {
            return;
        }

        if (!isActive) {
            return;
        }
        Racer racer = Toolbox.GetRacerFromCollider(col);
        if (racer == null) {
            if (onHitLevelObject != null) {
                onHitLevelObject();
            }
        } else {
            if (onHitRacer != null)
                onHitRacer();
        }
    }
}
