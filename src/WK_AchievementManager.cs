using System.Collections.Generic;

/// <summary>
/// Unlocked content is kept in the loaded profile's Achievement list, so it is saved with the
/// profile and announced once. The rules follow the lock alerts:
/// - a track opens with 1 star on the track before it in its cup at the same speed; a cup's first
///   track (CourseNo.BlankCourse) has none before it and is always open;
/// - a cup opens at 150kW and 200kW with 5 stars in that cup at the speed below; at 50kW and 100kW
///   it is open (the alert names the speed below, and only 150kW and 200kW have unlock icons);
/// - a driver opens at a player level; the code names none, so one driver every two levels from 2.
/// Only the two cups with lock keys (Claire, Baboo; track ids 4 * cupID + index) are tracked.
/// </summary>
public class WK_AchievementManager
{
    const int CupCount = 2;
    const int TracksPerCup = 4;
    const int StarsForTrack = 1;
    const int StarsForCup = 5;

    static readonly AchievmentLock[] characters = { AchievmentLock.character_baboo, AchievmentLock.character_ion, AchievmentLock.character_migo, AchievmentLock.character_pita };
    static readonly int[] characterLevels = { 2, 4, 6, 8 };
    static readonly AchievmentLock[] cups = { AchievmentLock.cup_claire, AchievmentLock.cup_baboo };
    static readonly AchievmentLock[] tracks = { AchievmentLock.racetrack_01, AchievmentLock.racetrack_02, AchievmentLock.racetrack_03, AchievmentLock.racetrack_04 };

    static WK_AchievementManager instance;

    public static WK_AchievementManager Instance()
    {
        if (instance == null)
        {
            instance = new WK_AchievementManager();
        }
        return instance;
    }

    static List<Achievement> Unlocked
    {
        get { return Profile.LoadedProfile.Achievement; }
    }

    /// <summary>
    /// Cup keys name their cup, so setup.cupID is only read for tracks.
    /// </summary>
    public bool IsAchieved(AchievmentLock lockKey, RaceSetupVO setup)
    {
        int cup = System.Array.IndexOf(cups, lockKey);
        if (cup >= 0)
        {
            return setup.raceSpeed <= RaceSpeed.ccm100 || Has(CupAchievement(cup, setup.raceSpeed));
        }
        int track = System.Array.IndexOf(tracks, lockKey);
        if (track >= 0)
        {
            return track == 0 || Has(TrackAchievement(setup.cupID, track, setup.raceSpeed));
        }
        return Has(CharacterAchievement(System.Array.IndexOf(characters, lockKey)));
    }

    /// <summary>
    /// Bought alone or with the bundle; the store decides.
    /// </summary>
    public bool IsPurchased(PurchaseLock lockKey)
    {
        if (WK_InAppManager.IsBundle1Purchased())
        {
            return true;
        }
        return lockKey == PurchaseLock.cup_girl ? WK_InAppManager.IsClaireCupPurchased() : WK_InAppManager.IsBabooCupPurchased();
    }

    /// <summary>
    /// true checks the cups (reached after a cup's last race), false the tracks and drivers. New
    /// unlocks are stored, announced and saved.
    /// </summary>
    public void updateAchievements(bool cupsFinished)
    {
        if (!Profile.IsProfileLoaded)
        {
            return;
        }
        bool changed = false;
        for (int cup = 0; cup < CupCount; cup++)
        {
            for (RaceSpeed speed = RaceSpeed.ccm50; speed <= RaceSpeed.ccm200; speed++)
            {
                if (cupsFinished && speed > RaceSpeed.ccm100 && CupStars(cup, speed - 1) >= StarsForCup)
                {
                    changed |= Unlock(CupAchievement(cup, speed), true);
                }
                for (int track = 1; track < TracksPerCup && !cupsFinished; track++)
                {
                    if (Profile.GetStarsForTrack(speed, cup, cup * TracksPerCup + track - 1) >= StarsForTrack)
                    {
                        changed |= Unlock(TrackAchievement(cup, track, speed), true);
                    }
                }
            }
        }
        for (int i = 0; i < characters.Length && !cupsFinished; i++)
        {
            if (Profile.GetCurrentLevel() >= characterLevels[i])
            {
                changed |= Unlock(CharacterAchievement(i), true);
            }
        }
        if (changed)
        {
            Profile.Save();
        }
    }

    /// <summary>
    /// Stores every unlock without announcing them (the caller has its own alert).
    /// </summary>
    public void UnlockAllAchievements()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            Unlock(CharacterAchievement(i), false);
        }
        for (int cup = 0; cup < CupCount; cup++)
        {
            for (RaceSpeed speed = RaceSpeed.ccm50; speed <= RaceSpeed.ccm200; speed++)
            {
                if (speed > RaceSpeed.ccm100)
                {
                    Unlock(CupAchievement(cup, speed), false);
                }
                for (int track = 1; track < TracksPerCup; track++)
                {
                    Unlock(TrackAchievement(cup, track, speed), false);
                }
            }
        }
        Profile.Save();
    }

    static int CupStars(int cup, RaceSpeed speed)
    {
        int stars = 0;
        for (int track = 0; track < TracksPerCup; track++)
        {
            stars += Profile.GetStarsForTrack(speed, cup, cup * TracksPerCup + track);
        }
        return stars;
    }

    static Achievement CharacterAchievement(int index)
    {
        return Achievement.Create(characters[index], RaceSpeed.ccm50, CupSetup.CupType.Girl, Courses.CourseNo.BlankCourse);
    }

    static Achievement CupAchievement(int cup, RaceSpeed speed)
    {
        return Achievement.Create(cups[cup], speed, CupSetup.cups[cup].type, Courses.CourseNo.BlankCourse);
    }

    static Achievement TrackAchievement(int cup, int track, RaceSpeed speed)
    {
        return Achievement.Create(tracks[track], speed, CupSetup.cups[cup].type, (Courses.CourseNo)track);
    }

    static bool Has(Achievement wanted)
    {
        return Unlocked.Exists(a => a.lockKey == wanted.lockKey && a.whichRaceSpeed == wanted.whichRaceSpeed && a.whichCup == wanted.whichCup && a.whichTrack == wanted.whichTrack);
    }

    static bool Unlock(Achievement achievement, bool announce)
    {
        if (Has(achievement))
        {
            return false;
        }
        Unlocked.Add(achievement);
        if (announce && WK_AlertViewManager.Instance != null)
        {
            WK_AlertViewManager.Instance.AlertAchievementAchieved(achievement, false);
        }
        return true;
    }
}
