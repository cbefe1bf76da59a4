/*
 * Baboo Nightlife uses Baboo music; its scene name becomes Baboo_04_Main.
 */
using Sounds;

public class Baboo_04 : Courses
{
    public Baboo_04() : base("Baboo Nightlife", Music.babooLevel, RaceSounds.voiceOverBeforeStart_Baboo_04)
    {
    }
}
