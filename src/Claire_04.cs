/*
 * Night Foothills uses Claire music; its scene name becomes Claire_04_Main.
 */
using Sounds;

public class Claire_04 : Courses
{
    public Claire_04() : base("Night Foothills", Music.claireLevel, RaceSounds.voiceOverBeforeStart_Claire_04)
    {
    }
}
