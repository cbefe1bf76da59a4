/*
 * Ion's track reuses Claire's level music and the Claire_01 opening voice-over.
 */
using Sounds;

public class Ion_01 : Courses
{
    public Ion_01() : base(null, Music.claireLevel, RaceSounds.voiceOverBeforeStart_Claire_01)
    {
    }
}
