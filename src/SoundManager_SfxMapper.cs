/*
 * Translates sound identifiers from the Sounds enums into AudioClip assets assigned in the Unity
 * Inspector. Each GetClip overload takes one enum type and switches over its values to return the
 * matching serialized clip, so callers pick the category just by the type of value they pass.
 * Lookups change no state; the only side effects are editor-only log messages for values without a
 * case and a random choice among the KO voice lines. A null result can mean either an unmapped
 * value or an Inspector slot left empty, so callers need to handle null.
 */
using UnityEngine;

/// <summary>
/// Component that holds clip references only; the serialized fields below are filled in the
/// Inspector and stay null until assigned there, which GetClip passes straight through.
/// </summary>
public class SoundManager_SfxMapper : MonoBehaviour
{
    #region Inspector

    /// <summary>
    /// Header attributes only group fields in the Inspector; the grouping does not fully match the
    /// enums, since the alert clips are served through the MenuSounds overload.
    /// </summary>
    [Header("Music")]
    [SerializeField] AudioClip musicStartScreen;
    [SerializeField] AudioClip musicMainMenu;
    [SerializeField] AudioClip musicClaireLevel;
    [SerializeField] AudioClip musicBabooLevel;
    [SerializeField] AudioClip musicRaceFinish;

    [Header("Ingame-Sounds")]
    [SerializeField] AudioClip fxRaceCountdown;
    [SerializeField] AudioClip fxRaceFinishJingle;
    [SerializeField] AudioClip fxRaceFinishedApplause;
    [SerializeField] AudioClip fxCoinCollect;
    [SerializeField] AudioClip fxPickupCollect;

    [Header("Menu-Sounds")]
    [SerializeField] AudioClip menuClick;
    [SerializeField] AudioClip menuBack;
    [SerializeField] AudioClip menuMove;
    [SerializeField] AudioClip menuBlock;
    [SerializeField] AudioClip menuSelect;
    [SerializeField] AudioClip menuStart;
    [SerializeField] AudioClip menuPause;
    [SerializeField] AudioClip menuRacerSelect;

    [Header("Alertscreen-Sounds")]
    [SerializeField] AudioClip alertError;
    [SerializeField] AudioClip alertSuccess;
    [SerializeField] AudioClip alertAchieved;
    [SerializeField] AudioClip alertGeneral;

    [Header("Highscore-Bar")]
    [SerializeField] AudioClip hsBarCount;
    [SerializeField] AudioClip hsBarFull;
    [SerializeField] AudioClip hsBarFinished;

    [SerializeField] AudioClip hsNumberCount;
    [SerializeField] AudioClip hsNumberEnd;

    [SerializeField] AudioClip hsAward;

    [SerializeField] AudioClip hsCategoryCount;
    [SerializeField] AudioClip hsCategoryEnd;

    [Header("Loops")]
    [SerializeField] AudioClip loopCheering;
    [SerializeField] AudioClip loopAlarmSound;
    [SerializeField] AudioClip loopLastPlayerAlarm;

    [Header("Voiceovers")]
    [SerializeField] AudioClip voClaire01;
    [SerializeField] AudioClip voClaire02;
    [SerializeField] AudioClip voClaire03;
    [SerializeField] AudioClip voClaire04;

    [SerializeField] AudioClip voBaboo01;
    [SerializeField] AudioClip voBaboo02;
    [SerializeField] AudioClip voBaboo03;
    [SerializeField] AudioClip voBaboo04;

    [SerializeField] AudioClip voLastRound;

    /// <summary>
    /// Four interchangeable KO voice lines; GetClip picks one at random on each request instead of
    /// mapping one enum value per clip.
    /// </summary>
    [SerializeField] AudioClip voKO01;
    [SerializeField] AudioClip voKO02;
    [SerializeField] AudioClip voKO03;
    [SerializeField] AudioClip voKO04;


    #endregion

    #region Public Functions

    /// <summary>
    /// Returns the music clip for a Sounds.Music value; values without a case fall to default and
    /// yield null.
    /// </summary>
    public AudioClip GetClip(Sounds.Music music)
    {
        switch(music)
        {
            case Sounds.Music.startScene:
                return musicStartScreen;
            case Sounds.Music.claireLevel:
                return musicClaireLevel;
            case Sounds.Music.babooLevel:
                return musicBabooLevel;
            case Sounds.Music.mainMenu:
                return musicMainMenu;

            case Sounds.Music.raceFinished:
                return musicRaceFinish;

            // Reached for any Music value without its own case, including values cast from
            // integers outside the enum. The log only fires inside the editor, and this overload
            // logs as an error where the others use a plain log.
            default:
                if (Application.isEditor)
                {
                    Debug.LogError("No SwitchCase defined for " + music.ToString());
                }
                return null;
        }
    }

    /// <summary>
    /// Menu and alert sounds share this overload: the alert values of MenuSounds map to the
    /// Alertscreen clips rather than to separate menu fields.
    /// </summary>
    public AudioClip GetClip(Sounds.MenuSounds sound)
    {
        switch (sound)
		{
            case Sounds.MenuSounds.click:
                return menuClick;
            case Sounds.MenuSounds.back:
                return menuBack;
            case Sounds.MenuSounds.move:
                return menuMove;
            case Sounds.MenuSounds.block:
                return menuBlock;
            case Sounds.MenuSounds.select:
                return menuSelect;
            case Sounds.MenuSounds.start:
                return menuStart;
            case Sounds.MenuSounds.pause:
                return menuPause;
            case Sounds.MenuSounds.racerSelect:
                return menuRacerSelect;

            case Sounds.MenuSounds.alertError:
                return alertError;
            case Sounds.MenuSounds.alertSuccess:
                return alertSuccess;
            case Sounds.MenuSounds.alertAchieved:
                return alertAchieved;
            case Sounds.MenuSounds.alertGeneral:
                return alertGeneral;

            default:
                if (Application.isEditor)
                {
                    Debug.Log("No SwitchCase defined for " + sound.ToString());
                }
                return null;
        }
    }

    /// <summary>
    /// Race sounds plus the pre-race and in-race voice lines. Every call for voiceOverKO can return
    /// a different clip, so a caller that needs the same line twice has to keep the returned
    /// reference.
    /// </summary>
    public AudioClip GetClip(Sounds.RaceSounds sound)
    {
        switch (sound)
        {
            // The race-start request returns the countdown clip, so the countdown sound stands for
            // the start of the race.
            case Sounds.RaceSounds.raceStarted:
                return fxRaceCountdown;
            case Sounds.RaceSounds.raceEnded:
                return fxRaceFinishJingle;
            case Sounds.RaceSounds.pickupCollected:
                return fxPickupCollect;
            case Sounds.RaceSounds.coinCollected:
                return fxCoinCollect;

            case Sounds.RaceSounds.voiceOverBeforeStart_Baboo_01:
                return voBaboo01;
            case Sounds.RaceSounds.voiceOverBeforeStart_Baboo_02:
                return voBaboo02;
            case Sounds.RaceSounds.voiceOverBeforeStart_Baboo_03:
                return voBaboo03;
            case Sounds.RaceSounds.voiceOverBeforeStart_Baboo_04:
                return voBaboo04;

            case Sounds.RaceSounds.voiceOverBeforeStart_Claire_01:
                return voClaire01;
            case Sounds.RaceSounds.voiceOverBeforeStart_Claire_02:
                return voClaire02;
            case Sounds.RaceSounds.voiceOverBeforeStart_Claire_03:
                return voClaire03;
            case Sounds.RaceSounds.voiceOverBeforeStart_Claire_04:
                return voClaire04;

            case Sounds.RaceSounds.raceFinishedApplause:
                return fxRaceFinishedApplause;

            case Sounds.RaceSounds.voiceOverKO:
                // The integer overload of Unity's Random.Range excludes its upper bound, so rand
                // is 0, 1, 2 or 3, one per KO clip; for example rand 2 returns voKO03.
                int rand = Random.Range(0, 4);
                switch (rand)
                {
                    case 0: return voKO01;
                    case 1: return voKO02;
                    case 2: return voKO03;
                    case 3: return voKO04;
                    // Cannot be reached with the 0 to 3 range above; it only makes the inner
                    // switch return on every path.
                    default: return voKO01;
                }
            case Sounds.RaceSounds.voiceOverLastRound:
                    return voLastRound;

            default:
                if (Application.isEditor)
                {
                    Debug.Log("No SwitchCase defined for " + sound.ToString());
                }
                return null;
        }
        
    }

    /// <summary>
    /// Maps the highscore screen's counting and completion cues; the category bar's full state
    /// returns the hsCategoryEnd clip.
    /// </summary>
    public AudioClip GetClip(Sounds.HighscoreSounds sound)
    {
        switch (sound)
        {
            case Sounds.HighscoreSounds.barCount:
                return hsBarCount;
            case Sounds.HighscoreSounds.barFull:
                return hsBarFull;
            case Sounds.HighscoreSounds.numberCount:
                return hsNumberCount;
            case Sounds.HighscoreSounds.numberEnd:
                return hsNumberEnd;
            case Sounds.HighscoreSounds.award:
                return hsAward;
            case Sounds.HighscoreSounds.categoryBarCount:
                return hsCategoryCount;
            case Sounds.HighscoreSounds.categoryBarFull:
                return hsCategoryEnd;
            case Sounds.HighscoreSounds.barFinished:
                return hsBarFinished;
            default:
                if (Application.isEditor)
                {
                    Debug.Log("No SwitchCase defined for " + sound.ToString());
                }
                return null;
        }
    }

    /// <summary>
    /// Clips meant to be looped by the caller; this method only returns the clip and does not set
    /// any looping flag.
    /// </summary>
    public AudioClip GetClip(Sounds.LoopSounds sound)
    {
        switch (sound)
        {
            case Sounds.LoopSounds.itemAlarm:
                return loopAlarmSound;
            case Sounds.LoopSounds.applause:
                return loopCheering;
            case Sounds.LoopSounds.lastPlayer:
                return loopLastPlayerAlarm;

            // As in the other overloads, an unmapped value returns null and logs only when running
            // in the editor, so in a build the miss is silent.
            default:
                if (Application.isEditor)
                {
                    Debug.Log("No SwitchCase defined for " + sound.ToString());
                }
                return null;
        }
    }
    #endregion
}
