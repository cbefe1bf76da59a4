/*
 * A projectile fired from a racer. It stays kinematic until activated, then flies under physics
 * for lifetime seconds before returning to the void. Network serialization adds nothing to the
 * base state.
 */
using UnityEngine;
using UnityEngine.Networking;

public class StandardWeapon : LevelItemBase, I_LevelItem
{
    public static StandardWeapon instance;
    public int lifetime = 30;
    public float startspeed = 50;


    protected override void Awake()
    {
        base.Awake();
        if (instance == null)
            instance = this;

        GetComponent<Rigidbody>().isKinematic = true;
    }

    protected override void OnDestroy()
    {
        instance = null;
    }

    protected override void OnOwnerObjectActivated(Vector3 racerPos, Vector3 racerVelocity, Vector3 racerRotation, bool forward)
    {
        base.OnOwnerObjectActivated(racerPos, racerVelocity, racerRotation, forward);
        // Backward shots ignore the racer's velocity, so they leave at startspeed alone.
        if (!forward)
        {
            racerVelocity = Vector3.zero;
        }

        SetToVoid(lifetime);

        // For example, a racer velocity of (0,0,40) while facing +z gives (0,0,90) forward, and
        // (0,0,-50) backward.
        rigidbody.isKinematic = false;
        rigidbody.velocity = racerVelocity + (forward ? transform.forward : -transform.forward) * startspeed;
    }



    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool dirty = false;

        dirty |= base.OnSerialize(writer, forceAll);

        return dirty;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
    }


    public void CollideWithItem(Vector3 otherItemPos)
    {
        // Only the owner despawns the projectile when it hits another item.
        if (isOwner)
        {
            ForceDespawn();
        }
    }

    public void ForceDespawn()
    {
        // Stops the projectile and makes it kinematic again, so it stays still until it is reused.
        rigidbody.velocity = Vector3.zero;
        rigidbody.isKinematic = true;
        SetToVoid();
    }
}
