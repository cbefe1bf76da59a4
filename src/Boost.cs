using UnityEngine;
using UnityEngine.Networking;

public class Boost : LevelItemBase
{
    /// <summary> This item's singleton instance </summary>
    public static Boost instance;

    #region Inspector Assigned

    /// <summary>
    /// The time duration of activation
    /// </summary>
    [SerializeField]
    float boostTime = 1.75f;

    /// <summary>
    /// Multiplier acceleration to racer using item.
    /// </summary>
    [SerializeField]
    float speedMultiplier = 1.0f;

    /// <summary>
    /// Multiplier torque to racer using item.
    /// </summary>
    [SerializeField]
    float torqueMultiplier = 1.0f;

    #endregion

    #region LevelItemBase Implementation

    protected override void Awake()
    {
        base.Awake();
        if (instance == null) instance = this;
    }

    /// <summary>
    /// Only the owner changes its own racer's state, and the state change carries duration, speed
    /// multiplier and torque multiplier in one Vector3.
    /// </summary>
    protected override void OnItemUse()
    {
        base.OnItemUse();       
        // Only owner can apply boost to self
        if (owner.isOwner)
        {
            owner.Racer.ChangeState(Racer.States.startItemBoost, new Vector3(boostTime, speedMultiplier, torqueMultiplier), true);
        }
    }

    protected override void OnOwnerObjectActivated(Vector3 racerPos, Vector3 racerVelocity, Vector3 racerRotation, bool forward)
    {
        base.OnOwnerObjectActivated(racerPos, racerVelocity, racerRotation, forward);
    }

    /// <summary>
    /// The item is cleared only on the owner's client once the object activates.
    /// </summary>
    protected override void OnObjectActivated()
    {
        base.OnObjectActivated();

        // Remove activation in hand item
        if (owner.isOwner)
        {
            SetToVoid();
        }
    }

  
    #endregion
}
