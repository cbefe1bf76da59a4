/*
 * A null name makes Courses show "Baboo 01"; the scene is Baboo_01_Main.
 */
using Sounds;

public class Baboo_01 : Courses
{
    public Baboo_01() : base(null, Music.babooLevel, RaceSounds.voiceOverBeforeStart_Baboo_01)
    {
    }
}
