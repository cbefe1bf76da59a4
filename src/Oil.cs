using UnityEngine;

/// <summary>
/// Pooled like the other level items; the first instance hands puddles out.
/// </summary>
public class Oil : LevelItemBase
{
    public static Oil instance;

    [SerializeField]
    private float duration = 15f;

    protected override void Awake()
    {
        base.Awake();
        if (instance == null)
            instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// The puddle stays for duration seconds, 15 by default.
    /// </summary>
    protected override void OnOwnerObjectActivated(Vector3 racerPos, Vector3 racerVelocity, Vector3 racerRotation, bool forward)
    {
        base.OnOwnerObjectActivated(racerPos, racerVelocity, racerRotation, forward);
        SetToVoid(duration);
    }

    /// <summary>
    /// Each racer's owner sends its own slide; the puddle stays for the next racer.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Racer racer = other.GetComponent<Racer>();
        if (IsInAction && racer != null && racer.isOwner)
            racer.ChangeState(Racer.States.getHitByOil, true);
    }
}
