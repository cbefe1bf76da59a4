/*
 * Names the three looping sounds: item alarm, applause and last player.
 */
namespace Sounds
{
	public enum LoopSounds
	{
		itemAlarm,
		applause,
		lastPlayer
	}
	
}
