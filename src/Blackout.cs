using UnityEngine;
using UnityEngine.Networking;

public class Blackout : LevelItemBase
{
    /// <summary> This item's singleton instance </summary>
    public static Blackout instance;

    #region Inspector Assigned

    /// <summary>
    /// The duration of the slowdown applied to the other racers
    /// </summary>
    [SerializeField]
    float slowdownDuration = 5f;

    #endregion

    #region LevelItemBase Implementation

    protected override void Awake()
    {
        base.Awake();
        if (instance == null) instance = this;
    }

    /// <summary>
    /// Adds nothing to the base behaviour.
    /// </summary>
    protected override void OnOwnerObjectActivated(Vector3 racerPos, Vector3 racerVelocity, Vector3 racerRotation, bool forward)
    {
        base.OnOwnerObjectActivated(racerPos, racerVelocity, racerRotation, forward);
    }

    /// <summary>
    /// Slows every racer except the user, with the slowdown started only on the server, while every
    /// client plays the sound and clears the item.
    /// </summary>
    protected override void OnObjectActivated()
    {
        base.OnObjectActivated();

        // Sound effect
        if (!owner.isLocalPlayer) SoundManager.instance.PlayGlobalOneshot(audio_hitPlayer.GetRandomClip(), audio_hitPlayer.volume);
        else SoundManager.instance.PlayGlobalOneshot(audio_hitNPC.GetRandomClip(), audio_hitNPC.volume);

        // All other possible racers that can be hit
        foreach (Racer possibleRacer in RaceManager.instance.allRacers)
        {
            // Ignore self
            if (possibleRacer == owner.Racer) continue;

            // Run only on server
            if(WK_NetworkInfo.isServer)
                ActionHandler.instance.StartSlowdown(possibleRacer, slowdownDuration);
        }

        SetToVoid();
    }

    #endregion
    
}
