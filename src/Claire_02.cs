/*
 * Alpine Racing uses Claire music and loads the scene Claire_02_Main.
 */
using Sounds;

public class Claire_02 : Courses
{
    public Claire_02() : base("Alpine Racing", Music.claireLevel, RaceSounds.voiceOverBeforeStart_Claire_02)
    {
    }
}
