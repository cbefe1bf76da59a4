/*
 * Coast City Racing uses Baboo music and loads the scene Baboo_02_Main.
 */
using Sounds;

public class Baboo_02 : Courses
{
    public Baboo_02() : base("Coast City Racing", Music.babooLevel, RaceSounds.voiceOverBeforeStart_Baboo_02)
    {
    }
}
