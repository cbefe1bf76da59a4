using Sounds;

/// <summary>
/// One race track. allCourses lists them in the order the cups list them, so raceTrackID indexes
/// it. Values the code does not give (names of the first tracks, lap count, reference times) are
/// the plain ones kept together here.
/// </summary>
public abstract class Courses
{
    /// <summary>
    /// (int) indexes a cup's courses; BlankCourse (0, the first track's slot) marks "no track".
    /// </summary>
    public enum CourseNo
    {
        BlankCourse,
        track_02,
        track_03,
        track_04
    }

    public const int DefaultLapCount = 3;

    /// <summary>
    /// Seconds to beat for place 1, 2 and 3, per RaceSpeed (ccm50..ccm200).
    /// </summary>
    public static readonly float[][] DefaultReferenceTimes =
    {
        new float[] { 150f, 165f, 180f },
        new float[] { 130f, 145f, 160f },
        new float[] { 115f, 130f, 145f },
        new float[] { 100f, 115f, 130f }
    };

    public static Courses[] allCourses =
    {
        new Claire_01(), new Claire_02(), new Claire_03(), new Claire_04(),
        new Baboo_01(), new Baboo_02(), new Baboo_03(), new Baboo_04(),
        new Ion_01()
    };

    public string courseName;
    /// <summary>
    /// The scene the race loads, e.g. "Claire_03_Main".
    /// </summary>
    public string mapName;
    public int lapCount = DefaultLapCount;
    public Music music;
    public RaceSounds voiceOverRaceBegin;
    public bool readyForNetwork = true;
    public float[][] referenceTimes = DefaultReferenceTimes;

    protected Courses(string courseName, Music music, RaceSounds voiceOverRaceBegin)
    {
        this.courseName = courseName ?? GetType().Name.Replace('_', ' ');
        mapName = GetType().Name + "_Main";
        this.music = music;
        this.voiceOverRaceBegin = voiceOverRaceBegin;
    }

    /// <summary>
    /// 1, 2 or 3 for the best reference time the race time beats at that speed; -1 for none.
    /// </summary>
    public int GetPlaceForReferenceTime(float raceTime, RaceSpeed speed)
    {
        float[] times = referenceTimes[(int)speed];
        for (int i = 0; i < times.Length; i++)
        {
            if (raceTime <= times[i])
            {
                return i + 1;
            }
        }
        return -1;
    }
}
