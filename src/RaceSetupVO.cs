/*
 * Holds the settings for one race or cup and converts them to and from a string. Assigning
 * networkType also starts the matching game type through WK_NetworkInfo. The cup and raceTrack
 * properties resolve stored indices into the static CupSetup and Courses tables. The string form
 * writes seven fields in a fixed order, and ParseSetupFromString reads them back in that same
 * order.
 */
using UnityEngine;
using Ralrenix;

[System.Serializable]
public class RaceSetupVO
{
    public int splitscreenPlayerCount { get { return WK_NetworkPlayer.localPlayerCount; } }

    WK_NetworkInfo.NetworkTypes _networkType;
    public WK_NetworkInfo.NetworkTypes networkType
    {
        get
        {
            return _networkType;
        }
        set
        {
            // The start call runs on every assignment, including from ParseSetupFromString, before
            // the new value is stored. A value outside these four cases is stored without starting
            // anything.
            switch (value)
            {
                case WK_NetworkInfo.NetworkTypes.LAN:
                    WK_NetworkInfo.StartLANGame();
                    break;
                case WK_NetworkInfo.NetworkTypes.online:
                    WK_NetworkInfo.StartOnlineGame();
                    break;
                case WK_NetworkInfo.NetworkTypes.splitScreen:
                    WK_NetworkInfo.StartSplitscreenGame();
                    break;
                case WK_NetworkInfo.NetworkTypes.singleplayer:
                    WK_NetworkInfo.StartSingleplayerGame();
                    break;
            }

            _networkType = value;
        }
    }

    [HideInInspector]
    public int cupID;
    public CupSetup cup { get { return CupSetup.cups[cupID]; } }

    [HideInInspector]
    public int raceTrackID;
    public Courses raceTrack
    {
        get
        {
            return Courses.allCourses[raceTrackID];
        }
        set
        {
            // A course matches only if both courseName and mapName agree. If no course matches,
            // raceTrackID keeps its previous value.
            for (int i = 0; i < Courses.allCourses.Length; i++)
            {
                if (value.courseName == Courses.allCourses[i].courseName && value.mapName == Courses.allCourses[i].mapName)
                {
                    raceTrackID = i;
                    return;
                }
            }
        }
    }

    public GameMode gameMode;
    public bool isSidewaysSplitscreen;
    public RaceSpeed raceSpeed;
    public bool isTutorialGame;

    public bool spawnAI = true;
    public int _debug_aiSplitscreenCount; 
    public bool spawnItemBoxes = true;

    public enum GameMode
    {
        Cup, // Single tournament.
        SingleMatch, // Single race.
        TimeTrial, // General timetrial.
        koRace // Jump kind of ko race.
    }


    [HideInInspector]
    public int currentCupTrackID = -1;
    [HideInInspector]
    public bool _debugLoadScene = true;

    public static RaceSetupVO CreateEmpty()
    {
        return new RaceSetupVO()
        {
            cupID = 0,
            raceTrackID = 0,
            gameMode = GameMode.SingleMatch,
            raceSpeed = RaceSpeed.ccm100
        };
    }

    public bool lastRaceInCup
    {
        get
        {
            return currentCupTrackID == cup.courses.Length - 1;
        }
    }

    /// <summary>
    /// Enum fields are cast to float for AddToString, but ParseSetupFromString reads them back as
    /// ints. The field order here must match the read order there exactly.
    /// </summary>
    public string ParseSetupIntoString()
    {
        string setupString = string.Empty;
        setupString = Toolbox.AddToString(setupString, (float)networkType);
        setupString = Toolbox.AddToString(setupString, cupID);
        setupString = Toolbox.AddToString(setupString, raceTrackID);
        setupString = Toolbox.AddToString(setupString, (float)gameMode);
        setupString = Toolbox.AddToString(setupString, (float)raceSpeed);
        setupString = Toolbox.AddToString(setupString, spawnItemBoxes);
        setupString = Toolbox.AddToString(setupString, currentCupTrackID);

        return setupString;
    }

    public void ParseSetupFromString(string setup)
    {
        string error;
        // setup is passed by ref to every read, so the reads must follow the write order. Errors
        // are only logged, and each field still takes whatever value was returned.
        networkType = (WK_NetworkInfo.NetworkTypes)Toolbox.ReadIntFromString(ref setup, out error);
        CheckError(error);
        
        cupID = Toolbox.ReadIntFromString(ref setup, out error);
        CheckError(error);

        raceTrackID = Toolbox.ReadIntFromString(ref setup, out error);
        CheckError(error);

        gameMode = (GameMode)Toolbox.ReadIntFromString(ref setup, out error);
        CheckError(error);

        raceSpeed = (RaceSpeed)Toolbox.ReadIntFromString(ref setup, out error);
        CheckError(error);

        spawnItemBoxes = Toolbox.ReadBoolFromString(ref setup, out error);
        CheckError(error);

        currentCupTrackID = Toolbox.ReadIntFromString(ref setup, out error);
        CheckError(error);
    }

    private void CheckError(string error)
    {
        if (error != string.Empty)
            Debug.LogError("Error Parsing Setup: " + error);
    }

    public void SelectRandomMap()
    {
        Courses map;

        // Pick random map.
        do
        {
            // With integer arguments, Random.Range excludes its maximum, so every index from 0 to
            // Length-1 can be drawn. For online games the draw repeats until a course with
            // readyForNetwork is found, so at least one such course must exist for the loop to
            // end.
            map = Courses.allCourses[UnityEngine.Random.Range(0, Courses.allCourses.Length)];
        }
        while (networkType == WK_NetworkInfo.NetworkTypes.online && !map.readyForNetwork);

        raceTrack = map;
    }
}
