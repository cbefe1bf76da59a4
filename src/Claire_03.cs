/*
 * Down The Hill uses Claire music; Courses derives its scene, Claire_03_Main.
 */
using Sounds;

public class Claire_03 : Courses
{
    public Claire_03() : base("Down The Hill", Music.claireLevel, RaceSounds.voiceOverBeforeStart_Claire_03)
    {
    }
}
