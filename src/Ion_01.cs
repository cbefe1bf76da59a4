// The project's course Ion_01 (scene Ion_01_Main).
using Sounds;

public class Ion_01 : Courses
{
    public Ion_01() : base(null, Music.claireLevel, RaceSounds.voiceOverBeforeStart_Claire_01)
    {
    }
}
