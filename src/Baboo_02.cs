// The project's course Baboo_02 (scene Baboo_02_Main).
using Sounds;

public class Baboo_02 : Courses
{
    public Baboo_02() : base("Coast City Racing", Music.babooLevel, RaceSounds.voiceOverBeforeStart_Baboo_02)
    {
    }
}
