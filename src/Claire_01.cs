/*
 * A null name makes Courses show "Claire 01"; the scene is Claire_01_Main.
 */
using Sounds;

public class Claire_01 : Courses
{
    public Claire_01() : base(null, Music.claireLevel, RaceSounds.voiceOverBeforeStart_Claire_01)
    {
    }
}
