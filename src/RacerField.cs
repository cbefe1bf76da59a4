/*
 * Shows a player's kart and driver under racerAnchor, optionally spinning. AddRacer binds a player
 * and builds the visuals through RacerFactory.GetNewRacerVisuals. Update polls the player's visual
 * setup every frame and rebuilds when nothing is shown or the racer type differs from shownType.
 * baseGraphic is tinted with the setup's colour after each build. RemoveRacer clears the field
 * only for the player it holds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The racer is rebuilt under racerAnchor whenever the player's racer type changes.
/// </summary>
public class RacerField : MonoBehaviour
{
    public Transform racerAnchor;
    public Graphic baseGraphic;
    /// <summary>
    /// Degrees per second while shouldRotate.
    /// </summary>
    public float rotationSpeed = 45f;
    public bool shouldRotate;

    WK_NetworkPlayer player;
    GameObject racerVisuals;
    RacerTypes shownType;
    bool playSoundOnSelection;

    public bool hasPlayer
    {
        get { return player != null; }
    }

    RacerVisualSetup Setup
    {
        get
        {
            // Null when the player is not a RacerPlayer or has no racer chosen yet; the field then
            // shows nothing.
            RacerPlayer racerPlayer = player as RacerPlayer;
            return racerPlayer != null ? racerPlayer.VisualSetup : null;
        }
    }

    public void AddRacer(WK_NetworkPlayer newPlayer)
    {
        player = newPlayer;
        ShowRacer();
    }

    public void RemoveRacer(WK_NetworkPlayer oldPlayer)
    {
        // A removal naming another player is ignored, so a late call cannot clear the player that
        // replaced it.
        if (player != oldPlayer)
        {
            return;
        }
        player = null;
        // Rotation and the selection sound are switched off, so the next player starts without
        // them.
        shouldRotate = false;
        playSoundOnSelection = false;
        if (racerVisuals != null)
        {
            Destroy(racerVisuals);
        }
    }

    public void UpdateBaseColor()
    {
        if (baseGraphic != null && Setup != null)
        {
            baseGraphic.color = Setup.racerColor;
        }
    }

    public void ToggleRacerVisible(bool visible)
    {
        racerAnchor.gameObject.SetActive(visible);
    }

    /// <summary>
    /// While true, choosing another racer plays the selection sound.
    /// </summary>
    public void PlaySoundeffectOnSelection(bool play)
    {
        playSoundOnSelection = play;
    }

    public void ConfirmSelection()
    {
        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.select);
    }

    void Update()
    {
        RacerVisualSetup setup = Setup;
        if (setup != null && (racerVisuals == null || setup.racerType != shownType))
        {
            // Only a swap of already shown visuals plays the sound, not the first build after a
            // setup arrives.
            bool changed = racerVisuals != null;
            ShowRacer();
            if (changed && playSoundOnSelection)
            {
                SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.racerSelect);
            }
        }
        if (shouldRotate)
        {
            // At 45 degrees per second and 60 frames per second, this is 0.75 degrees a frame.
            racerAnchor.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
        }
    }

    void ShowRacer()
    {
        RacerVisualSetup setup = Setup;
        if (racerVisuals != null)
        {
            Destroy(racerVisuals);
        }
        // The old visuals are already destroyed, so the field stays empty and Update tries again
        // on a later frame.
        if (setup == null || RacerFactory.instance == null)
        {
            return;
        }
        shownType = setup.racerType;
        racerVisuals = RacerFactory.instance.GetNewRacerVisuals(setup);
        // Parenting without keeping world values, then zeroing, seats the kart exactly at the
        // anchor.
        racerVisuals.transform.SetParent(racerAnchor, false);
        racerVisuals.transform.localPosition = Vector3.zero;
        racerVisuals.transform.localRotation = Quaternion.identity;
        UpdateBaseColor();
    }
}
