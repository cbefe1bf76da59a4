/*
 * Neon Highway uses Baboo music; Courses derives its scene, Baboo_03_Main.
 */
using Sounds;

public class Baboo_03 : Courses
{
    public Baboo_03() : base("Neon Highway", Music.babooLevel, RaceSounds.voiceOverBeforeStart_Baboo_03)
    {
    }
}
