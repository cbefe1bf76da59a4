/*
 * Keeps the active player profile and the list of every profile stored on the device as static
 * state, backed by binary files through SaveManager. PlayerAccounts holds the persisted list of
 * player IDs and the ID last used; PlayerProfile holds one player's settings, progress and race
 * records, each written to a file named by its ID. LoadProfiles reads the accounts first, then
 * each profile they list, and makes the last used one current. CreateAccount and DeleteProfile
 * keep the account list, the in-memory list and the files in step, and the read helpers return
 * neutral values while no real profile is loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Ralrenix;

public class Profile
{
    /// <summary>
    /// Set only when a real profile becomes current; the fallback profile handed out by
    /// LoadedProfile leaves it false, so IsProfileLoaded stays false for that fallback.
    /// </summary>
    private static bool isProfileLoaded = false;

    /// <summary>
    /// Raised after the current profile is replaced by LoadedProfile's setter, LoadProfiles or
    /// CreateAccount, so handlers can already read the new profile through LoadedProfile.
    /// </summary>
    public static event System.Action ProfileChanged;
    /// <summary>
    /// This event and HighScoreImproved are raised only through TimeScoreBeaten and
    /// HighScoreBeaten; nothing in this class decides on its own that a record was beaten.
    /// </summary>
    public static event System.Action TimeScoreImproved;
    public static event System.Action HighScoreImproved;

    /// <summary>
    /// Null until a profile is loaded or created, or until LoadedProfile is read and stores the
    /// fallback here.
    /// </summary>
    static PlayerProfile currentProfile;
    
    /// <summary>
    /// Filled by PlayerProfile.LoadProfiles and CreateAccount; while it is empty, AllProfiles
    /// retries loading it from disk.
    /// </summary>
    static List<PlayerProfile> allProfiles = new List<PlayerProfile>();



    /// <summary>
    /// Builds a fresh, unsaved profile with ID -1 on every read, using gamepad controls on Android
    /// TV and touch elsewhere. PlayerProfile.Save skips ID -1, so this profile is never written to
    /// a file. Its settings match those that CreateProfile gives a new player.
    /// </summary>
    private static PlayerProfile DefaultProfile
    {
        get
        {
            Controltypes _type;
            if (CommonUtils.isAndroidTv())
            {
                _type = Controltypes.GAMEPAD;
            }
            else
            {
                _type = Controltypes.TOUCH;
            }
            PlayerProfile newProfile = new PlayerProfile(-1, "DefaultProfile");
            newProfile.controlType = _type;
            newProfile.volumeSoundEffects = 1f;
            newProfile.volumeMusic = 0.8f;
            newProfile.experiencePoints = 0;
            newProfile.playerLevel = 0;
            return newProfile;
        }
    }

    public static void TimeScoreBeaten()
    {
        if (TimeScoreImproved != null)
        {
            TimeScoreImproved();
        }
    }

    public static void HighScoreBeaten()
    {
        if (HighScoreImproved != null)
        {
            HighScoreImproved();
        }
    }

    /// <summary>
    /// Returns -1 when no profile is loaded, otherwise the stored best time for the track found by
    /// speed, cup and track ID; the getters below follow the same pattern but fall back to 0 or
    /// NoTrophy.
    /// </summary>
    public static float GetFastestTimeForTrack(RaceSpeed speed, int cupID, int raceTrackID)
    {
        if(IsProfileLoaded)
            return LoadedProfile.GetGlobalRaceData.CupBySpeedAndID(speed, cupID).TrackByID(raceTrackID).BestTime;
        else
            return -1f;
    }

    public static int GetHighestScoreForTrack(RaceSpeed speed, int cupID, int raceTrackID)
    {
        return IsProfileLoaded ? LoadedProfile.GetGlobalRaceData.CupBySpeedAndID(speed, cupID).TrackByID(raceTrackID).BestScore : 0;
    }

    public static int GetStarsForTrack(RaceSpeed speed, int cupID, int raceTrackID)
    {
        return IsProfileLoaded ? LoadedProfile.GetGlobalRaceData.CupBySpeedAndID(speed, cupID).TrackByID(raceTrackID).highestStarCount : 0;
    }

    public static CupData.Trophy GetBestTrophyForCup(RaceSpeed speed, int cupID)
    {
        return IsProfileLoaded ? LoadedProfile.GetGlobalRaceData.CupBySpeedAndID(speed, cupID).WonTrophy : CupData.Trophy.NoTrophy;
    }

    public static int GetCurrentLevel()
    {
        return IsProfileLoaded ? LoadedProfile.playerLevel : 0;
    }

    public static int GetCurrentPoints()
    {
        return IsProfileLoaded ? LoadedProfile.experiencePoints : 0;
    }

    /// <summary>
    /// Reports true when no profile is loaded, so callers treat the tutorial as already seen;
    /// GetMultiplayerInfoShowed does the same.
    /// </summary>
    public static bool GetTutorialPlayed()
    {
        return IsProfileLoaded ? LoadedProfile.playedTutorial : true;
    }

    public static bool GetMultiplayerInfoShowed()
    {
        return IsProfileLoaded ? LoadedProfile.showedMultiplayerInfo : true;
    }

    /// <summary>
    /// Changes only the in-memory profile; the flag reaches disk on the next Save.
    /// </summary>
    public static void SetTutorialPlayed()
    {
        if (IsProfileLoaded)
            LoadedProfile.playedTutorial = true;
    }

    public static void SetMultiplayerInfoShowed()
    {
        if (IsProfileLoaded)
            LoadedProfile.showedMultiplayerInfo = true;
    }

    /// <summary>
    /// Returns false without a loaded profile, otherwise whatever the current profile's race data
    /// reports for removing the track.
    /// </summary>
    public static bool RemoveTrackData(RaceSpeed speed, int trackID)
    {
        if (!isProfileLoaded)
            return false;
        
        return LoadedProfile.GetGlobalRaceData.RemoveTrack(speed, trackID);
    }

    /// <summary>
    /// Collects the all-time best times for one track from every stored profile, not only the
    /// current one, and ranks them fastest first. A profile with no data for the track is skipped,
    /// and when two profiles share a name only the first one met is used, because the dictionary is
    /// keyed by name.
    /// </summary>
    public static List<KeyValuePair<string, float>> GetRacersSortedByTime(RaceSetupVO setup, int maxResults)
    {
        Dictionary<string, float[]> list = new Dictionary<string, float[]>();

        // Reading AllProfiles here may load accounts and profiles from disk when the in-memory
        // list is empty.
        foreach (PlayerProfile profile in AllProfiles)
        {
           float[] trackData = profile.GetGlobalRaceData.CupBySpeedAndID(setup.raceSpeed, setup.cupID).TrackByID(setup.raceTrackID).AllTimeBests;

            if (trackData == null)
                continue;

            if (list.ContainsKey(profile.PlayerName))
                continue;

            list.Add(profile.PlayerName, trackData);
            Debug.Log("Fetched player " + profile.PlayerName + " with best times on this track");
        }

        return SortRacersByTime(list, maxResults);
    }

    /// <summary>
    /// Insertion-sorts every single time into one list, so one player can hold several places, and
    /// skips slots holding -1 as empty. A new time goes before the first entry it is strictly
    /// faster than, so an equal time lands after the existing ones. Example: A has {3, 1} and B has
    /// {2}; A gives [1, 3], then B's 2 is faster than 3 and goes in at index 1, giving [1, 2, 3].
    /// </summary>
    static List<KeyValuePair<string, float>> SortRacersByTime(Dictionary<string, float[]> listToSort, int maxResults)
    {
        List<KeyValuePair<string, float>> sortedList = new List<KeyValuePair<string, float>>();

        foreach (KeyValuePair<string, float[]> kv in listToSort)
        {
            for (int i = 0; i < kv.Value.Length; i++)
            {
                if(kv.Value[i] == -1f)
                {
                    continue;
                }

                Debug.Log("--------- running: "+ kv.Key + " " + i);
                // The extra pass at j == Count appends the time when nothing in the list is
                // slower, which also covers the first time added to an empty list.
                for(int j = 0; j < sortedList.Count +1; j++)
                {
                    if(j == sortedList.Count)
                    {
                        Debug.Log("Worst value, adding to back " + kv.Value[i]);
                        sortedList.Add(new KeyValuePair<string, float>(kv.Key, kv.Value[i]));
                        break;
                    }

                    if(kv.Value[i] < sortedList[j].Value)
                    {
                        Debug.Log("Time " + kv.Value[i] + " was better than " + sortedList[j].Value + " , adding in between");
                        sortedList.Insert(j, new KeyValuePair<string, float>(kv.Key, kv.Value[i]));
                        break;
                    }
                }
            }
        }

        // Trims the ranking to at most maxResults entries: with 5 times and maxResults 3, Clamp
        // gives 3 and RemoveRange(3, 2) drops the two slowest.
        int maxLoopLength = Mathf.Clamp(sortedList.Count, 0, maxResults);
        if(maxLoopLength != 0) //if we have atleast one person
            sortedList.RemoveRange(maxLoopLength, sortedList.Count-maxLoopLength);

        return sortedList;
    }

    /// <summary>
    /// Never returns null: with nothing loaded it stores the fallback profile in currentProfile and
    /// logs a warning, yet IsProfileLoaded stays false. Later reads return that same fallback until
    /// a real profile replaces it.
    /// </summary>
    public static PlayerProfile LoadedProfile {
        get {
            if(currentProfile == null)
            {
                Debug.LogWarning(StringExtensions.Orange("DEFAULT PROFILE HAS BEEN LOADED"));
                currentProfile = DefaultProfile;
            }
            return currentProfile;
        }

        // Setting null is ignored. Otherwise the profile becomes current, ProfileChanged fires,
        // and the account data records its ID as both current and last used before being saved, so
        // the next LoadProfiles restores this player.
        set {
            if(value == null){
                return;
            }
            
                currentProfile = value;
                isProfileLoaded = true;

                if (ProfileChanged != null)
                    ProfileChanged();

                PlayerAccounts.currentID = value.PlayerID;
                PlayerAccounts.Accounts.lastID = PlayerAccounts.currentID;
                PlayerAccounts.Save(); //We only need to save accounts data and not profile data due to PlayerData being referenced inside of currentProfile
        }
    }

    /// <summary>
    /// Returns false and installs the fallback profile when no account file exists, and also
    /// returns false when none of the listed profile files could be read. Otherwise returns true;
    /// if a last used ID is stored, the matching profile becomes current and ProfileChanged fires,
    /// while an ID with no matching profile leaves none current.
    /// </summary>
    public static bool LoadProfiles()
    {
        if (!PlayerAccounts.LoadAccounts()) {
         if(Application.isEditor)
                Debug.Log("Loaded temporary profile");
            currentProfile = DefaultProfile;
            return false;
        }
        if(Application.isEditor)
            Debug.Log("AccountData was found and loaded");

        
        // This call rebuilds allProfiles and removes from the account's ID list any ID whose
        // profile file is missing.
        if(!PlayerProfile.LoadProfiles(PlayerAccounts.Accounts.playerIDs))
        {
            return false;
        }

        if (Application.isEditor)
            Debug.Log("PlayerProfileData was found and loaded");

        // -1 means no profile was last active, for example after the account recorded as last used
        // was deleted, so nothing is made current.
        if (PlayerAccounts.Accounts.lastID == -1)
            return true;

        if (Application.isEditor)
            Debug.Log("Loading last time Player " + PlayerAccounts.Accounts.lastID);

        PlayerAccounts.currentID = PlayerAccounts.Accounts.lastID; //PlayerID is the same as the accounts ID

        foreach(PlayerProfile profile in allProfiles)
        {
            if (profile.PlayerID == PlayerAccounts.currentID)
            {
                currentProfile = profile;
                isProfileLoaded = true;

                if (ProfileChanged != null)
                    ProfileChanged();
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// Loads accounts and profiles from disk on demand when the list is empty, so it can return a
    /// filled list before LoadProfiles has run; it stays empty when no account file exists.
    /// </summary>
    public static List<PlayerProfile> AllProfiles
    {
        get
        {
            if(allProfiles.Count == 0)
            {
                if (PlayerAccounts.LoadAccounts())
                    PlayerProfile.LoadProfiles(PlayerAccounts.Accounts.playerIDs);
            }

            return allProfiles;
        }
    }

    /// <summary>
    /// Writes only the current profile, and nothing when that is the fallback with ID -1; other
    /// entries in allProfiles are not written here.
    /// </summary>
    public static void Save()
    {
        PlayerProfile.Save();
    }

    /// <summary>
    /// Profiles not in allProfiles are ignored. Deleting the current profile leaves no profile
    /// loaded, so the next LoadedProfile read falls back to the default one. The ID is then removed
    /// from the account list and the profile's file is deleted.
    /// </summary>
    public static void DeleteProfile(PlayerProfile profile)
    {
        if (!allProfiles.Contains(profile))
        {
            return;
        }
        
        int profileIndex = allProfiles.IndexOf(profile);

        if(profileIndex != -1)
        {
            if (currentProfile == profile)
            {
                currentProfile = null;
                isProfileLoaded = false;
            }

            Profile.allProfiles.Remove(profile);
        }
        
        PlayerAccounts.DeleteAccount(profile.PlayerID);
        PlayerProfile.DeleteProfile(profile.PlayerID);
    }

    /// <summary>
    /// PlayerAccounts.CreateAccount puts the new ID in PlayerAccounts.currentID, marks it last used
    /// and saves the account file; CreateProfile reads that ID. CreateProfile saves the previous
    /// current profile before replacing it. ProfileChanged fires before the new profile is added to
    /// allProfiles, so handlers see it as LoadedProfile but not yet in AllProfiles.
    /// </summary>
    public static PlayerProfile CreateAccount(string playerName)
    {
        if (PlayerAccounts.CreateAccount() != -1)
        {
            currentProfile = PlayerProfile.CreateProfile(PlayerAccounts.currentID, playerName);
            isProfileLoaded = true;

            if (ProfileChanged != null)
                ProfileChanged();

            allProfiles.Add(currentProfile);
            return currentProfile;
        }

        return null;
    }

    /// <summary>
    /// Requires both the flag and a non-null profile, so the fallback from LoadedProfile and the
    /// state after deleting the current profile both count as not loaded.
    /// </summary>
    public static bool IsProfileLoaded {
        get {
            return isProfileLoaded && currentProfile != null;
        }
    }


    #region Classes

    /// <summary>
    /// This class will track active players and all playerID under this device. SerializeableFile
    /// </summary>
    [System.Serializable]
    protected class PlayerAccounts
    {
        /// <summary>
        /// The whole PlayerAccounts instance is written to and read from this one file.
        /// </summary>
        private const string FILENAME = "playerAccounts";
        /// <summary>
        /// First ID handed out; later IDs count up from it, so player IDs, and the profile file
        /// names made from them, start at 10000000.
        /// </summary>
        private const int firstIndex = 10000000;

        /// <summary>
        /// Cached instance; null until loaded or created, and set back to null when the last
        /// account is deleted.
        /// </summary>
        private static PlayerAccounts playerAccounts;

        /// <summary>
        /// ID of the profile to restore at startup, or -1 for none.
        /// </summary>
        public int lastID = -1;
        /// <summary>
        /// Last ID handed out, or -1 before any; the next account gets this value plus one.
        /// </summary>
        public int freeIDIndex = -1;
        public List<int> playerIDs = new List<int>();
        /// <summary>
        /// Static, so BinaryFormatter does not store it in the account file; it only holds the ID
        /// in use during this run.
        /// </summary>
        public static int currentID = -1;

        private static bool isAccountsLoaded
        {
            get
            {
                return !(playerAccounts == null);
            }
        }

        /// <summary>
        /// Function containing all Accounts stored after deserializazion
        /// </summary>
        /// <value>The accounts.</value>
        public static PlayerAccounts Accounts
        {
            get
            {
                return playerAccounts;
            }
        }

        /// <summary>
        /// Attempts to load PlayerAccounts into memory, if no accounts found it will return false
        /// </summary>
        /// <returns><c>true</c>, if accounts was loaded, <c>false</c> otherwise.</returns>
        public static bool LoadAccounts()
        {
            // Once loaded, the cached instance is reused and the file is not read again; false is
            // returned only while no instance is held and no file exists.
            if(playerAccounts != null)
            {
                return true;
            }
            

            PlayerAccounts allAccounts = SaveManager.GetInstance().Load<PlayerAccounts>(FILENAME);

            if(allAccounts == null){
                if (Application.isEditor)
                    Debug.Log("Profile: Accounts have not been created yet or the file was deleted since the last load");
                return false;
            }

            playerAccounts = allAccounts;
            return true;
        }

        /// <summary>
        /// Writes the cached instance; SaveManagerLocal.Save does nothing when it is null.
        /// </summary>
        public static void Save()
        {
            SaveManager.GetInstance().Save<PlayerAccounts>(playerAccounts, FILENAME);
        }

        /// <summary>
        /// Hands out the next free ID, records it as the last used ID and in playerIDs, and saves.
        /// The chained assignment gives currentID, lastID and freeIDIndex the same value: with
        /// freeIDIndex 10000004 the new ID is 10000005; with -1, or with no account file, it is
        /// firstIndex.
        /// </summary>
        public static int CreateAccount()
        {
            currentID = 0;

            if (LoadAccounts())
            {
                currentID = playerAccounts.lastID = playerAccounts.freeIDIndex = playerAccounts.freeIDIndex == -1 ? firstIndex : playerAccounts.freeIDIndex += 1;
            }
            else
            {
                Debug.Log("Profile: Creating new PlayerAccountsInstance");
                playerAccounts = new PlayerAccounts();
                currentID = playerAccounts.lastID = playerAccounts.freeIDIndex = firstIndex;
            }

            playerAccounts.playerIDs.Add(currentID);
            Debug.Log("Profile:Added new player with ID: " + currentID + " to currentAccounts. Length now: " + playerAccounts.playerIDs.Count);
            Save();

            return currentID;
        }

        /// <summary>
        /// Unknown IDs and a missing instance are ignored. Removing the last ID deletes the account
        /// file and clears the cache, so LoadAccounts reports false afterwards; otherwise lastID is
        /// reset to -1 when it equals currentID, and the file is saved.
        /// </summary>
        public static void DeleteAccount(int playerID)
        {
            if (playerAccounts == null)
                return;
            
            if (!playerAccounts.playerIDs.Remove(playerID))
            {
                return;
            }


            if (playerAccounts.playerIDs.Count == 0)
            {
                playerAccounts = null; // Delete the instance to avoid null references
                SaveManager.GetInstance().Delete<PlayerAccounts>(FILENAME);
            }
            else
            {
                if (playerAccounts.lastID == currentID)
                    playerAccounts.lastID = -1; // Avoid loading null last time

                Save();
            }
        }
    }

    /// <summary>
    /// Serialized whole by BinaryFormatter, private fields included, into a file named after the
    /// player ID; static fields such as the full volumes are not stored.
    /// </summary>
    [System.Serializable]
    public class PlayerProfile
    {
        // Constants for default values

        public List<Achievement> achievement = new List<Achievement>();

        /// <summary>
        /// Overwritten by CreateProfile and by the fallback profile according to whether the device
        /// is an Android TV.
        /// </summary>
        public Controltypes controlType = Controltypes.GAMEPAD;
        public float volumeSoundEffects = 1f;
        float _volumeMusic = 0.8f;

        private static float _fullMusicVolume = 1f;
        /// <summary>
        /// Volume that unmuting music restores; it starts at full volume, so unmuting before any
        /// mute sets 1.
        /// </summary>
        private float _volumeBeforeMute = _fullMusicVolume;

        private static float _fullSoundVolume = 1f;
        /// <summary>
        /// Volume that unmuting sound effects restores, starting at full volume like the music
        /// value.
        /// </summary>
        private float _soundVolumeBeforeMute = _fullSoundVolume;

        public bool playedTutorial = false;

        public bool showedMultiplayerInfo = false;

        public int experiencePoints = 0;

        public int playerLevel = 0;

        /// <summary>
        /// -1 marks the unsaved fallback profile; real IDs come from PlayerAccounts.CreateAccount.
        /// </summary>
        int _playerID = 0;
        string _playerName = string.Empty;

        GlobalRaceData globalRaceData = new GlobalRaceData();

        public PlayerProfile(int playerID, string playerName)
        {
            _playerID = playerID;
            _playerName = playerName;
        }

        public List<Achievement> Achievement
        {
            get
            {
                return achievement;
            }
        }

        public GlobalRaceData GetGlobalRaceData
        {
            get
            {
                return globalRaceData;
            }
        }

        public int PlayerID
        {
            get
            {
                return _playerID;
            }
        }

        public string PlayerName
        {
            get
            {
                return _playerName;
            }
        }

        /// <summary>
        /// Setting also pushes the value to SoundManager when an instance exists, so the music
        /// changes at once.
        /// </summary>
        public float volumeMusic
        {
            get
            {
                return _volumeMusic;
            }
            set
            {
                _volumeMusic = value;
                if (SoundManager.instance != null) SoundManager.instance.ChangeMusicVolume(value);
            }
        }
        /// <summary>
        /// Muting stores the current volume only when it is not already 0, so muting twice keeps
        /// the earlier value, and unmuting restores it. Example: at 0.6, mute gives 0 with 0.6
        /// stored, and unmute gives 0.6 again.
        /// </summary>
        public bool muteMusic
        {
            get
            {
                return volumeMusic == 0;
            }
            set
            {
                if (value)
                {
                    if (_volumeMusic != 0)
                        _volumeBeforeMute = volumeMusic;

                    volumeMusic = 0;
                }
                else
                {
                    volumeMusic = _volumeBeforeMute;
                }
            }
        }

        /// <summary>
        /// Same scheme as muteMusic for sound effects, except that a request matching the current
        /// state returns early and no SoundManager call is made.
        /// </summary>
        public bool muteSound
        {
            get
            {
                return volumeSoundEffects == 0;
            }
            set
            {
                if (value == muteSound) return;
                else
                {
                    if (value)
                    {
                        if (volumeSoundEffects != 0) _soundVolumeBeforeMute = volumeSoundEffects;
                        volumeSoundEffects = 0;
                    }
                    else
                    {
                        volumeSoundEffects = _soundVolumeBeforeMute;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces allProfiles with every profile whose file can be read, and removes from the
        /// passed list each ID whose file is missing; i-- makes the loop check again the index that
        /// the next ID shifted into. Returns false when no profile was read.
        /// </summary>
        public static bool LoadProfiles(List<int> playerIDs)
        {
            // Clear currently logged profiles. This shouldnt be possible
            allProfiles.Clear();

            // Check to see if playerID list contains data. If not it means that the user has deleted his profile and a new default profile should be created
            for (int i = 0; i < playerIDs.Count; i++)
            {
                PlayerProfile profile = SaveManager.GetInstance().Load<PlayerProfile>(playerIDs[i].ToString());

                if (profile != null)
                {
                    allProfiles.Add(profile);
                }
                else
                {
                    playerIDs.Remove(playerIDs[i]);
                    i--;
                }
            }

            if (playerIDs.Count != allProfiles.Count)
                Debug.LogWarning("Profile: Accounts have gone missing");

            if (allProfiles.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Saves Profile.currentProfile, not a chosen instance, under its ID; nothing happens for a
        /// null profile or the fallback with ID -1.
        /// </summary>
        public static void Save()
        {
            if (Profile.currentProfile != null && Profile.currentProfile._playerID != -1)
                SaveManager.GetInstance().Save<PlayerProfile>(Profile.currentProfile, Profile.currentProfile._playerID.ToString());
        }

        /// <summary>
        /// Saves the outgoing current profile first so its changes are kept, builds the new one
        /// with the same settings as the fallback, makes it current and saves it, so it has a file
        /// before the caller adds it to allProfiles.
        /// </summary>
        public static PlayerProfile CreateProfile(int playerID, string playerName)
        {
            Save();

            Controltypes _type;
            if (CommonUtils.isAndroidTv())
            {
                _type = Controltypes.GAMEPAD;
            }
            else
            {
                _type = Controltypes.TOUCH;
            }
            PlayerProfile newProfile = new PlayerProfile(playerID, playerName);
            newProfile.controlType = _type;
            newProfile.volumeSoundEffects = 1f;
            newProfile.volumeMusic = 0.8f;
            newProfile.experiencePoints = 0;
            newProfile.playerLevel = 0;

            Profile.currentProfile = newProfile;
            Save();

            return Profile.currentProfile;
        }

        /// <summary>
        /// Deletes the profile, but needs to be followed by PlayerAccounts.DeleteAccount
        /// </summary>
        /// <param name="playerID">Player ID.</param>
        public static void DeleteProfile(int playerID)
        {
            // Only the file name picks the file; the type argument does not change which file
            // SaveManagerLocal deletes.
            SaveManager.GetInstance().Delete<Profile>(playerID.ToString());
        }
    }
    #endregion
}


public static class PlayerProfileExtensions
{
    /// <summary>
    /// Treats profiles as equal when name, experience points and level match; IDs, settings and
    /// race data are not compared. A null argument on either side throws, since both are
    /// dereferenced.
    /// </summary>
    public static bool compareProfiles(this Profile.PlayerProfile profileA, Profile.PlayerProfile ProfileB)
    {
        if (profileA.PlayerName != ProfileB.PlayerName)
            return false;

        if (profileA.experiencePoints != ProfileB.experiencePoints)
            return false;

        if (profileA.playerLevel != ProfileB.playerLevel)
            return false;

        return true;
    }
}
