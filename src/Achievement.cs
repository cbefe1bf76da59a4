/*
 * Serializable record that ties an unlock key to a race speed, cup and course, built through
 * Create. It also tells whether the key is one of the four character unlocks and maps each of
 * those keys to an upper-case display name.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Achievement
{
    public AchievmentLock lockKey;
    public RaceSpeed whichRaceSpeed;
    public CupSetup.CupType whichCup;
    public Courses.CourseNo whichTrack;

    public static Achievement Create(AchievmentLock _lockKey, RaceSpeed _raceSpeed, CupSetup.CupType _cup, Courses.CourseNo _trackNo)
    {
        return new Achievement
        {
            lockKey = _lockKey,
            whichRaceSpeed = _raceSpeed,
            whichCup = _cup,
            whichTrack = _trackNo
        };
    }

    public bool LockKeyIsCharacter()
    {
        return lockKey == AchievmentLock.character_baboo
            || lockKey == AchievmentLock.character_ion
            || lockKey == AchievmentLock.character_migo
            || lockKey == AchievmentLock.character_pita;
    }

    /// <summary>
    /// Any key other than the four character keys logs an error and returns "UNKNOWN", so call this
    /// only when LockKeyIsCharacter is true.
    /// </summary>
    public string GetNameForLockKey()
    {
        if (lockKey == AchievmentLock.character_baboo)
        {
            return "BABOO";
        }
        else if (lockKey == AchievmentLock.character_ion)
        {
            return "ION";
        }
        else if (lockKey == AchievmentLock.character_migo)
        {
            return "MIGO";
        }
        else if (lockKey == AchievmentLock.character_pita)
        {
            return "PITA";
        }
        Debug.LogError("couldn't find character");
        return "UNKNOWN";
    }
}
