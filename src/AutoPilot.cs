using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Put a racer on autopilot and remove control of it from the owner
/// </summary>
public class AutoPilot : LevelItemBase
{
    /// <summary> This item's singleton instance </summary>
    public static AutoPilot instance;

    #region Inspector Assigned

    /// <summary>
    /// The time duration of activation
    /// </summary>
    [SerializeField]
    float autoPilotTime = 2f;

    /// <summary>
    /// The minimum cooldown time of this item
    /// </summary>
    [SerializeField]
    float minDuration = 2f;

    #endregion


    #region LevelItemBase Implementation

    protected override void Awake()
    {
        base.Awake();
        // Only the first instance becomes the shared singleton; later ones are ignored.
        if (instance == null) instance = this;
    }

    /// <summary>
    /// Only the owning client starts the autopilot and clears the item, so the effect is applied
    /// once rather than on every client.
    /// </summary>
    protected override void OnItemUse()
    {
        // Only the owner may trigger the effect
        if (owner.isOwner)
        {
            ActionHandler.instance.StartAutopilot(owner.Racer, autoPilotTime, minDuration);

            SetToVoid();
        }
    }
    
    protected override void OnOwnerObjectActivated(Vector3 racerPos, Vector3 racerVelocity, Vector3 racerRotation, bool forward)
    {
        base.OnOwnerObjectActivated(racerPos, racerVelocity, racerRotation, forward);
    }

    protected override void OnObjectActivated()
    {
        base.OnObjectActivated();
    }

    #endregion
}
