using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Bouncing frisbee which hits other racers on entering their collision volume
/// </summary>
public class Frisbee : LevelItemBase, I_LevelItem
{
    /// <summary> This item's singleton instance </summary>
    public static Frisbee instance;

    public GameObject effect;
    private Transform target;
    private Transform tr;

    [SerializeField]
    Transform rocketTr;

    bool lerpUpdate;

    public int lifetime = 30; //Time that the frisbee travels before despawning of its own accord

    Vector3 lastPos = Vector3.zero;
    Vector3 targetForward = Vector3.zero;

    #region LevelItemBase Implementation

    protected override void Awake()
    {
        base.Awake();
        if (instance == null) instance = this;
        tr = this.transform;
    }

    /// <summary>
    /// Clears the singleton even if this object is not the registered instance.
    /// </summary>
    protected override void OnDestroy()
    {
        // Notify unregistration of singleton
        instance = null;
    }

    /// <summary>
    /// The frisbee spawns inside the user's collider, so collisions between them are ignored for
    /// two seconds; it despawns after lifetime seconds.
    /// </summary>
    protected override void OnOwnerObjectActivated(Vector3 racerPos, Vector3 racerVelocity, Vector3 racerRotation, bool forward)
    {   
        base.OnOwnerObjectActivated(racerPos, racerVelocity, racerRotation, forward); 

        // Ignore the instigating racer since the object is spawned inside it's collider
        StartCoroutine(IgnoreRacerCollision(owner.Racer.gameObject.GetComponent<Collider>(), GetComponent<Collider>()));
        SetToVoid(lifetime);
    }

    IEnumerator IgnoreRacerCollision(Collider ownCol, Collider racerCol)
    {
        // Set the collision
        Physics.IgnoreCollision(ownCol, racerCol);
        // Restore the previous collision state
        yield return new WaitForSeconds(2f);
        Physics.IgnoreCollision(ownCol, racerCol, false);
    }

    /// <summary>
    /// Turns the model to face the direction moved since the last frame, snapping while in use and
    /// easing 5% per frame toward it after despawn starts.
    /// </summary>
    void Update()
    {
        if (!IsActive)
            return;
        targetForward = tr.position - lastPos;
        lastPos = tr.position;
        // No movement gives no direction, and looking along a zero vector is skipped.
        if (targetForward != Vector3.zero)
        {
            if (!lerpUpdate)
            {

                rocketTr.LookAt(lastPos + targetForward, Vector3.up);
            }
            else
            {
                rocketTr.LookAt(lastPos + Vector3.Slerp(rocketTr.forward, targetForward.normalized, 0.05f), Vector3.up);
            }

        }

    }

    protected override void OnItemUse()
    {
        lerpUpdate = false;
        base.OnItemUse();
    }

    protected override void OnItemDespawn()
    {
        lerpUpdate = true;
        base.OnItemDespawn();
    }

    public void CollideWithItem(Vector3 otherItemPos)
    {
    }

    public void ForceDespawn()
    {
        SetToVoid();
    }

    #endregion
}
