/*
 * On activation the trap takes the owner racer's rotation, turns on its racer-collision component
 * and schedules its return to the void after duration seconds. A collision with another item or a
 * forced despawn sends it back at once. Only the first instance to wake becomes the static
 * instance.
 */
using UnityEngine;

public class Mousetrap : LevelItemBase, I_LevelItem
{
    public static Mousetrap instance;
    [SerializeField]
    private float duration = 10f;

    protected override void Awake()
    {
        base.Awake();
        if (instance == null)
            instance = this;
    }
    protected override void OnDestroy()
    {
        instance = null;
    }

    protected override void OnOwnerObjectActivated(Vector3 racerPos, Vector3 racerVelocity, Vector3 racerRotation, bool forward)
    {
        base.OnOwnerObjectActivated(racerPos, racerVelocity, racerRotation, forward);

        transform.rotation = owner.Racer.Tr.rotation;
        GetComponent<IB_CollidedWithRacer>().setIsActive(true);
        SetToVoid(duration);
    }
    public void CollideWithItem(Vector3 otherItemPos)
    {
        ForceDespawn();
    }

    public void ForceDespawn()
    {
        SetToVoid();
    }
}
